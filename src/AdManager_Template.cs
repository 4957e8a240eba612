using UnityEngine;
using System;
using GoogleMobileAds.Api;

/// <summary>
/// Owns the three ad components (banner, interstitial, rewarded), asks the GDPR consent once and
/// turns the SDK callbacks into the game's parameterless events.
/// </summary>
public abstract class AdManager_Template : MonoBehaviour, IRecieveBannerCallbacks, IRecieveInterstitialCallbacks, IRecieveRewardedCallbacks
{
    public static AdManager i;

    [Header("Ads")]
    [SerializeField]
    protected bool UseBanner = true;
    [SerializeField]
    protected bool UseInterstitial = true;
    [SerializeField]
    protected bool UseRewarded = true;
    [SerializeField]
    protected string Banner_ID;
    [SerializeField]
    protected string Interstitial_ID;
    [SerializeField]
    protected string Rewarded_ID;
    [SerializeField]
    protected int DefaultRetries = 3;
    [SerializeField]
    protected float RetryTime = 5f;
    [SerializeField]
    protected AdPosition BannerPosition = AdPosition.Bottom;
    [SerializeField]
    protected BannerAdSize BannerSize = BannerAdSize.SmartBanner;

    Ad_Banner banner;
    Ad_Video_Interstitial interstitial;
    Ad_Video_Rewarded rewarded;

    public event GenericHandler OnInterstitial_Loaded;
    public event GenericHandler OnInterstitial_FailedToLoad;
    public event GenericHandler OnInterstitial_Closed;
    public event GenericHandler OnRewarded_Loaded;
    public event GenericHandler OnRewarded_FailedToLoad;
    public event GenericHandler OnRewarded_Closed;
    public event RewardedEventHandler OnRewarded_Rewarded;

    protected abstract string GDPR_Consent_PopUp_Alias { get; }
    protected abstract AdRequest GetRequest(bool consent);
    protected abstract void Initialze_Child();
    protected abstract void initialize_ads_child(bool consent);

    protected virtual void Awake()
    {
        // The first manager keeps the instance.
        if (i == null)
            i = this as AdManager;
    }

    /// <summary>
    /// Called by GameFlow once the profile is loaded. Without a stored GDPR answer the pop-up is
    /// shown and the ads start when it is answered.
    /// </summary>
    public void Initialize()
    {
        Initialze_Child();
        if (GameFlow_Template.i.Profile.GDPRAnswer == GDPRAnswerEnum.NoAnswer)
        {
            Trace.Log("ADS: Sin respuesta GDPR, preguntando...");
            UpdateGDPR_PopUp(InitializeAds);
        }
        else
            InitializeAds(GameFlow_Template.i.Profile.GDPRAnswer == GDPRAnswerEnum.Accepted);
    }

    void InitializeAds(bool consent)
    {
        bool noAds = GameFlow_Template.i.Profile.NoAds;
        AdRequest request = GetRequest(consent);

        banner = gameObject.AddComponent<Ad_Banner>();
        banner.Initialize(UseBanner, noAds, BannerSize, BannerPosition, Banner_ID, DefaultRetries, RetryTime, request, this);
        interstitial = gameObject.AddComponent<Ad_Video_Interstitial>();
        interstitial.Initialize(request, UseInterstitial, noAds, DefaultRetries, RetryTime, Interstitial_ID, this);
        rewarded = gameObject.AddComponent<Ad_Video_Rewarded>();
        rewarded.Initialize(request, UseRewarded, noAds, DefaultRetries, RetryTime, Rewarded_ID, this);

        Trace.Log("ADS: Inicializados (consentimiento: " + consent + ")");
        initialize_ads_child(consent);
    }

    /// <summary>
    /// Shows the consent pop-up, stores and saves the answer, then hands it on.
    /// </summary>
    public void UpdateGDPR_PopUp(Action<bool> onAnswer)
    {
        PopUp_Template.Show(GDPR_Consent_PopUp_Alias, (bool accepted) =>
        {
            GameFlow_Template.i.Profile.GDPRAnswer = accepted ? GDPRAnswerEnum.Accepted : GDPRAnswerEnum.Declined;
            GameFlow_Template.i.Profile.Save();
            Trace.Log("ADS: Respuesta GDPR: " + GameFlow_Template.i.Profile.GDPRAnswer);
            if (onAnswer != null)
                onAnswer(accepted);
        });
    }

    #region Banner
    public void Banner_Show()
    {
        if (banner != null)
            banner.Banner_Show();
    }
    public void Banner_Hide()
    {
        if (banner != null)
            banner.Banner_Hide();
    }
    #endregion

    #region Interstitial
    public LoadAdResponse Interstitial_LoadAd(bool playAfterLoad = false, int retries = -2)
    {
        if (interstitial == null)
            return LoadAdResponse.NoUse;
        return interstitial.LoadAd(playAfterLoad, retries);
    }
    public void Interstitial_Show()
    {
        if (interstitial != null)
            interstitial.Show();
    }
    public bool Interstitial_isLoaded
    {
        get { return interstitial != null && interstitial.is_loaded; }
    }
    public bool Interstitial_isLoading
    {
        get { return interstitial != null && interstitial.is_Loading; }
    }
    #endregion

