using UnityEngine;
using System.Collections;

/// <summary>
/// In the loading scene: shows an interstitial (or waits for one to load) before loading the
/// target scene.
/// </summary>
public class LoadingScreenManager : LoadingScreenManager_Template
{
    /// <summary>
    /// True while the loading screen waits for an interstitial that was not loaded on arrival.
    /// </summary>
    public static bool WaitInterstitial;

    [SerializeField]
    float TimeOut = 5f;

    bool interstitialClosed;

    void Start()
    {
        AdManager_Template.i.OnInterstitial_Closed += InterstitialClosed;
        bool waitForLoad = false;
        if (AdManager_Template.i.Interstitial_isLoaded)
        {
            AdManager_Template.i.Interstitial_Show();
        }
        else
        {
            waitForLoad = true;
            WaitInterstitial = true;
            AdManager.i.Launch_Interstitial_WithTimeOut();
        }
        StartCoroutine(_waitAndLoad(waitForLoad));
    }

    void InterstitialClosed()
    {
        interstitialClosed = true;
    }

    IEnumerator _waitAndLoad(bool waitForLoad)
    {
        float endTime = Time.realtimeSinceStartup + TimeOut;
        yield return new WaitUntil(() => interstitialClosed || (waitForLoad && !WaitInterstitial) || Time.realtimeSinceStartup >= endTime);

        WaitInterstitial = false;
        AdManager_Template.i.OnInterstitial_Closed -= InterstitialClosed;
        LoadTarget();
    }

    void OnDestroy()
    {
        if (AdManager_Template.i != null)
            AdManager_Template.i.OnInterstitial_Closed -= InterstitialClosed;
    }
}
