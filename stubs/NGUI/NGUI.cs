// Stand-in for the NGUI 3 plug-in: only the members the game calls. Plain: widgets keep their
// values and nothing is drawn; anchors keep what is set; a popup list raises onChange when its value changes.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public enum AnchorUpdate { OnStart, OnEnable, OnUpdate }

    public class AnchorPoint
    {
        public float relative;
        public int absolute;

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();
    public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

    /// <summary>
    /// Does nothing in this stub. In NGUI this call resets the anchors and moves the widget by them
    /// at once, so here a widget stays where it was.
    /// </summary>
    public void ResetAndUpdateAnchors() { }
}

public class UIWidget : UIRect
{
    Color mColor = Color.white;

    public Color color { get { return mColor; } set { mColor = value; } }
    public float alpha { get { return mColor.a; } set { mColor.a = value; } }
}

public class UISprite : UIWidget { }

public class UITexture : UIWidget
{
    public Texture mainTexture { get; set; }
}

public class UILabel : UIWidget
{
    public string text { get; set; } = "";
}

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback mCallback;

    EventDelegate(Callback callback) { mCallback = callback; }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate d = new EventDelegate(callback);
        list.Add(d);
        return d;
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray()) d.mCallback();
    }
}

public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    string mValue;

    public string value
    {
        get { return mValue; }
        set
        {
            if (mValue == value) return;
            mValue = value;
            UIPopupList old = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = old;
        }
    }

    public void Clear() { items.Clear(); }
}

public static class Localization
{
    static string[] mLanguages = new string[] { "English" };
    static string mLanguage = "English";

    /// <summary>The host's language files; English when none are given.</summary>
    public static string[] knownLanguages { get { return mLanguages; } set { mLanguages = value; } }

    public static string language
    {
        get { return mLanguage; }
        // This stub only stores and logs the value. In NGUI, setting the language loads that
        // language's strings and tells every localised label to refresh.
        set { mLanguage = value; Debug.Log("Localization.language = " + value); }
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }
}
