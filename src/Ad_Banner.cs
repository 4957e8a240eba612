/*
 * Wraps one Google Mobile Ads BannerView in the retrying load cycle of Ad_Video. Initialize must
 * run first to store the position, unit id, request and callback target. NewInstance then rebuilds
 * the view on each load attempt and wires both the callback target and the base load-result
 * handlers. _Banner_Shown marks that a banner was requested or shown, and Banner_Shown combines it
 * with the load state to decide whether show and hide requests act.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class Ad_Banner : Ad_Video
{
	BannerAdSize BannerSize;
	AdPosition BannerPosition;
	bool _Banner_Shown;

	public BannerView banner;

	IRecieveBannerCallbacks CallbackInstance;


    public void Initialize(bool _useBanners, bool _NoAds, BannerAdSize _bannerSize, AdPosition _bannerPosition, string _id, int _defaultRetries, float retryTime, AdRequest _request, IRecieveBannerCallbacks callbackInstance)
	{
		BannerSize = _bannerSize;
		BannerPosition = _bannerPosition;
		RetryTime = retryTime;
		request = _request;
		use = _useBanners;
		NoAds = _NoAds;
		defaultRetries = _defaultRetries;
		ID = _id;
		CallbackInstance = callbackInstance;
	}





	public bool Banner_Exists
	{
		get { return banner != null; }
	}
	public bool Banner_Shown
	{
		// True only while the flag is set and a load is running or has succeeded; after a failed
		// load it reads false even with the flag set.
		get { return _Banner_Shown && (loading || is_loaded);}
	}









	protected override void LoadTheAd(bool playAfter, string id)
	{
		banner.LoadAd (request);
		Trace.Log ("ADS: Cargando Banner...");
		// Set as soon as loading starts, so a Banner_Show call during the load returns early
		// instead of starting another.
		_Banner_Shown = true;
    }

	protected override Ad_Type GetAdType()
	{
		return Ad_Type.Banner;
	}

	/// <summary>
	/// Any previous view is destroyed first, so each retry in _LoadAD starts from a fresh
	/// BannerView with newly attached handlers.
	/// </summary>
	protected override void NewInstance()
	{
		if (banner != null)
		{
			banner.Destroy();
			banner = null;
		}
		AdSize adSize = new AdSize(-1, 60);
		banner = new BannerView(ID,adSize,BannerPosition);

		banner.OnAdClosed += CallbackInstance.internalBannerClosedListener;
		banner.OnAdFailedToLoad += CallbackInstance.internalBannerFailedToLoadListener;
		banner.OnAdLeavingApplication += CallbackInstance.internalBannerLeavingApplicationListener;
		banner.OnAdLoaded += CallbackInstance.internalBannerLoadedListener;
		banner.OnAdOpening += CallbackInstance.internalBannerOpeningListener;
		banner.OnAdLoaded += _loadSucessful;
		banner.OnAdFailedToLoad += _loadFailed;
	}

	/// <summary>
	/// True once the current view has loaded.
	/// </summary>
	protected override bool GetLoaded ()
	{
		return banner != null && LoadSucessful;
	}



	public void Banner_Show()
	{
		if (!use)
            return;
        if (NoAds)
            return;
        
        Trace.Log ("ADS: Checking for BannerShow");
		if (Banner_Shown) 
		{
			Trace.Log ("ADS: Another Banner is Shown");
			return;
		}
			
		if (!is_loaded) 
		{
            // With no loaded view, this loads once with play-after set, which calls the base Show.
            LoadAd(true, 1);
			return;
		}

		banner.Show ();
		_Banner_Shown = true;

	}


	public void Banner_Hide()
	{
        if (!use)
            return;
        if (NoAds)
            return;
        
        if (!Banner_Shown) 
		{
			Trace.Log ("ADS: Another Banner is NOT Shown");
			return ;
		}
			
		if (banner == null) 
		{
			Trace.LogWarning ("ADS: Banner_Hide ha sido llamado pero no hay instancia de Banner, Llama a Banner.Load() antes. Abortando...");
			return;
		}

		banner.Hide ();
		_Banner_Shown = false;
	}


	public void Banner_Destroy()
	{
		if (banner == null) 
		{
			return;
		}
		Trace.Log ("ADS: Another Banner DESTROY");
		banner.Hide ();
		_Banner_Shown = false;
		
		// During a load, StopLoading destroys the view and also stops the retry coroutine;
		// otherwise the view is destroyed here.
		if (loading) 
		{
			StopLoading ();
		} 
		else
		{
			banner.Destroy ();
			banner = null;
			editor_loaded = false;
		}
	}



    /// <summary>
    /// Returns false without touching the view when nothing is loading. Otherwise it tears the view
    /// down, and the base stops the retry coroutine and reports whether one was running.
    /// </summary>
    public override bool StopLoading()
    {
        if (!loading)
            return false;
		if (banner != null) 
		{
			banner.Hide ();
			_Banner_Shown = false;
			banner.Destroy ();
			banner = null;
			editor_loaded = false;
		}
		return base.StopLoading ();
    }

}
