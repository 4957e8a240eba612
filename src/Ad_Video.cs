/*
 * Abstract MonoBehaviour base that runs the retrying load loop shared by the banner, interstitial
 * and rewarded wrappers. LoadAd checks the use and NoAds switches and the loading and loaded
 * states, then starts _LoadAD. On each attempt _LoadAD asks the subclass for a fresh instance and
 * a load call, then waits for _loadSucessful or _loadFailed, which subclasses attach to their SDK
 * events, to set Tried. The loading flag and retryCouroutine together mark a load in progress, and
 * StopLoading clears both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using GoogleMobileAds.Api.Mediation.AppLovin;
using GoogleMobileAds.Api.Mediation.UnityAds;
using GoogleMobileAds.Api.Mediation.IronSource;

[Serializable]
public abstract class Ad_Video : MonoBehaviour
{
    protected bool use;

    protected bool NoAds;
    protected int defaultRetries;
    protected float RetryTime;
    protected string ID;
    protected AdRequest request;
    protected bool loading;
    protected bool playOnLoad;
    protected bool editor_loaded;
    Coroutine retryCouroutine;

    [SerializeField]
    protected bool LoadSucessful;
    [SerializeField]
    bool Tried;
    [SerializeField]
    bool playAfter_loaded;

    protected Ad_Video()
    {
    }

    protected abstract Ad_Type GetAdType();
    /// <summary>
    /// Maps the subclass's ad type to a log label; any other Ad_Type value gives "Ad".
    /// </summary>
    protected string GetAdTypeString()
    {
        string result = "Ad"; // default
        switch (GetAdType())
        {
            case Ad_Type.Banner:
                result = "Banner";
                break;
            case Ad_Type.Interstitial:
                result = "Interstitial";
                break;
            case Ad_Type.Rewarded:
                result = "Rewarded";
                break;
        }
        return result;
    }

    protected abstract bool GetLoaded();
    public bool is_loaded
    {
        get
        {
            return GetLoaded();
        }
    }

    public bool is_Loading
    {
        get
        {
            return loading;
        }
    }

    /// <summary>
    /// Returns true only when a retry coroutine was actually stopped; once use is on, loading is
    /// cleared in both cases.
    /// </summary>
    public virtual bool StopLoading()
    {
        if (!use)
            return false;
        loading = false;
        if (retryCouroutine != null)
        {
            StopCoroutine(retryCouroutine);
            retryCouroutine = null;
            Trace.Log("ADS: " + GetAdTypeString() + " Loading Stopped");
            return true;
        }
        else
        {
            Trace.Log("ADS: No " + GetAdTypeString() + " Was being Loaded");
            return false;
        }
    }

    //LOAD AD

    public LoadAdResponse LoadAd(bool PlayAfterLoad = false, int RetryTimes = -2, string id = "")
    {
		// The checks run in order, so a disabled ad with NoAds reports NoUse, and a loading ad
		// reports Loading before its loaded state is checked.
		if (!use)
			return LoadAdResponse.NoUse;
		if (NoAds)
			return LoadAdResponse.NoAds;
        if (loading)
        {
            return LoadAdResponse.Loading;
        }
        if (is_loaded)
            return LoadAdResponse.Loaded;
        playAfter_loaded = PlayAfterLoad;
        playOnLoad = PlayAfterLoad;
        retryCouroutine = StartCoroutine(_LoadAD(PlayAfterLoad, RetryTimes, id));
        return LoadAdResponse.Started;
    }


    protected abstract void LoadTheAd(bool playAfter, string id);

    private IEnumerator _LoadAD(bool PlayAfterLoad = false, int RetryCount = -2, string id = "")
    {
        LoadSucessful = false;
        Tried = false;
        loading = true;
        // -2 means use defaultRetries, 0 means retry until success (-1), and a positive value is
        // the maximum number of attempts. Example: 3 gives at most three load calls; any other
        // negative value skips the loop.
        if (RetryCount == -2)
        {
            RetryCount = defaultRetries;
        }
        if (RetryCount == 0)
        {
            RetryCount = -1;
        }
        while (!LoadSucessful && (RetryCount == -1 || RetryCount > 0))
        {
            // No wait before the first attempt; later ones wait RetryTime in real time, so a
            // paused timeScale does not stall retries.
            if (Tried)
            {
                yield return new WaitForSecondsRealtime(RetryTime);
            }
            Tried = false;
            NewInstance();
            if (RetryCount > 0 || RetryCount == -1)
            {
                if (RetryCount > 0)
                    RetryCount--;
            }
            LoadTheAd(PlayAfterLoad, id);
            // Blocks until an SDK callback sets Tried; if no load event fires, the coroutine and
            // loading stay active until StopLoading.
            yield return new WaitUntil(() => Tried);
        }
        loading = false;
        retryCouroutine = null;

    }


    protected abstract void NewInstance();

    protected void _loadFailed(object o, AdFailedToLoadEventArgs e)
    {
        Tried = true;
    }

    protected void _loadSucessful(object o, EventArgs e)
    {
        Tried = true;
        LoadSucessful = true;
        // playAfter_loaded is set on every LoadAd call, so only loads requested with PlayAfterLoad
        // call Show when they succeed.
        if (playAfter_loaded)
        {
            Show();
        }
    }

    //SHOW!!!!
    public virtual void Show()
    {

    }



}
