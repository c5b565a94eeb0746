/*
 * Keeps one persistent ad controller across scenes that loads and shows full-screen interstitial
 * ads and an in-house square advert, and reports shows and clicks as analytics events. Start
 * subscribes to the interstitial events and requests the first ad. Receiving an ad sets a ready
 * flag and showing one clears it. Dismissal requests the next ad and runs any pending callback.
 * LoadIAS requests the in-house advert, whose arrival fills the texture and displays it at once.
 */
using UnityEngine;
using AdmobAdLib;
using MELRATEC.Adverts;
using MELRATEC.Events;

public class AdManager : MonoBehaviour {

    /// <summary>
    /// Calls to ShowInterstitial per shown ad; with 3, calls one and two only count, and call three
    /// shows an ad if one is ready.
    /// </summary>
    public int m_numberOfPlaysAllowed;
    private int m_numberOfCurrentPlays;

    private bool m_interstitialRecieved;
    private bool m_iasRecieved;

    private GoogleUniversalAnalytics m_gua;

    private IASTexture m_iasTexture;
    public delegate void SimpleCall();

    public SimpleCall m_callBack;

    /// <summary>
    /// Static, so it survives scene loads: the first instance to wake keeps itself and any later
    /// copy destroys its game object.
    /// </summary>
    private static bool instanceFound = false;

    // Use this for initialization
    void Start () {
        m_numberOfCurrentPlays = 0;
        m_gua = GoogleUniversalAnalytics.Instance;
        LoadAdmob();
    }

    void Awake()
    {
        if (instanceFound)
        {
            Destroy(gameObject);
            return;
        }
        
        instanceFound = true;
        DontDestroyOnLoad(this);
    }

    public void ShowInterstitial()
    {
        m_numberOfCurrentPlays++;
        if (m_numberOfCurrentPlays >= m_numberOfPlaysAllowed)
        {
            Debug.Log("Showing Interstitial");
                
            if(m_interstitialRecieved)
            {
                AdmobAd.Instance().ShowInterstitialAd(); 
                m_interstitialRecieved = false;
                InterstitialShown();
            }
            // The count resets even when no ad was ready, so a missed chance waits a full cycle.
            m_numberOfCurrentPlays = 0;
        }
    }

    public void ShowForcedAds(SimpleCall callBack)
    {
        if(m_interstitialRecieved)
        {
            // The callback runs on dismissal; when no ad is ready it runs at once instead.
            m_callBack = callBack;
            AdmobAd.Instance().ShowInterstitialAd(); 
            m_interstitialRecieved = false;
            InterstitialShown();
        }
        else
        {
            callBack();
        }
    }

    public void ShowIAS()
    {
        if(m_iasRecieved)
        {
            m_iasTexture.gameObject.SetActive(true);
            IASShown();
        }
    }

    public void LoadIAS()
    {
        // Removing before adding keeps repeated LoadIAS calls from attaching the handler twice.
        IAS.OnAdReceived -= HandleOnAdReceived;
        IAS.OnAdReceived += HandleOnAdReceived;
        StartCoroutine(IAS.Instance.GetAdvert(MELRATEC.Enums.AdSize.Square));
    }

    void LoadAdmob()
    {
        AdmobAdAgent.OnReceiveAdInterstitial += HandleOnReceiveAdInterstitial;
        AdmobAdAgent.OnDismissScreenInterstitial += HandleOnDismissScreenInterstitial;
        AdmobAdAgent.OnLeaveApplicationInterstitial += HandleOnLeaveApplicationInterstitial;
        AdmobAd.Instance().LoadInterstitialAd(true);
    }

    void HandleOnLeaveApplicationInterstitial ()
    {
        InterstitialClicked();
    }

    void HandleOnDismissScreenInterstitial ()
    {
        // Requesting the next ad right away lets it load before the next show call.
        AdmobAd.Instance().LoadInterstitialAd(true);
        if(m_callBack != null)
        {
            m_callBack();
        }
        // Cleared so a later dismissal does not rerun it.
        m_callBack = null;
    }

    void HandleOnReceiveAdInterstitial ()
    {
        m_interstitialRecieved = true;
    }

    void HandleOnAdReceived(object sender, EventAdArgs e)
    {
        m_iasRecieved = true;

        if(m_iasTexture == null)
        {
            // Found once and cached for later adverts.
            m_iasTexture = GameObject.FindObjectOfType<IASTexture>();
        }

        m_iasTexture.LoadAD(e.Image, e.AdInfo.AdUrl);
        ShowIAS(); 
    }



    #region Events
    
    public void IASShown()
    {
        // The label carries the current scene name so events can be grouped by screen.
        m_gua.sendEventHit("Internal Advertisements", "AdShown", "Screen: " + Application.loadedLevelName, -1);
    }

    public void InterstitialShown()
    {
        m_gua.sendEventHit("External Advertisements", "AdShown", "Screen: " + Application.loadedLevelName, -1);
    }

    public void InterstitialClicked()
    {
        m_gua.sendEventHit("External Advertisements", "AdClicked", "Screen: " + Application.loadedLevelName, -1);
    }

    public void MoreGamesBtnClicked()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
        m_gua.sendEventHit("More Games", "ButtonClicked", "Screen: " + Application.loadedLevelName, -1);
    }

    #endregion
}
