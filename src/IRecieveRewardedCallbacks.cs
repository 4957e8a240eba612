/*
 * Declares the seven handlers a rewarded video's events go to; only the failure handler takes
 * AdFailedToLoadEventArgs and only the reward handler takes a Reward.
 */
using System;
using GoogleMobileAds.Api;

/// <summary>
/// Receiver of the rewarded video's events, hooked once by Ad_Video_Rewarded.Initialize.
/// </summary>
public interface IRecieveRewardedCallbacks
{
    void internalRewardedClosedListener(object o, EventArgs e);
    void internalRewardedFailedListener(object o, AdFailedToLoadEventArgs e);
    void internalRewardedLeavingApplicationListener(object o, EventArgs e);
    void internalRewardedLoadedListener(object o, EventArgs e);
    void internalRewardedOpeningListener(object o, EventArgs e);
    /// <summary>
    /// Gets the Reward granted for watching the video.
    /// </summary>
    void internalRewardedRewardedListener(object o, Reward r);
    void internalRewardedStartedListener(object o, EventArgs e);
}
