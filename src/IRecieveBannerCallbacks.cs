using System;
using GoogleMobileAds.Api;

/// <summary>
/// Receiver of the banner view's events, hooked by Ad_Banner on each new view.
/// </summary>
public interface IRecieveBannerCallbacks
{
    void internalBannerClosedListener(object o, EventArgs e);
    void internalBannerFailedToLoadListener(object o, AdFailedToLoadEventArgs e);
    void internalBannerLeavingApplicationListener(object o, EventArgs e);
    void internalBannerLoadedListener(object o, EventArgs e);
    void internalBannerOpeningListener(object o, EventArgs e);
}
