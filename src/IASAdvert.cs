/*
 * Holds one advert slot: init copies the slot id, image URL and link from an AdStruct and, when
 * the image URL contains http, downloads it in a coroutine. The image becomes a Texture2D in
 * convert, run either at download end or lazily from getTexture depending on the static
 * convertOnDemand flag; finished reports when the download coroutine is done.
 */
using System;
using System.Collections;
using SimpleJSON;
using UnityEngine;
using System.Collections.Generic;

public class IASAdvert : MonoBehaviour {
	
    private string slotName = "slot_unassigned";
    private string imgurl = "img_unassigned";
    private string linkurl = "link_unassigned";
        
    public	WWW			myLoader;
    public	bool		hasConverted;
    public	bool		added;

    public static bool	convertOnDemand = true;


    private bool		mIsReady;

    private static void quickDebug(string inString)
    {
    }

    IEnumerator DownloadStuff()
    {
        quickDebug("Slot " + slotName + " Attempting to download url - " + imgurl);
        
		myLoader = new WWW( imgurl );
		
		yield return myLoader;
		
		if(!convertOnDemand)
			convert();
		
        mIsReady = true;
    }

    private bool isready()
    {
        return mIsReady;
    }
    
    public void init( AdStruct inStruct )
    {
        parseStruct(inStruct);
        
        // Without http nothing is downloaded, so myLoader stays null and both doneLoading and
        // finished stay false.
        if(imgurl.IndexOf("http") > -1)
        {
            StartCoroutine("DownloadStuff");
        }
    }
    
    public bool doneLoading()
    {
        // False until a loader exists; then true once the WWW progress reaches 1.
        if(myLoader != null)
            return myLoader.progress >= 1;
            
        return false;
    }
    
    public void parseStruct( AdStruct inStruct )
    {
        slotName = inStruct.slotid;
        imgurl = inStruct.imgurl;
        linkurl = inStruct.adurl;
    }

    public bool finished()
        {return mIsReady;}

    public void convert()
    {
    // hasConverted is set before loading, so a null texture is not retried on later calls.
    if(!hasConverted)
        {
        hasConverted = true;
        
        if(myLoader.texture != null)
            {
            // Copies the download into a new ARGB32 texture of the same size without mipmaps.
            tempTex = new Texture2D(myLoader.texture.width, myLoader.texture.height, TextureFormat.ARGB32, false);
            myLoader.LoadImageIntoTexture(tempTex);
            tempTex.Apply();
            }
        else
        {
            Debug.Log("IASAdvert - Loader texture is null : "+slotName);
        }
    }
}
    
public	Texture2D tempTex;

    
    public Texture getTexture()
    {
        if(!hasConverted)
            convert();
            
        return tempTex;
    }
    
    public string getSlotName()
    {
        return slotName;
    }
    
    public string getLinkURL()
    {
        return linkurl;
    }
}
