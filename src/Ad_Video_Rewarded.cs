/*
 * Drives the RewardBasedVideoAd singleton through the Ad_Video load loop. Initialize stores the
 * settings and attaches the callback target and the base load handlers to the singleton; each
 * extra call adds another set. Because the SDK object is shared, NewInstance does nothing and the
 * loaded state comes straight from the singleton. Show records a view in analytics and the player
 * profile before displaying, either at once or from IntShowAd after a pending load finishes.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class Ad_Video_Rewarded : Ad_Video
{
	IRecieveRewardedCallbacks CallbackRewards;

    public void Initialize(AdRequest _request, bool _use, bool _NoAds, int _defaultRetries, float retryTime, string _id, IRecieveRewardedCallbacks callbackInstance)
	{
		RetryTime = retryTime;
		request = _request;
		use = _use;
		NoAds = _NoAds;
		defaultRetries = _defaultRetries;
		ID = _id;
		CallbackRewards = callbackInstance;

		// Inits listeners... this is done once	
		RewardBasedVideoAd.Instance.OnAdClosed += callbackInstance.internalRewardedClosedListener;
		RewardBasedVideoAd.Instance.OnAdFailedToLoad += callbackInstance.internalRewardedFailedListener;
		RewardBasedVideoAd.Instance.OnAdLeavingApplication += callbackInstance.internalRewardedLeavingApplicationListener;
		RewardBasedVideoAd.Instance.OnAdLoaded += callbackInstance.internalRewardedLoadedListener;
		RewardBasedVideoAd.Instance.OnAdOpening += callbackInstance.internalRewardedOpeningListener;
		RewardBasedVideoAd.Instance.OnAdRewarded += callbackInstance.internalRewardedRewardedListener;
		RewardBasedVideoAd.Instance.OnAdStarted += callbackInstance.internalRewardedStartedListener;
		RewardBasedVideoAd.Instance.OnAdLoaded += _loadSucessful;
		RewardBasedVideoAd.Instance.OnAdFailedToLoad += _loadFailed;
	}


    protected override void LoadTheAd(bool playAfter, string id)
    {
		// A non-empty id replaces the stored unit id for this and later loads; the empty default
		// from LoadAd keeps the current one.
		if (id != string.Empty) 
		{
			ID = id;
		}
		RewardBasedVideoAd.Instance.LoadAd (request, ID);
		Trace.Log ("ADS: Cargando Rewarded...");
	}

	protected override Ad_Type GetAdType()
	{
		return Ad_Type.Rewarded;
	}

	protected override void NewInstance()
	{
	}


	protected override bool GetLoaded()
	{
		return RewardBasedVideoAd.Instance.IsLoaded ();
	}

    // SHOW_______________________________________________		
    public override void Show()
    {
        if (!use)
            return;
        if (NoAds)
            return;

        // The analytics calls and RewardedSeen increment happen only on the two display paths,
        // here and in IntShowAd.
        if (is_loaded)
        {
            Analytics_Template.i.RewardedShow();
            GameFlow_Template.i.Profile.RewardedSeen++;
            Analytics_Template.i.RewardedReached();
            // deja de cargar y muestra 
            loading = false;
			Trace.Log ("ADS: Visualizando Rewarded...");
			RewardBasedVideoAd.Instance.Show ();
		}
        else
        {
            // A running load that was not started with play-after gets IntShowAd queued on the
            // singleton's load event; a play-after load shows through _loadSucessful instead.
            if (loading)
            {
                // If its Loading You wanted to Show, ignore. We show it when it ends loading
                if (!playOnLoad)
                {
                    
                    Trace.Log("ADS: el Rewarded no está cargado. Mostrará tras la carga");
                    // The singleton's handler stays until IntShowAd runs and removes it.
                    RewardBasedVideoAd.Instance.OnAdLoaded += IntShowAd;
                }
            }
            else
            {
                // Idle and not loaded: starts a load with play-after on and the default retry
                // count.
                LoadAd(true);
            }
        }
        
    }

    void IntShowAd(object sender, EventArgs ea)
    {
		// Unsubscribing first makes each subscription run once, even when use or NoAds makes it
		// return early.
		RewardBasedVideoAd.Instance.OnAdLoaded -= IntShowAd;
		if (!use)
			return;
        if (NoAds)
            return;

        loading = false;

        Analytics_Template.i.RewardedShow();
        GameFlow_Template.i.Profile.RewardedSeen++;
        Analytics_Template.i.RewardedReached();
		Trace.Log ("ADS: Visualizando Rewarded*");
		RewardBasedVideoAd.Instance.Show ();
    }

}
