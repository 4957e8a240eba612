/*
 * Builds the consent-aware ad request, chooses the platform's splash interstitial unit and starts
 * interstitial and rewarded loading on top of AdManager_Template. Initialze_Child sets
 * interstitial_init_IDFinal and initialize_ads_child reads it when UseInterstitialAtSplash creates
 * the splash ad, so the splash ad only gets a unit id if the former ran first.
 * initialize_ads_child makes one immediate interstitial and rewarded load when a profile exists
 * with NoAds off. It then starts background loops that reload each kind two seconds after it is
 * neither loaded nor loading. The splash ad is a separate InterstitialAd whose SDK events are
 * exposed through custom event accessors.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using GoogleMobileAds.Api.Mediation.AppLovin;
using GoogleMobileAds.Api.Mediation.UnityAds;
using GoogleMobileAds.Api.Mediation.IronSource;
using System.Collections;

public class AdManager : AdManager_Template
{
    /// <summary>
    /// Built on the first GetRequest call and cached; later calls return it whatever consent value
    /// they pass.
    /// </summary>
    AdRequest _request;

    /// <summary>
    /// Inspector-set unit ids; Initialze_Child copies exactly one of them into
    /// interstitial_init_IDFinal.
    /// </summary>
    [SerializeField]
    string interstitial_init_ID_Android;
    [SerializeField]
    string interstitial_init_ID_IOS;
    string interstitial_init_IDFinal;

    /// <summary>
    /// Stays null unless UseInterstitialAtSplash was on when initialize_ads_child ran, which is why
    /// every splash method and event accessor checks it.
    /// </summary>
    InterstitialAd splashAd;
    AdRequest splashAd_Request;

    Ad_Video_Interstitial Interstitial_Splash;


    [Header("Child")]
    [SerializeField]
	public int InterstitialEveryX = 4;

    [Header("Interstitial at Splash")]
    [SerializeField]
	bool UseInterstitialAtSplash = true;

    protected override string GDPR_Consent_PopUp_Alias
    {
        get
        {
            return "GDPR";
        }
    }


    /// <summary>
    /// Builds the shared request lazily, and only on that first call passes consent to the AppLovin
    /// and Unity Ads mediation adapters and initializes AppLovin. Without consent the request
    /// carries the extra npa=1, the AdMob flag for non-personalized ads.
    /// </summary>
    protected override AdRequest GetRequest(bool consent)
    {
        if (_request == null)
        {
            AppLovin.SetHasUserConsent(consent);
            AppLovin.Initialize();

            UnityAds.SetGDPRConsentMetaData(consent);
            if (consent)
            {
                _request = new AdRequest.Builder().Build();
            }
            else
            {
                _request = new AdRequest.Builder().AddExtra("npa", "1").Build();
            }
        }
        return _request;
    }

    void Start()
    {
    }

    /// <summary>
    /// Only starts loading the splash ad; displaying it needs ShowSplashInterstitial.
    /// </summary>
    public void ShowAddOnSplash()
    {
        LoadSplashInterstitial(true, 0);
    }

    public void ShowBanner()
    {
        Banner_Show();
    }
    public void HideBanner()
    {
        Banner_Hide();
    }


    /// <summary>
    /// Each listener is removed before it is added, so repeated calls leave one copy of each
    /// handler. The template singleton then loads an interstitial with play-after off and -2 as the
    /// retry argument, and the response is only logged.
    /// </summary>
    public void Launch_Interstitial_WithTimeOut()
    {
        OnInterstitial_Loaded -= InterstitialLoaded_Listener_Check;
        OnInterstitial_Loaded += InterstitialLoaded_Listener_Check;
        OnInterstitial_FailedToLoad -= Interstitial_FailedToLoad;
        OnInterstitial_FailedToLoad += Interstitial_FailedToLoad;
        OnInterstitial_Closed -= Interstitial_Closed;
        OnInterstitial_Closed += Interstitial_Closed;
        var res = AdManager_Template.i.Interstitial_LoadAd(false, -2);

        Trace.Log("Cargando AD con LaunchAd_Interstitial: " + res);


    }

    /// <summary>
    /// Runs on the next interstitial load after Launch_Interstitial_WithTimeOut and shows the ad
    /// only while LoadingScreenManager.WaitInterstitial is still set. It then unsubscribes all
    /// three listeners, so later loads are not shown automatically.
    /// </summary>
    void InterstitialLoaded_Listener_Check()
    {
        Trace.Log("AD: Ad was not loaded on time... Loaded NOW! SHOWING!");
		if (LoadingScreenManager.WaitInterstitial)
		{
			Interstitial_Show();
		}
        OnInterstitial_Loaded -= InterstitialLoaded_Listener_Check;
        OnInterstitial_FailedToLoad -= Interstitial_FailedToLoad;
        OnInterstitial_Closed -= Interstitial_Closed;
    }
    void Interstitial_FailedToLoad()
    {
        
    }
    void Interstitial_Closed()
    {
        
    }

    /// <summary>
    /// Runs act one frame after the coroutine starts; a null act is skipped.
    /// </summary>
    IEnumerator _waitOneFrame(Action act)
    {
        yield return null;
        
        if (act != null)
            act();
    }
    void BeforeShowingAd(bool wait = false)
    {
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so with Time.timeScale at zero act is delayed until time
    /// runs again.
    /// </summary>
    IEnumerator _waitfor(float time, Action act)
    {
        yield return new WaitForSeconds(time);
        if (act != null)
            act();
    }

	protected override void BannerClosed (object o, EventArgs e)
	{
		base.BannerClosed (o, e);
	}

	protected override void BannerFailedToLoad (object o, AdFailedToLoadEventArgs e)
	{
		base.BannerFailedToLoad (o, e);
	}

	protected override void BannerLeavingApplication (object o, EventArgs e)
	{
		if (Analytics_Template.i != null)
		{
		}
		base.BannerLeavingApplication (o, e);
    }

	protected override void BannerLoaded (object o, EventArgs e)
	{
		base.BannerLoaded (o, e);
    }

	protected override void BannerOpening (object o, EventArgs e)
	{
		base.BannerOpening (o, e);
    }

	protected override void InterstitialClosed (object o, EventArgs e)
	{
		base.InterstitialClosed (o, e);
    }

	/// <summary>
	/// Clearing the flag before the base handler runs means InterstitialLoaded_Listener_Check will
	/// not show an ad that loads later for this wait.
	/// </summary>
	protected override void InterstitialFailedToLoad (object o, AdFailedToLoadEventArgs e)
	{
		if (LoadingScreenManager.WaitInterstitial)
		{
			LoadingScreenManager.WaitInterstitial = false;
		}
		base.InterstitialFailedToLoad (o, e);
    }

	protected override void InterstitialLeavingApplication (object o, EventArgs e)
	{
		if (Analytics_Template.i != null)
		{
		}
		base.InterstitialLeavingApplication (o, e);
    }

	protected override void InterstitialLoaded (object o, EventArgs e)
	{
		base.InterstitialLoaded (o, e);
    }

	protected override void InterstitialOpening (object o, EventArgs e)
	{
		base.InterstitialOpening (o, e);
    }

    protected override void RewardedClosed(object o, EventArgs e)
    {
		base.RewardedClosed (o, e);
    }

    protected override void RewardedFailed(object o, AdFailedToLoadEventArgs e)
    {
		base.RewardedFailed (o, e);
    }

    protected override void RewardedLeavingApplication(object o, EventArgs e)
    {
		base.RewardedLeavingApplication (o, e);
    }

    protected override void RewardedLoaded(object o, EventArgs e)
    {
		base.RewardedLoaded (o, e);
    }

    protected override void RewardedOpening(object o, EventArgs e)
    {
		base.RewardedOpening (o, e);
    }

    protected override void RewardedRewarded(object o, Reward r)
    {
		base.RewardedRewarded (o, r);
    }

    protected override void RewardedStarted(object o, EventArgs e)
    {
		base.RewardedStarted (o, e);
    }

    /// <summary>
    /// The splash interstitial's unit id for this platform.
    /// </summary>
    protected override void Initialze_Child()
    {
        // Only the iPhone player gets the iOS id; every other platform, the editor included, gets
        // the Android id.
        interstitial_init_IDFinal = Application.platform == RuntimePlatform.IPhonePlayer ? interstitial_init_ID_IOS : interstitial_init_ID_Android;
    }

    /// <summary>
    /// Creates the splash ad and its request without loading it; that happens in
    /// LoadSplashInterstitial. If nothing built the shared request earlier, GetRequest builds it
    /// here with this consent.
    /// </summary>
    protected override void initialize_ads_child(bool consent)
    {

		if (UseInterstitialAtSplash)
		{
			splashAd = new InterstitialAd(interstitial_init_IDFinal);
			splashAd_Request = GetRequest(consent);
		}


		// The immediate loads need GameFlow_Template.i to exist and its profile to have NoAds off.
		if (GameFlow_Template.i != null && !GameFlow_Template.i.Profile.NoAds)
        {
            Interstitial_LoadAd();
	        LoadAdResponse r = Rewarded_LoadAd(false, -2, String.Empty);
	        Debug.Log("lo que esta mostrando en el enum es en el rewarded load inicial" + r);
            Analytics_Template.i.RewardedLoaded();
        }

		// The rewarded loop starts regardless of NoAds. The interstitial loop below also starts
		// when there is no GameFlow singleton, unlike the block above, which requires it.
		StartCoroutine(_rewardedLoader());


        if (GameFlow_Template.i == null || !GameFlow_Template.i.Profile.NoAds)
		{
			StartCoroutine(_InterstitialLoader());
		}

    }

    /// <summary>
    /// Endless loop: after an initial 2 s, each pass waits until no rewarded ad is loaded or
    /// loading, waits 2 s more and starts a load with default arguments. For example, once a shown
    /// ad no longer reports loaded, a new load starts about 2 s later.
    /// </summary>
    IEnumerator _rewardedLoader()
    {
        yield return new WaitForSeconds(2);
        while (true)
        {
            yield return new WaitUntil(() => !Rewarded_IsLoaded && !Rewarded_IsLoading);
            yield return new WaitForSeconds(2);
            LoadAdResponse loadRes = Rewarded_LoadAd();
            Debug.Log("lo que esta mostrando en el enum es en el _rewardedLoader" + loadRes);
			Analytics_Template.i.RewardedLoaded2();
        }

    }
	
	/// <summary>
	/// Same pattern for interstitials; it runs until this MonoBehaviour is destroyed or its
	/// GameObject is deactivated.
	/// </summary>
	IEnumerator _InterstitialLoader()
	{
		yield return new WaitForSeconds(2);
		while (true)
		{
			yield return new WaitUntil(() => !Interstitial_isLoaded && !Interstitial_isLoading);
            yield return new WaitForSeconds(2);
            Interstitial_LoadAd();
		}
	
	}


	// Splash Ad
	public void LoadSplashInterstitial(bool playAfterLoad = false, int retries = 0)
	{
		// Returns silently until initialize_ads_child has created both the splash ad and its
		// request.
		if (splashAd == null || splashAd_Request == null)
		{
			return;
		}
		splashAd.LoadAd(splashAd_Request);
	}

	public void ShowSplashInterstitial()
	{
		if (splashAd == null)
		{
			return;
		}
		splashAd.Show();
	}



	/// <summary>
	/// These accessors forward each handler straight to splashAd and store nothing themselves.
	/// Handlers added before initialize_ads_child creates splashAd are therefore dropped, so
	/// subscribe after it runs.
	/// </summary>
	public event EventHandler<EventArgs> OnInterstitialClosed_Splash
	{
		add 
		{
			if (splashAd != null)
			{
				splashAd.OnAdClosed += value; 
			}
		}
		remove 
		{
			if (splashAd != null)
			{
				splashAd.OnAdClosed -= value; 
			}
		}
	}

	public event EventHandler<AdFailedToLoadEventArgs> OnInterstitialFailedToLoad_Splash
	{
		add 
		{
			if (splashAd != null)
			{
				splashAd.OnAdFailedToLoad += value; 
			}
		}
		remove 
		{
			if (splashAd != null)
			{
				splashAd.OnAdFailedToLoad -= value; 
			}
		}
	}

	public event EventHandler<EventArgs> OnInterstitialLeavingApp_Splash
	{
		add 
		{
			if (splashAd != null)
			{
				splashAd.OnAdLeavingApplication += value; 
			}
		}
		remove 
		{
			if (splashAd != null)
			{
				splashAd.OnAdLeavingApplication -= value; 
			}
		}
	}

	public event EventHandler<EventArgs> OnInterstitialLoaded_Splash
	{
		add 
		{
			if (splashAd != null)
			{
				splashAd.OnAdLoaded += value; 
			}
		}
		remove 
		{
			if (splashAd != null)
			{
				splashAd.OnAdLoaded -= value; 
			}
		}
	}

	public event EventHandler<EventArgs> OnInterstitialOpening_Splash
	{
		add 
		{
			if (splashAd != null)
			{
				splashAd.OnAdOpening += value; 
			}
		}
		remove 
		{
			if (splashAd != null)
			{
				splashAd.OnAdOpening -= value; 
			}
		}
	}
}
