using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// In-app self-promotion. Reads the advert list (an AdList: "slots" of AdStruct) from advertListURL,
/// loads each active slot's image through an IASAdvert, and answers the advert buttons per slot. A
/// slot whose slotid contains "back" belongs to the back screen, the others to the main menus; the
/// last digit of the slotid is the slot number. A missing or broken list leaves nothing ready.
/// </summary>
public class IAS_Manager : MonoBehaviour
{
    public static IAS_Manager Instance;

    public string advertListURL = "http://ads.example/ias/adverts.json";
    public string BundleID = StaticBits.bundleID;
    public string AppVersion = "1.0";

    public bool Main_IASReady = false;
    public bool Backscreen_IASReady = false;

    public IAS_Analytics IAS_Log;

    List<IASAdvert> mainAdverts = new List<IASAdvert>();
    List<IASAdvert> backAdverts = new List<IASAdvert>();
    int mainRotation = 0;
    int backRotation = 0;

    void Awake()
    {
        Instance = this;
        IAS_Log = new IAS_Analytics();
    }

    void Start()
    {
        if (!Persistent.disableIAS)
            StartCoroutine(FetchAdverts());
    }

    IEnumerator FetchAdverts()
    {
        WWW list = new WWW(advertListURL);
        yield return list;

        if (list.error != null)
        {
            Debug.Log("IAS_Manager: no advert list (" + list.error + ")");
            yield break;
        }

        JSONNode root = JSON.Parse(list.text);
        list.Dispose();
        if (root == null || root["slots"] == null || root["slots"].AsArray == null)
        {
            Debug.Log("IAS_Manager: advert list unreadable");
            yield break;
        }

        foreach (JSONNode node in root["slots"].AsArray)
        {
            AdStruct slot = new AdStruct();
            slot.slotid = node["slotid"];
            slot.active = node["active"] == null || (string)node["active"] != "false";
            slot.adurl = node["adurl"];
            slot.imgurl = node["imgurl"];
            if (!slot.active || string.IsNullOrEmpty(slot.slotid) || string.IsNullOrEmpty(slot.imgurl))
                continue;

            GameObject holder = new GameObject("IASAdvert_" + slot.slotid);
            holder.transform.parent = transform;
            IASAdvert advert = holder.AddComponent<IASAdvert>();
            advert.init(slot);
            if (slot.slotid.Contains("back"))
                backAdverts.Add(advert);
            else
                mainAdverts.Add(advert);
        }

        // Ready once every advert of the group has its image.
        while (!Main_IASReady || !Backscreen_IASReady)
        {
            Main_IASReady = allFinished(mainAdverts);
            Backscreen_IASReady = allFinished(backAdverts);
            if (mainAdverts.Count == 0 && backAdverts.Count == 0)
                yield break;
            yield return null;
        }
    }

    static bool allFinished(List<IASAdvert> inAdverts)
    {
        if (inAdverts.Count == 0)
            return false;
        foreach (IASAdvert a in inAdverts)
        {
            if (!a.finished())
                return false;
        }
        return true;
    }

    /// <summary>
    /// Each reset moves the main menus' buttons on to the next advert of the list.
    /// </summary>
    public void ResetMainBanners()
    {
        mainRotation++;
    }

    public void ResetBackscreenBanners()
    {
        backRotation++;
    }

    IASAdvert advertFor(int inID, bool inBackScreen)
    {
        List<IASAdvert> group = inBackScreen ? backAdverts : mainAdverts;
        if (group.Count == 0)
            return null;

        // The slot with this number, else the slot at this place; the rotation moves it along.
        int index = group.FindIndex(a => a.getSlotName().EndsWith(inID.ToString()));
        if (index < 0)
            index = inID - 1;
        int rotation = inBackScreen ? backRotation : mainRotation;
        index = ((index + rotation) % group.Count + group.Count) % group.Count;
        return group[index];
    }

    public string GetAdURL(int inID, bool inBackScreen)
    {
        IASAdvert advert = advertFor(inID, inBackScreen);
        return advert != null ? advert.getLinkURL() : StaticBits.moreGamesURL;
    }

    public Texture GetAdTexture(int inID, bool inBackScreen)
    {
        IASAdvert advert = advertFor(inID, inBackScreen);
        return advert != null && advert.finished() ? advert.getTexture() : null;
    }

    /// <summary>
    /// Sends a tracking hit; an unreachable server is only logged.
    /// </summary>
    public void ProcessRequest(string inURL)
    {
        StartCoroutine(sendRequest(inURL));
    }

    IEnumerator sendRequest(string inURL)
    {
        WWW request = new WWW(inURL);
        yield return request;
        if (request.error != null)
            Debug.Log("IAS_Manager: request not sent (" + request.error + ")");
        request.Dispose();
    }
}
