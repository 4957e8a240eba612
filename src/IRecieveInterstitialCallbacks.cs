using System;
using GoogleMobileAds.Api;

/// <summary>
/// Receiver of an interstitial's events, hooked by Ad_Video_Interstitial on each new instance.
/// </summary>
public interface IRecieveInterstitialCallbacks
{
    void internalInterstitialClosedListener(object o, EventArgs e);
    void internalInterstitialFailedToLoadListener(object o, AdFailedToLoadEventArgs e);
    void internalInterstitialLeavingApplicationListener(object o, EventArgs e);
    void internalInterstitialLoadedListener(object o, EventArgs e);
    void internalInterstitialOpeningListener(object o, EventArgs e);
}
