/*
 * Concrete profile that adds ad-viewing counters plus event, debug and difficulty flags. It fills
 * in the template's hooks: merging a finished session into the currency manager, granting the
 * share reward and logging the end of the game. The history and next-level overrides pass straight
 * through to the template.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


[System.Serializable]
public class Profile : Profile_Template
{
    [SerializeField]
    public int InterstitialSeen;
    [SerializeField]
    public int RewardedSeen;
    [SerializeField]
    public bool EventInterstitial;
    [SerializeField]
    public bool EventLevel;
    [SerializeField]
    public bool EventRewarded;
    [SerializeField]
    public bool AdShown;
    [SerializeField]
    public bool Debug;
    [SerializeField]
    public bool Easy;

    public override string SAVE_FILE
    {
        get { return "ProfileFile.dat"; }
    }

    public Profile(int version) : base(version)
    {
    }
    public Profile(string profileName, int coins,int power , PlayerConfig settings, List<LevelProfile> levels, int version) : base(profileName, coins, power, settings, levels, version)
    {
    }
    public Profile(Profile p) : base(p)
    {      
        // The template constructor copies the shared state first; the fields added by this class
        // are copied after it.
        InterstitialSeen = p.InterstitialSeen;
        RewardedSeen = p.RewardedSeen;
        EventInterstitial = p.EventInterstitial;
        EventLevel = p.EventLevel;
        EventRewarded = p.EventRewarded;
        AdShown = p.AdShown;
        Debug = p.Debug;
        Easy = p.Easy;
    }

    public override void MergeSessionResults(LevelSession sessionResults, Vector3? WinButton_Reference_Position)
    {
        // Coins animate only when a win button position is given, and that position is passed on
        // to the currency manager. Power is always added without animation.
        bool animate = WinButton_Reference_Position.HasValue;
        CurrencyManager_Template.i.AddCurrency_UpdateUIAnimate("Money", sessionResults.CoinsGained, animate, WinButton_Reference_Position, null, "singlecoin");
        CurrencyManager_Template.i.AddCurrency_UpdateUIAnimate("Power", sessionResults.PowerGained, false);
        Trace.Log("GF: Sesión Mergeada con Exito...");
    }

    public override int GetNextLevel_ID(bool StraightNext = false)
    {
        return base.GetNextLevel_ID(StraightNext);
    }

    protected override void FirstTimeShareReward()
    {
        // The coin amount comes from IAPManager_Template under the FBShare key and is added
        // without animation. Shared in the template makes sure this runs only once.
        int coinsGained = IAPManager_Template.i.AmountOfCoinsGained("FBShare");
        CurrencyManager_Template.i.AddCurrency_UpdateUIAnimate("Money", coinsGained, false);
    }

    public override List<LevelProfile> GetHistory_LevelsAboveBeated(float threshold)
    {
        return base.GetHistory_LevelsAboveBeated(threshold);
    }
    public override LevelProfile GetHistory_MostRecentBeated(float threshold)
    {
        return base.GetHistory_MostRecentBeated(threshold);
    }
    public override LevelProfile GetHistory_MostRecentBeated_OnTile(int tile, float threshold)
    {
        return base.GetHistory_MostRecentBeated_OnTile(tile, threshold);
    }

    protected override void EndGameHappened()
    {
        Trace.Log("El jugador se ha pasado el juego!");
    }

}
