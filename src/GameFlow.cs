using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The game's flow: its scene names and first-run settings on top of GameFlow_Template.
/// </summary>
public class GameFlow : GameFlow_Template
{
    public override string splashSceneName { get { return "Splash"; } }
    public override string menuSceneName { get { return "Menu"; } }
    public override string loadingSceneName { get { return "Loading"; } }
    public override string levelsMenuSceneName { get { return "LevelsMenu"; } }
    public override string IAPMarketScene { get { return "Shop"; } }
    public override string gameSceneName { get { return "Game"; } }

    /// <summary>
    /// Runs while the profile is new: the runner starts at the first level with sound on.
    /// </summary>
    protected override void FirstInit()
    {
        Trace.Log("GF: FirstInit: nivel 0 y sonido activado");
        PlayerPrefs.SetInt("MyLevel", 0);
        PlayerPrefs.SetInt("Sound", 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The splash interstitial is shown before the menu once the ads are initialized (the GDPR
    /// answer given), unless the profile has NoAds.
    /// </summary>
    protected override void Initialize(Action ReadyToChangeToMenu)
    {
        StartCoroutine(_splashInterstitial(ReadyToChangeToMenu));
    }

    IEnumerator _splashInterstitial(Action ReadyToChangeToMenu)
    {
        yield return new WaitUntil(() => Profile.GDPRAnswer != GDPRAnswerEnum.NoAnswer);
        if (Profile.NoAds)
        {
            ReadyToChangeToMenu();
            yield break;
        }
        splashScreen_interstital_callbackReciever reciever = new splashScreen_interstital_callbackReciever();
        GenericHandler done = () =>
        {
            AdManager_Template.i.OnInterstitialLoaded_Splash -= reciever.internalInterstitialLoadedListener;
            AdManager_Template.i.OnInterstitialClosed_Splash -= reciever.internalInterstitialClosedListener;
            AdManager_Template.i.OnInterstitialFailedToLoad_Splash -= reciever.internalInterstitialFailedToLoadListener;
            ReadyToChangeToMenu();
        };
        reciever.OnInterstitialLoaded = AdManager_Template.i.ShowSplashInterstitial;
        reciever.OnInterstitialClosed = done;
        reciever.OnInterstitialFailedToLoad = done;
        AdManager_Template.i.OnInterstitialLoaded_Splash += reciever.internalInterstitialLoadedListener;
        AdManager_Template.i.OnInterstitialClosed_Splash += reciever.internalInterstitialClosedListener;
        AdManager_Template.i.OnInterstitialFailedToLoad_Splash += reciever.internalInterstitialFailedToLoadListener;
        AdManager_Template.i.ShowAddOnSplash();
    }

    /// <summary>
    /// No profile migration exists yet.
    /// </summary>
    protected override void AdaptGame(int version)
    {
        Trace.Log("GF: AdaptGame(" + version + "): no hay nada que adaptar");
    }

    protected override void ThisInstanceIsTest()
    {
        Trace.Log("GF: Esta instancia de GameFlow es de test");
    }
}
