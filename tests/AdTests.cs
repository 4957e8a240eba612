/*
 * Each test here boots the game the way a player would and checks AdManager through its public
 * load state and the captured Log. Consent gates every load, and the answer sets the mediation
 * consent flags and the AdMob request extras. The tests also cover retry timing while offline, the
 * splash interstitial, the NoAds profile flag, banner show and hide, and rewarded callbacks. Log
 * keeps its lines across Restart, so a test saves Log.Count first when it needs only the lines a
 * later step adds.
 */
using System.Collections.Generic;
using System.Reflection;
using GoogleMobileAds.Api;
using GoogleMobileAds.Api.Mediation.AppLovin;
using GoogleMobileAds.Api.Mediation.UnityAds;
using UnityEngine;
using Xunit;

public class AdTests : GameTest
{
    /// <summary>
    /// Reads AdManager_Template.i on every access instead of caching it, so after Restart it
    /// returns whatever instance is current then.
    /// </summary>
    static AdManager Ads { get { return AdManager_Template.i; } }
    static Dictionary<string, string> RequestExtras
    {
        // Reads AdManager's non-public instance field _request by reflection. If that field is
        // renamed, GetField returns null and the GetValue call throws.
        get { return ((AdRequest)typeof(AdManager).GetField("_request", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Ads)).Extras; }
    }
    /// <summary>
    /// Returns the lines logged from index n onward. For example, with 40 lines and n = 35 it
    /// returns the last 5.
    /// </summary>
    List<string> Since(int n) { return Log.GetRange(n, Log.Count - n); }

    [Fact]
    public void AdsLoadOnlyAfterConsentWhoseAnswerShapesTheRequestAndCanBeChanged()
    {
        // One Step after Boot shows the consent pop-up without answering it, and no ad has started
        // loading yet.
        EngineHost.Boot();
        EngineHost.Step();
        Assert.False(Ads.Interstitial_isLoaded || Ads.Rewarded_IsLoaded);
        // Declining loads both ads before any further Step. It leaves AppLovin and UnityAds
        // without consent and puts npa = "1" in the request extras.
        Find("PopUp").GetComponent<PopUp>().Decline();
        Assert.True(Ads.Interstitial_isLoaded && Ads.Rewarded_IsLoaded);
        Assert.False(AppLovin.HasUserConsent || UnityAds.GDPRConsent);
        Assert.Equal("1", RequestExtras["npa"]);
        Assert.True(RunUntil(() => ActiveScene == "Menu", 10));

        // The privacy button reopens the pop-up from the menu, and the Accept given there is
        // stored. The second boot then loads with consent and with no request extras at all.
        Find("PrivacyButton").GetComponent<privacityButton>().UpdateGDPR();
        Assert.True(Find("PopUp").activeSelf);
        Find("PopUp").GetComponent<PopUp>().Accept();
        Restart();
        BootToMenu();
        Assert.Equal(GDPRAnswerEnum.Accepted, GameFlow.i.Profile.GDPRAnswer);
        // Log spans both runs, so two shows means one on the first boot and one from the privacy
        // button. If the restarted boot had asked again, the count would be 3.
        Assert.Equal(2, Log.FindAll(l => l == "PopUp: Mostrando GDPR").Count);
        Assert.True(AppLovin.HasUserConsent && UnityAds.GDPRConsent);
        Assert.Empty(RequestExtras);
    }

    [Fact]
    public void OfflineLoadsRetryThreeTimesFiveSecondsApartThenTheLoaderStartsAgain()
    {
        // Reachability is set before Boot, so every load attempt fails from the first one.
        EngineHost.SetReachability(NetworkReachability.NotReachable);
        EngineHost.Boot();
        EngineHost.Step();
        Find("PopUp").GetComponent<PopUp>().Accept();
        // The loader has already started after consent, so a load request reports Loading.
        Assert.Equal(LoadAdResponse.Loading, Ads.Rewarded_LoadAd());
        var times = new List<float>();
        // On each frame, any new interstitial-loading lines are timestamped, and seen counts the
        // lines already timed. The loop ends at 5 timestamps or after 30 s of real time.
        for (int seen = 0; times.Count < 5 && Time.realtimeSinceStartup < 30; EngineHost.Step())
            for (int c = Log.FindAll(l => l == "ADS: Cargando Interstitial...").Count; seen < c; seen++) times.Add(Time.realtimeSinceStartup);
        Assert.Equal(5, times.Count);
        // The first two gaps are the 5 s retry delay, with a small margin for frame steps.
        Assert.InRange(times[1] - times[0], 4.95f, 5.1f);
        Assert.InRange(times[2] - times[1], 4.95f, 5.1f);
        Assert.InRange(times[3] - times[2], 1.95f, 2.2f); // the 3 tries ended; the loader's 2 s wait
        Assert.InRange(times[4] - times[3], 4.95f, 5.1f);
        Assert.False(Ads.Interstitial_isLoaded || Ads.Rewarded_IsLoaded);

        // Once the network is back, both loaders succeed within 10 s. A load request then reports
        // Loaded instead of starting again.
        EngineHost.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
        Assert.True(RunUntil(() => Ads.Interstitial_isLoaded && Ads.Rewarded_IsLoaded && !Ads.Rewarded_IsLoading, 10));
        Assert.Equal(LoadAdResponse.Loaded, Ads.Rewarded_LoadAd());
    }

