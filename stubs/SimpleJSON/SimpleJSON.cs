// Stand-in for the SimpleJSON plug-in: JSON.Parse and the JSONNode/JSONArray members the game calls,
// handed on to System.Text.Json. A missing key reads as null; text that is not JSON parses to null.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        internal readonly JsonElement element;

        internal JSONNode(JsonElement element) { this.element = element; }

        internal static JSONNode Wrap(JsonElement e)
        {
            return e.ValueKind == JsonValueKind.Array ? new JSONArray(e) : new JSONNode(e);
        }

        public virtual JSONNode this[string aKey]
        {
            get
            {
                JsonElement child;
                if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out child)) return Wrap(child);
                // A missing key gives null in this stub. SimpleJSON gives a placeholder node that
                // only compares equal to null.
                return null;
            }
            // Setting a key throws in this stub, while SimpleJSON lets a node's keys be set.
            set { throw new System.NotSupportedException("read-only JSON"); }
        }

        public virtual JSONArray AsArray { get { return this as JSONArray; } }

        public static implicit operator string(JSONNode d)
        {
            if (ReferenceEquals(d, null)) return null;
            return d.element.ValueKind == JsonValueKind.String ? d.element.GetString() : d.element.GetRawText();
        }
    }

    public class JSONArray : JSONNode, IEnumerable
    {
        internal JSONArray(JsonElement element) : base(element) { }

        public IEnumerator GetEnumerator()
        {
            List<JSONNode> nodes = new List<JSONNode>();
            foreach (JsonElement e in element.EnumerateArray()) nodes.Add(Wrap(e));
            return nodes.GetEnumerator();
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON)) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(aJSON))
                    return JSONNode.Wrap(doc.RootElement.Clone());
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
