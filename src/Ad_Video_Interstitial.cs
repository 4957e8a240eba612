using UnityEngine;
using System;
using GoogleMobileAds.Api;



/// <summary>
/// Interstitial ad. A new InterstitialAd is made for each load attempt, and the previous one is
/// destroyed first.
/// </summary>
public class Ad_Video_Interstitial : Ad_Video
{
	[HideInInspector]
	public InterstitialAd interstitial;

	IRecieveInterstitialCallbacks CallbackInterstitial;

	/// <summary>
	/// Must be called before LoadAd, because NewInstance needs ID and the callback receiver.
	/// </summary>
	public void Initialize(AdRequest _request, bool _use, bool _NoAds, int _defaultRetries, float retryTime, string _id, IRecieveInterstitialCallbacks callbackInstance)
	{
		RetryTime = retryTime;
		request = _request;
		use = _use;
		NoAds = _NoAds;
		defaultRetries = _defaultRetries;
		ID = _id;
		CallbackInterstitial = callbackInstance;
	
	}


	protected override void LoadTheAd(bool playAfter, string id)
    {
        interstitial.LoadAd(request);
        Trace.Log("ADS: Cargando Interstitial...");
    }

	protected override Ad_Type GetAdType()
	{
		return Ad_Type.Interstitial;
	}

	protected override void NewInstance()
	{
		if (interstitial != null)
		{
			interstitial.Destroy ();
			interstitial = null;
		}
        interstitial = new InterstitialAd(ID);
        // Called when the ad is closed.
        interstitial.OnAdClosed += CallbackInterstitial.internalInterstitialClosedListener;
        // Called when an ad request failed to load.
        interstitial.OnAdFailedToLoad += CallbackInterstitial.internalInterstitialFailedToLoadListener;
        // Called when the user leaves the app.
        interstitial.OnAdLeavingApplication += CallbackInterstitial.internalInterstitialLeavingApplicationListener;
        // Called when an ad request has successfully loaded.
        interstitial.OnAdLoaded += CallbackInterstitial.internalInterstitialLoadedListener;
        // Called when the ad starts to play.
        interstitial.OnAdOpening += CallbackInterstitial.internalInterstitialOpeningListener;

		// Completes the retry wait in the base class.
		interstitial.OnAdLoaded += _loadSucessful;
		interstitial.OnAdFailedToLoad += _loadFailed;
    }

	protected override bool GetLoaded()
	{
		if (interstitial == null)
			return false;
		return interstitial.IsLoaded ();
	}
    // SHOW_______________________________________________
    public override void Show()
    {
	
		if (!use)
			return;
		if (interstitial == null)
			return;
		if (NoAds)
			return;
		
        // Clearing loading only changes the flag. A running retry coroutine is not stopped by
        // this.
        if (is_loaded)
        {
            // deja de cargar y muestra
			loading = false;
			Trace.Log ("ADS: Visualizando Interstitial...");
			interstitial.Show();
        }
        else
        {
            if (loading)
            {
                // If its Loading You wanted to Show, ignore. We show it when it ends loading
                if (!playOnLoad)
                {
                    Trace.Log("ADS: el Interstitial no está cargado. Mostrará tras la carga");
                    // IntShowAd is attached to the current instance only, so a retry that creates
                    // a new InterstitialAd drops it.
                    interstitial.OnAdLoaded += IntShowAd;
                }
            }
            else
            {
                LoadAd(true);
            }
        }
    }

    void IntShowAd(object sender, EventArgs ea)
    {
		if (!use)
			return;
		if (NoAds)
			return;
		
        loading = false;
		if (interstitial == null)
			return;

		Trace.Log ("ADS: Visualizando Interstitial*");
		interstitial.Show ();
        // Detaches after showing so that later loads do not auto-show.
        interstitial.OnAdLoaded -= IntShowAd;
    }

}