    [Fact]
    public void TheSplashInterstitialIsShownBeforeTheMenuAndOfflineTheMenuIsStillReached()
    {
        BootToMenu();
        int loaded = Log.IndexOf("AdMob stand-in: interstitial splash-interstitial-unit loaded");
        int shown = Log.IndexOf("AdMob stand-in: interstitial splash-interstitial-unit shown");
        // IndexOf returns -1 for a missing line. The 0 <= loaded check rules that out, and the
        // chain requires the order load, show, then the menu scene load.
        Assert.True(0 <= loaded && loaded < shown && shown < Log.IndexOf("GF: Cargando Escena: Menu"));

        // On the offline run the splash load fails. The single "shown" line anywhere in Log is the
        // first run's, so the menu was reached without a show.
        Restart();
        EngineHost.SetReachability(NetworkReachability.NotReachable);
        BootToMenu();
        Assert.Contains("AdMob stand-in: interstitial splash-interstitial-unit failed to load (no network)", Log);
        Assert.Single(Log.FindAll(l => l.EndsWith("splash-interstitial-unit shown")));
    }

    [Fact]
    public void NoAdsStopsEveryLoadFromTheStart()
    {
        BootToMenu();
        // NoAds is saved before Restart, so the flag applies from the new engine's first load.
        GameFlow.i.Profile.NoAds = true;
        GameFlow.i.Profile.Save();
        Restart();
        int n = Log.Count;
        BootToMenu();
        // This runs 6 s, longer than the 5 s retry delay, so a delayed load attempt would also
        // appear in the lines checked.
        EngineHost.Run(6);
        Assert.Equal(LoadAdResponse.NoAds, Ads.Rewarded_LoadAd());
        Assert.Equal(LoadAdResponse.NoAds, Ads.Interstitial_LoadAd());
        Ads.ShowBanner();
        Assert.DoesNotContain(Since(n), l => l.StartsWith("AdMob stand-in") || l.StartsWith("ADS: Cargando"));
    }

    [Fact]
    public void BannerShowsOnceAndHides()
    {
        BootToMenu();
        int n = Log.Count;
        // The first show loads the banner and the show after a hide only shows it again. The last
        // show adds no AdMob line and logs that another banner is shown.
        Ads.ShowBanner();
        Ads.HideBanner();
        Ads.ShowBanner();
        Ads.ShowBanner();
        Assert.Equal(new[] { "AdMob stand-in: banner banner-unit (-1x60, Bottom) loaded", "AdMob stand-in: banner banner-unit hidden", "AdMob stand-in: banner banner-unit shown" },
            Since(n).FindAll(l => l.StartsWith("AdMob stand-in: banner")));
        Assert.Equal("ADS: Another Banner is Shown", Log[Log.Count - 1]);
    }

    [Fact]
    public void AnOfflineBannerRetriesToTheEndAndTheNextShowOnlineLoadsIt()
    {
        EngineHost.SetReachability(NetworkReachability.NotReachable);
        BootToMenu();
        int n = Log.Count;
        // With 3 as its second argument the load reports Started. Offline, exactly three loading
        // lines appear within 11 s.
        Assert.Equal(LoadAdResponse.Started, Ads.GetComponent<Ad_Banner>().LoadAd(false, 3));
        EngineHost.Run(11);
        Assert.Equal(3, Since(n).FindAll(l => l == "ADS: Cargando Banner...").Count);
        EngineHost.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
        // Back online, a later ShowBanner loads the banner.
        Ads.ShowBanner();
        Assert.Contains("AdMob stand-in: banner banner-unit (-1x60, Bottom) loaded", Since(n));
    }

    [Fact]
    public void EachRewardedShowRewardsOnce()
    {
        BootToMenu();
        int rewards = 0;
        Ads.OnRewarded_Rewarded += (type, amount) => rewards++;
        // The reward is counted as soon as the call returns, with no Step in between.
        Ads.Rewarded_Show();
        Assert.Equal(1, rewards);
        // After a show the rewarded ad reloads itself within 6 s. The profile counts each show in
        // RewardedSeen.
        Assert.True(RunUntil(() => Ads.Rewarded_IsLoaded, 6));
        Ads.Rewarded_Show();
        Assert.Equal(2, rewards);
        Assert.Equal(2, GameFlow.i.Profile.RewardedSeen);
        Ads.Rewarded_Show(); // not loaded nor loading: loads and plays
        Assert.Equal(3, rewards);
    }
}
