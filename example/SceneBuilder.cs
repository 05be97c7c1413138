// Builds objects from a short table, the way a saved scene or prefab would come out of Unity.
// A row is "path | components | field=value ...": path names the object (a/b is b under a),
// components are script or engine type names, and each field=value sets a public field.
// A value "@x,@y" is an array of the objects at those paths under the row's object ("@../x" a sibling);
// for a Material it is the material of the renderer there.
// Then every serialized reference still null gets a blank placeholder (FillReferences).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Build only creates objects, adds components and sets the fields the rows name; FillReferences
/// must follow for everything the rows left unset.
/// </summary>
public static class SceneBuilder
{
    public static GameObject Build(IEnumerable<string> rows)
    {
        // byPath holds only the objects made in this call, so a row can hang only under a parent
        // listed earlier in the same rows.
        Dictionary<string, GameObject> byPath = new Dictionary<string, GameObject>();
        GameObject first = null;
        // Assignments are collected and run only after every row has made its object, so an "@"
        // path may name an object from a later row.
        List<KeyValuePair<GameObject, string[]>> assignments = new List<KeyValuePair<GameObject, string[]>>();
        foreach (string row in rows)
        {
            // Cells are split on "|", so no value may contain one.
            string[] parts = row.Split('|').Select(p => p.Trim()).ToArray();
            string path = parts[0];
            GameObject go;
            // A repeated path reuses its object and only adds components or assignments.
            if (!byPath.TryGetValue(path, out go))
            {
                int slash = path.LastIndexOf('/');
                // The object is named after the last segment: "a/b/c" gives c, hung under the
                // object made for "a/b".
                go = new GameObject(path.Substring(slash + 1));
                if (slash >= 0) go.transform.parent = byPath[path.Substring(0, slash)].transform;
                byPath[path] = go;
            }
            // The first row's object is returned, and callers treat it as the root.
            if (first == null) first = go;
            // Each component name resolves through TypeByName, which throws for an unknown name.
            if (parts.Length > 1)
                foreach (string type in parts[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    if (go.AddComponent(TypeByName(type)) == null) throw new ArgumentException("no type " + type);
            if (parts.Length > 2)
                assignments.Add(new KeyValuePair<GameObject, string[]>(go, parts[2].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)));
        }
        foreach (KeyValuePair<GameObject, string[]> a in assignments)
            foreach (string assignment in a.Value)
                Assign(a.Key, assignment);
        return first;
    }

    static Type TypeByName(string name)
    {
        foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
        {
            // Each loaded assembly in turn is asked for the name as given, then with UnityEngine.
            // in front. So "BoxCollider" finds UnityEngine.BoxCollider, a script like GameManager
            // is found by its plain name, and the first match wins.
            Type t = a.GetType(name, false) ?? a.GetType("UnityEngine." + name, false);
            if (t != null) return t;
        }
        throw new ArgumentException("no type " + name);
    }

    /// <summary>field=value on every component of the object that has that field; "active=false" deactivates it.</summary>
    static void Assign(GameObject go, string assignment)
    {
        // The split is at the first "=", so a value may itself contain "=".
        int eq = assignment.IndexOf('=');
        string field = assignment.Substring(0, eq);
        // "_SP_" becomes a space: "Thank_SP_you!" gives "Thank you!".
        string value = assignment.Substring(eq + 1).Replace('_' + "SP" + '_', " ");
        // active, tag, layer, position and euler act on the object itself before any component is
        // looked at. position and euler are local values.
        if (field == "active") { go.SetActive(bool.Parse(value)); return; }
        // "null" only records the object name and field, such as "weapon_stopsign._launchedBy", in
        // keptEmpty. The field keeps its current value, and FillReferences later leaves it alone.
        if (value == "null") { keptEmpty.Add(go.name + "." + field); return; }
        if (field == "tag") { go.tag = value; return; }
        if (field == "layer") { go.layer = int.Parse(value); return; }
        if (field == "position") { go.transform.localPosition = ParseVector(value); return; }
        if (field == "euler") { go.transform.localEulerAngles = ParseVector(value); return; }
        bool found = false;
        // The value goes to every component that has a field, or a writable public property, of
        // that name, with a field preferred over a property on the same component. If no component
        // matches, this throws.
        foreach (Component c in AllComponents(go))
        {
            FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            PropertyInfo p = c.GetType().GetProperty(field, BindingFlags.Instance | BindingFlags.Public);
            if (f != null) f.SetValue(c, Parse(go, value, f.FieldType));
            else if (p != null && p.CanWrite) p.SetValue(c, Parse(go, value, p.PropertyType));
            else continue;
            found = true;
        }
        if (!found) throw new ArgumentException(go.name + " has no field " + field);
    }

    static IEnumerable<Component> AllComponents(GameObject go)
    {
        // Reads the object's private component list by reflection and returns a copy, so callers
        // may add components while walking the result. Without that list it yields nothing.
        return typeof(GameObject).GetField("components", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(go) is List<Component> list ? list.ToArray() : new Component[0];
    }

    static Vector3 ParseVector(string v)
    {
        // Needs at least three comma-separated numbers, read in invariant culture: "0,5,30" gives
        // (0, 5, 30), and any extra numbers are ignored.
        float[] f = v.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        return new Vector3(f[0], f[1], f[2]);
    }

    static object Parse(GameObject go, string value, Type type)
    {
        // For an array or List<T>, the value is split on commas and each item is parsed as the
        // element type, so "@start_0,@start_1" gives two references. An empty value gives an empty
        // collection.
        if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
        {
            Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            string[] items = value.Length == 0 ? new string[0] : value.Split(',');
            Array arr = Array.CreateInstance(element, items.Length);
            for (int i = 0; i < items.Length; i++) arr.SetValue(Parse(go, items[i], element), i);
            if (type.IsArray) return arr;
            // A List is built as an array first, then copied into a new list.
            IList list = (IList)Activator.CreateInstance(type);
            foreach (object o in arr) list.Add(o);
            return list;
        }
        if (value.StartsWith("@"))
        {
            Transform t = go.transform;
            // Each segment moves from the row's object: ".." goes to the parent, and any other
            // name goes to the first child with that name.
            foreach (string name in value.Substring(1).Split('/'))
                t = name == ".." ? t.parent : t.Cast<Transform>().First(c => c.name == name);
            if (type == typeof(GameObject)) return t.gameObject;
            if (type == typeof(Material))
            {
                Renderer r = t.GetComponent<Renderer>();
                // A Material reference returns the renderer's shared material, creating one named
                // after the object if it has none.
                if (r.sharedMaterial == null) r.sharedMaterial = new Material { name = t.name };
                return r.sharedMaterial;
            }
            // Any other type is fetched as a component of the target through GetComponent<T>.
            return typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(type).Invoke(t.gameObject, null);
        }
        if (type == typeof(string)) return value;
        // Enum names match case-sensitively. Everything else goes through Convert.ChangeType in
        // invariant culture, so "30" fills an int or float field and "true" fills a bool.
        if (type.IsEnum) return Enum.Parse(type, value);
        if (type == typeof(Vector3)) return ParseVector(value);
        return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Gives every renderer a blank material, as the art would have one, and every public (or
    /// [SerializeField]) reference field that is still null a blank
    /// placeholder: a child named after the field (made if missing) carrying the field's type; a
    /// component of that type on the object or its parents, or (for a one-per-scene script) anywhere
    /// in the scene, is used instead of a new one; assets are blank. Placeholders are filled in turn.
    /// </summary>
    static readonly HashSet<string> keptEmpty = new HashSet<string>();

    public static void FillReferences(GameObject root)
    {
        // Every renderer in the tree first gets a material named after its object if it has none.
        foreach (Renderer r in Renderers(root))
            if (r.sharedMaterial == null) r.sharedMaterial = new Material { name = r.name };
        // Each queued script carries a depth: 0 for scripts in the given tree, and one more for
        // scripts on a child made for a field.
        Queue<KeyValuePair<MonoBehaviour, int>> todo = new Queue<KeyValuePair<MonoBehaviour, int>>();
        foreach (MonoBehaviour b in Scripts(root)) todo.Enqueue(new KeyValuePair<MonoBehaviour, int>(b, 0));
        while (todo.Count > 0)
        {
            KeyValuePair<MonoBehaviour, int> item = todo.Dequeue();
            MonoBehaviour owner = item.Key;
            // Walks from the concrete class up to, but not including, MonoBehaviour. It reads each
            // class's own fields, so private fields of base classes are seen too.
            for (Type t = owner.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Serialized means public without NonSerialized, or marked SerializeField.
                    // Fields listed in keptEmpty are skipped entirely.
                    bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), false);
                    if (!serialized || keptEmpty.Contains(owner.name + "." + f.Name)) continue;
                    // Null strings, arrays and lists become empty ones, even on HideInInspector
                    // fields. Those fields are left out only of the reference filling below.
                    if (f.GetValue(owner) == null && f.FieldType == typeof(string)) f.SetValue(owner, "");
                    if (f.GetValue(owner) == null && f.FieldType.IsArray) f.SetValue(owner, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    if (f.GetValue(owner) == null && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                        f.SetValue(owner, Activator.CreateInstance(f.FieldType));
                    if (f.IsDefined(typeof(HideInInspector), false)) continue;
                    // Only UnityEngine.Object fields that are still null get a placeholder.
                    if (!typeof(Object).IsAssignableFrom(f.FieldType) || (Object)f.GetValue(owner) != null) continue;
                    // From depth 3 on, only GameObject fields are filled, which ends chains of
                    // made children that each need more components.
                    if (item.Value >= 3 && !typeof(GameObject).IsAssignableFrom(f.FieldType)) continue;
                    Object placeholder = Placeholder(owner, f.Name, f.FieldType);
                    if (placeholder == null) continue;
                    f.SetValue(owner, placeholder);
                    GameObject made = placeholder is GameObject ? (GameObject)placeholder : placeholder is Component ? ((Component)placeholder).gameObject : null;
                    // Only a child directly under the owner and named after the field is queued
                    // for its own filling. A component found on a parent or elsewhere in the scene
                    // is not queued again.
                    if (made != null && made.transform.parent == owner.transform && made.name == f.Name)
                        foreach (MonoBehaviour b in Scripts(made)) todo.Enqueue(new KeyValuePair<MonoBehaviour, int>(b, item.Value + 1));
                }
        }
    }

    static IEnumerable<Renderer> Renderers(GameObject go)
    {
        foreach (Component c in AllComponents(go))
            if (c is Renderer) yield return (Renderer)c;
        foreach (Transform t in go.transform)
            foreach (Renderer r in Renderers(t.gameObject)) yield return r;
    }

    static IEnumerable<MonoBehaviour> Scripts(GameObject go)
    {
        foreach (Component c in AllComponents(go))
            if (c is MonoBehaviour) yield return (MonoBehaviour)c;
        foreach (Transform t in go.transform)
            foreach (MonoBehaviour b in Scripts(t.gameObject)) yield return b;
    }

    static Object Placeholder(MonoBehaviour owner, string name, Type type)
    {
        // A field typed as plain Object stays null.
        if (type == typeof(Object)) return null;
        if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
        {
            if (type.IsAbstract) return null;
            // Other asset types are created through a constructor, which may be non-public, and
            // named after the field. Abstract ones stay null.
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
        // A child already named after the field is reused before anything new is made.
        Transform child = owner.transform.Cast<Transform>().FirstOrDefault(c => c.name == name);
        // A GameObject field gets that child, or else a new child carrying a MeshRenderer.
        if (type == typeof(GameObject)) return child != null ? child.gameObject : Visual(Child(owner, name));
        if (type == typeof(Transform)) return (child != null ? child.gameObject : Child(owner, name)).transform;
        // Renderer and Collider fields get a MeshRenderer or a BoxCollider; any other abstract
        // type stays null.
        Type concrete = type == typeof(Renderer) ? typeof(MeshRenderer) : type == typeof(Collider) ? typeof(BoxCollider) : type;
        if (concrete.IsAbstract) return null;
        if (child != null) return Get(child.gameObject, type) ?? Add(child.gameObject, concrete);
        // Without such a child, the owner and then each ancestor are searched for a component of
        // the type.
        for (Transform t = owner.transform; t != null; t = t.parent)
        {
            Component found = Get(t.gameObject, type);
            if (found != null) return found;
        }
        // For a one-per-scene type, every scene object is searched next. Only when every search
        // fails is a new child made with the component; for example, a Collider field named box
        // gets a child box with a BoxCollider.
        if (IsSingleton(type))
            foreach (GameObject go in EngineHost.AllObjects())
            {
                Component found = Get(go, type);
                if (found != null) return found;
            }
        return Add(Child(owner, name), concrete);
    }

    /// <summary>A blank visible object: it carries a renderer, as the art it stands for would.</summary>
    static GameObject Visual(GameObject go)
    {
        go.AddComponent<MeshRenderer>();
        return go;
    }

    static Component Add(GameObject go, Type type)
    {
        Component c = go.AddComponent(type);
        // A TextMesh also gets a MeshRenderer when the object has no renderer yet.
        if (c is TextMesh && go.GetComponent<Renderer>() == null) go.AddComponent<MeshRenderer>();
        return c;
    }

    static Component Get(GameObject go, Type type)
    {
        // Returns the first component assignable to the type, so asking for Collider can return a
        // BoxCollider.
        return AllComponents(go).FirstOrDefault(c => type.IsInstanceOfType(c));
    }

    static GameObject Child(MonoBehaviour owner, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = owner.transform;
        // New children sit at the owner's origin, on the owner's layer.
        go.transform.localPosition = Vector3.zero;
        go.layer = owner.gameObject.layer;
        return go;
    }

    static bool IsSingleton(Type type)
    {
        // A type counts as one-per-scene when it declares a static field of its own type, as a
        // static self reference would be.
        return type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Any(f => f.FieldType == type);
    }
}