    #region Rewarded
    public LoadAdResponse Rewarded_LoadAd(bool playAfterLoad = false, int retries = -2, string id = "")
    {
        if (rewarded == null)
            return LoadAdResponse.NoUse;
        return rewarded.LoadAd(playAfterLoad, retries, id);
    }
    public void Rewarded_Show()
    {
        if (rewarded != null)
            rewarded.Show();
    }
    public bool Rewarded_IsLoaded
    {
        get { return rewarded != null && rewarded.is_loaded; }
    }
    public bool Rewarded_IsLoading
    {
        get { return rewarded != null && rewarded.is_Loading; }
    }
    #endregion

    #region Callback receivers
    public void internalBannerClosedListener(object o, EventArgs e) { BannerClosed(o, e); }
    public void internalBannerFailedToLoadListener(object o, AdFailedToLoadEventArgs e) { BannerFailedToLoad(o, e); }
    public void internalBannerLeavingApplicationListener(object o, EventArgs e) { BannerLeavingApplication(o, e); }
    public void internalBannerLoadedListener(object o, EventArgs e) { BannerLoaded(o, e); }
    public void internalBannerOpeningListener(object o, EventArgs e) { BannerOpening(o, e); }

    public void internalInterstitialClosedListener(object o, EventArgs e) { InterstitialClosed(o, e); }
    public void internalInterstitialFailedToLoadListener(object o, AdFailedToLoadEventArgs e) { InterstitialFailedToLoad(o, e); }
    public void internalInterstitialLeavingApplicationListener(object o, EventArgs e) { InterstitialLeavingApplication(o, e); }
    public void internalInterstitialLoadedListener(object o, EventArgs e) { InterstitialLoaded(o, e); }
    public void internalInterstitialOpeningListener(object o, EventArgs e) { InterstitialOpening(o, e); }

    public void internalRewardedClosedListener(object o, EventArgs e) { RewardedClosed(o, e); }
    public void internalRewardedFailedListener(object o, AdFailedToLoadEventArgs e) { RewardedFailed(o, e); }
    public void internalRewardedLeavingApplicationListener(object o, EventArgs e) { RewardedLeavingApplication(o, e); }
    public void internalRewardedLoadedListener(object o, EventArgs e) { RewardedLoaded(o, e); }
    public void internalRewardedOpeningListener(object o, EventArgs e) { RewardedOpening(o, e); }
    public void internalRewardedRewardedListener(object o, Reward r) { RewardedRewarded(o, r); }
    public void internalRewardedStartedListener(object o, EventArgs e) { RewardedStarted(o, e); }
    #endregion

    #region Handlers
    protected virtual void BannerClosed(object o, EventArgs e) { Trace.Log("ADS: Banner cerrado"); }
    protected virtual void BannerFailedToLoad(object o, AdFailedToLoadEventArgs e) { Trace.Log("ADS: Banner no cargado: " + e.Message); }
    protected virtual void BannerLeavingApplication(object o, EventArgs e) { Trace.Log("ADS: Banner sale de la aplicación"); }
    protected virtual void BannerLoaded(object o, EventArgs e) { Trace.Log("ADS: Banner cargado"); }
    protected virtual void BannerOpening(object o, EventArgs e) { Trace.Log("ADS: Banner abierto"); }

    protected virtual void InterstitialClosed(object o, EventArgs e)
    {
        Trace.Log("ADS: Interstitial cerrado");
        if (OnInterstitial_Closed != null)
            OnInterstitial_Closed();
    }
    protected virtual void InterstitialFailedToLoad(object o, AdFailedToLoadEventArgs e)
    {
        Trace.Log("ADS: Interstitial no cargado: " + e.Message);
        if (OnInterstitial_FailedToLoad != null)
            OnInterstitial_FailedToLoad();
    }
    protected virtual void InterstitialLeavingApplication(object o, EventArgs e) { Trace.Log("ADS: Interstitial sale de la aplicación"); }
    protected virtual void InterstitialLoaded(object o, EventArgs e)
    {
        Trace.Log("ADS: Interstitial cargado");
        if (OnInterstitial_Loaded != null)
            OnInterstitial_Loaded();
    }
    protected virtual void InterstitialOpening(object o, EventArgs e) { Trace.Log("ADS: Interstitial abierto"); }

    protected virtual void RewardedClosed(object o, EventArgs e)
    {
        Trace.Log("ADS: Rewarded cerrado");
        if (OnRewarded_Closed != null)
            OnRewarded_Closed();
    }
    protected virtual void RewardedFailed(object o, AdFailedToLoadEventArgs e)
    {
        Trace.Log("ADS: Rewarded no cargado: " + e.Message);
        if (OnRewarded_FailedToLoad != null)
            OnRewarded_FailedToLoad();
    }
    protected virtual void RewardedLeavingApplication(object o, EventArgs e) { Trace.Log("ADS: Rewarded sale de la aplicación"); }
    protected virtual void RewardedLoaded(object o, EventArgs e)
    {
        Trace.Log("ADS: Rewarded cargado");
        if (OnRewarded_Loaded != null)
            OnRewarded_Loaded();
    }
    protected virtual void RewardedOpening(object o, EventArgs e) { Trace.Log("ADS: Rewarded abierto"); }
    protected virtual void RewardedRewarded(object o, Reward r)
    {
        Trace.Log("ADS: Rewarded recompensa: " + r.Type + " " + r.Amount);
        if (OnRewarded_Rewarded != null)
            OnRewarded_Rewarded(r.Type, r.Amount);
    }
    protected virtual void RewardedStarted(object o, EventArgs e) { Trace.Log("ADS: Rewarded empezado"); }
    #endregion
}
