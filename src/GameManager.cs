/*
 * Singleton that, on Start, downloads a JSON ad feed, fills up to four pre-close banner slots with
 * click URLs and image URLs, then fetches each image into a texture served by GetPreAdURL and
 * GetPreBannerTexture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using SimpleJSON;

using DarkTonic.MasterAudio;

public class GameManager : MonoBehaviour {

	public static GameManager Instance = null;

	// Use this for initialization
	void Start () 
	{
		Instance = this;
		StartCoroutine ("FetchPreCloseBannerData");
	}

	public static void instantiate(){}

	#region Pre-close banner stuff

	private const string preCloseUrl = "http://ads.example/ad/23.json";
	private string[] preBannerURL = new string[]{string.Empty,string.Empty,string.Empty,string.Empty};
	private string[] preBannerImageURL = new string[]{string.Empty,string.Empty,string.Empty,string.Empty};
	private Texture[] preBannerTextures = new Texture[4];

	/// <summary>
	/// Returns an empty string for an out-of-range id or for a slot the feed did not fill.
	/// </summary>
	public string GetPreAdURL(int bannerID = 0)
	{
		if(bannerID > -1 && bannerID < preBannerURL.Length)
			return preBannerURL[bannerID];
		
		return string.Empty;
	}

	/// <summary>
	/// Returns null for an out-of-range id or before that image has downloaded.
	/// </summary>
	public Texture GetPreBannerTexture(int bannerID = 0)
	{
		if(bannerID > -1 && bannerID < preBannerTextures.Length)
			return preBannerTextures[bannerID];
		
		return null;
	}

	IEnumerator FetchPreCloseBannerData()
	{
		WWW wwwJSON = new WWW(preCloseUrl);
		yield return wwwJSON;

		JSONNode rootNode = JSON.Parse(wwwJSON.text);

		// A failed parse or a missing slots array leaves every banner empty and skips the image
		// downloads.
		if(rootNode == null || rootNode["slots"] == null)
		{
			wwwJSON.Dispose();
			yield break;
		}
	
		foreach( JSONNode node in rootNode["slots"].AsArray)
		{
			string slotid = (string)node["slotid"];
			if(string.IsNullOrEmpty(slotid))
				continue;

			int bannerID;
			// The banner index is the last character of slotid, which must be a digit 0 to 3; e.g.
			// a slotid ending in 2 fills index 2, anything else is skipped.
			if(!int.TryParse(new string(slotid[slotid.Length-1], 1), out bannerID) || bannerID < 0 || bannerID >= preBannerURL.Length)
				continue;

			preBannerURL[bannerID] = (string)node["adurl"];
			
			preBannerImageURL[bannerID] = (string)node["imgurl"];
			// Any query string is cut off the image URL, e.g. a.png?v=1 becomes a.png.
			int queryIndex = preBannerImageURL[bannerID].IndexOf("?");
			if(queryIndex > -1)
				preBannerImageURL[bannerID] = preBannerImageURL[bannerID].Substring(0, queryIndex);
		}

		wwwJSON.Dispose();

		// Images load one after another for all four indices, including ones no slot filled.
		for(int i = 0; i < 4; i++)
		{
			WWW wwwImage = new WWW(preBannerImageURL[i]);
			yield return wwwImage;

			preBannerTextures[i] = wwwImage.texture;
			wwwImage.Dispose();
		}
	}

	#endregion

}
