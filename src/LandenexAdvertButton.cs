/*
 * Button that shows an IAS advert and opens its link when clicked. updateAdvert clears the
 * manager's main banners and marks an ad as pending; FixedUpdate then polls IAS_Manager every 20
 * counted steps until the texture for the main or chosen back-screen slot exists, and setTexture
 * puts it on the Renderer or UITexture and rescales the height from the image and screen sizes.
 * Billboards share a target material through static flags, so once one billboard has applied an ad
 * the others stop asking.
 */
using UnityEngine;

using ArabicSupport;

public class LandenexAdvertButton : LandenexButton {

	public string url = StaticBits.moreGamesURL; //moreGamesURL for MoreGames

	public bool isBackScreen = false;
    public int backScreenID = 1;

    private int fixedFrameCount = 0;
    private bool adPending = false;

    private bool useWideAd = false;

    public MeshRenderer altRenderer;

    public GameObject hideObjectOnLoad;

    public bool isBillboard = false;
    /// <summary>
    /// Shared by every billboard instance; secondMaterialApplied is set once any billboard has put
    /// an ad on targetMaterial.
    /// </summary>
    static public bool firstMaterialApplied = false;
    static public bool secondMaterialApplied = false;


    public override void Start() {
        base.Start();
        // Until any ad has been applied, billboards start with sourceMaterial's texture on the
        // shared target material.
        if (isBillboard == true && firstMaterialApplied == false && secondMaterialApplied == false) {
            targetMaterial.mainTexture = sourceMaterial.mainTexture;
        }
    }

    public void updateAdvert(bool _useWideAd = false) {
        if (IAS_Manager.Instance != null) {
            IAS_Manager.Instance.ResetMainBanners();
        }
        adPending = true;
        useWideAd = _useWideAd;
    }

    public override void performClick() {
        base.performClick();

        //LOGGING - CLICK
		if(IAS_Manager.Instance != null)
		{
			// Only when the manager has the relevant slot ready is url replaced with the manager's
			// and the click logged; otherwise the inspector url is opened.
			if( (isBackScreen && IAS_Manager.Instance.Backscreen_IASReady) || (!isBackScreen && IAS_Manager.Instance.Main_IASReady))
			{
	            //quick bug fix.
	            int _backScreenID = 1;
	            // Main ads always use slot 1; only back screens use backScreenID.
	            if (isBackScreen) {
	                _backScreenID = backScreenID;
	            }

	            url = IAS_Manager.Instance.GetAdURL(_backScreenID, isBackScreen);
	            // The label drops the Play Store prefix so only the package id is logged.
	            IAS_Manager.Instance.IAS_Log.LogEvent("IAS Clicks", StaticBits.bundleID + " " + (isBackScreen ? "(backscreen)" : "(main)"), url.Replace("https://play.google.com/store/apps/details?id=", string.Empty), 0);
			}
        }

        GoogleAnalytics.LogEvent("IAS: IAS Ad Clicked: "+url);
        Application.OpenURL(url);
    }



    public void FixedUpdate() {

        // With IAS disabled any pending request is dropped, and the editor notice is logged once
        // per button.
        if(Persistent.disableIAS) {
            adPending = false;

            if(Persistent.inEditor && !shownIgnoringIASAds)
                Debug.Log("Ignoring IAS ads");

            shownIgnoringIASAds = true;
            return;
        }

        if(IAS_Manager.Instance == null)
            return;


        if( (isBackScreen && IAS_Manager.Instance.Backscreen_IASReady == false) ||
            (!isBackScreen && IAS_Manager.Instance.Main_IASReady == false))
        {
            return;
        }




        // fixedFrameCount counts only calls that get past the checks above, so the manager is
        // asked at counts 0, 20, 40 and so on.
        if (adPending && fixedFrameCount % 20 == 0) {
            int _backScreenID = 1;
            if (isBackScreen) {
                _backScreenID = backScreenID;
            }

            // A billboard gives up once any billboard has applied an ad.
            if(isBillboard && secondMaterialApplied) {
                adPending = false;
            }

            if (adPending && IAS_Manager.Instance.GetAdTexture(_backScreenID, isBackScreen) != null) {
                url = IAS_Manager.Instance.GetAdURL(_backScreenID, isBackScreen);

                Texture adTexture = IAS_Manager.Instance.GetAdTexture(_backScreenID, isBackScreen);

                setTexture(adTexture);
            }
        }
        fixedFrameCount++;
    }

    public Material sourceMaterial;
    public Material targetMaterial;

    public void applyBillboardMaterial() {

    }

    public void setTexture(Texture adTexture) {

        if (adTexture != null) {
            if (hideObjectOnLoad != null) {
                hideObjectOnLoad.gameObject.SetActive(false);
            }

            // Clearing adPending stops FixedUpdate applying again until updateAdvert is called.
            adPending = false;

            Renderer tex = GetComponent<Renderer>();

            // Billboards also put the ad on the shared targetMaterial and set the static flag that
            // stops other billboards polling.
            if (isBillboard && this.renderer != null) {
                targetMaterial.mainTexture = adTexture;
                secondMaterialApplied = true;
            }

            UITexture tex2D = GetComponent<UITexture>();

            if (tex != null || tex2D != null) {
                if (tex != null)
                    tex.material.mainTexture = adTexture;
                else if (tex2D != null)
                    tex2D.mainTexture = adTexture;

                // refRatio = (height/screenHeight) / (width/screenWidth); e.g. a 512x256 ad on a
                // 1024x768 screen gives 0.333 / 0.5 ≈ 0.667, so Y becomes X times 0.667.
                float _ratio = (float)(adTexture.width) / ((float)Screen.width);
                float _ratioY = (float)(adTexture.height) / ((float)Screen.height);
                float refRatio = _ratioY / _ratio;
                float refScale = transform.localScale.x;
                // Wide ads keep their current scale.
                if (useWideAd == false) {
                    transform.localScale = new Vector3(refScale, refScale * refRatio, 1f);
                }

                if (tex != null) {
                    tex.enabled = true;
                } else if (tex2D != null) {
                    tex2D.enabled = true;
                }
            }
        } else {
            Debug.LogWarning("LandenexAdvertButton: Could not get ad texture on updateAdvert()");
        }

    }

		bool shownIgnoringIASAds = false;

}
