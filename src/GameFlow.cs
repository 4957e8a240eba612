using UnityEngine;
using System;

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
    /// The game has nothing of its own to set up before the menu.
    /// </summary>
    protected override void Initialize(Action ReadyToChangeToMenu)
    {
        ReadyToChangeToMenu();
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
