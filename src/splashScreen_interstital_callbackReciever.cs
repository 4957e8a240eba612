using UnityEngine;
using System;

/// <summary>
/// Adapter that turns interstitial SDK events into parameterless GenericHandler calls. The sender
/// and event args, including failure details, are discarded.
/// </summary>
public class splashScreen_interstital_callbackReciever : IRecieveInterstitialCallbacks
{
	public GenericHandler OnInterstitialClosed;
	public GenericHandler OnInterstitialFailedToLoad;
	public GenericHandler OnInterstitialLeavingApp;
	public GenericHandler OnInterstitialLoaded;
	public GenericHandler OnInterstitialOpening;

	//---------------------------- POP UP INTERSTITIAL ------------------------------

	////Called when the ad is closed
	public void internalInterstitialClosedListener(object o, EventArgs e)
	{
		// Unassigned handlers are skipped, so only the events a caller sets are forwarded.
		if (OnInterstitialClosed != null)
		{
			OnInterstitialClosed ();
		}
    }
    //Called when an ad request failed to load
    public void internalInterstitialFailedToLoadListener(object o, GoogleMobileAds.Api.AdFailedToLoadEventArgs e)
    {
		if (OnInterstitialFailedToLoad != null)
		{
			OnInterstitialFailedToLoad ();
		}
    }
    //Called when the user leaves the app
    public void internalInterstitialLeavingApplicationListener(object o, EventArgs e)
    {
		if (OnInterstitialLeavingApp != null)
		{
			OnInterstitialLeavingApp ();
		}
    }
    //Called when an ad request loaded
    public void internalInterstitialLoadedListener(object o, EventArgs e)
    {
		if (OnInterstitialLoaded != null)
		{
			OnInterstitialLoaded ();
		}
    }
    //Called when the ad begins to play
    public void internalInterstitialOpeningListener(object o, EventArgs e)
    {
		if (OnInterstitialOpening != null)
		{
			OnInterstitialOpening ();
		}
    }
}
