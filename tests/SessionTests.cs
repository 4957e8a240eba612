/*
 * Drives GameFlow's session cycle. GoToGame passes through the loading screen to a level, and
 * BackToMenu merges the session into the profile. The tests also cover SessionDiscard, a
 * non-public discrepancy fix called by reflection, the single GameFlow instance, and how the
 * profile and a saved session survive Restart.
 */
using System;
using UnityEngine;
using Xunit;

public class SessionTests : GameTest
{
    static GameFlow Flow { get { return GameFlow.i; } }
    /// <summary>
    /// This reads 0 while no Money key exists.
    /// </summary>
    static int Money { get { return Flow.Profile.Currency.ContainsKey("Money") ? Flow.Profile.Currency["Money"] : 0; } }
    static LevelProfile Won(int id) { return new LevelProfile(1, DBReader.GetLevelParameters(id), 0, 0); }

    [Fact]
    public void GoToGameThenBackToMenuPlaysTheNextLevelAndMergesIt()
    {
        BootToMenu();
        Flow.Profile.LevelHistory.AddRange(new[] { Won(1), Won(2) });
        // The test waits for the interstitial so the loading screen has one to show.
        Assert.True(RunUntil(() => AdManager_Template.i.Interstitial_isLoaded, 5));
        int n = Log.Count;
        // GoToGame opens a session for level 3, after the two wins, and passes through the Loading
        // scene.
        Flow.GoToGame();
        Assert.False(Flow.CurrentSession.NewSession);
        Assert.Equal(3, Flow.CurrentSession.Parameters.ID);
        Assert.True(RunUntil(() => ActiveScene == "Loading", 1));
        Assert.True(RunUntil(() => ActiveScene == "Level3", 6));
        var after = Log.GetRange(n, Log.Count - n); // the loading screen shows the interstitial before loading the level
        // InRange also fails when the shown line is missing, because IndexOf then returns -1.
        Assert.InRange(after.IndexOf("AdMob stand-in: interstitial interstitial-unit shown"), 0, after.IndexOf("LOADING: Cargando Level3"));

        Flow.CurrentSession.CoinsGained = 4;
        int money = Money;
        EngineHost.Pause(true); // a short pause keeps the running session
        EngineHost.Pause(false);
        // BackToMenu leaves a new session within a second of the menu. It appends a non-aborted
        // entry for level 3, adds the 4 coins, and makes level 4 next.
        Flow.BackToMenu();
        Assert.True(RunUntil(() => ActiveScene == "Menu", 2));
        Assert.True(RunUntil(() => Flow.CurrentSession.NewSession, 1));
        Assert.Equal(3, Flow.Profile.LevelHistory.Count);
        LevelProfile last = Flow.Profile.LevelHistory[2];
        Assert.Equal(3, last.Parameters.ID);
        Assert.False(last.LevelAborted);
        Assert.Equal(money + 4, Money);
        Assert.Equal(4, Flow.Profile.GetNextLevel_ID());
    }

    [Fact]
    public void DiscardStoresWithoutMergingOrDrops()
    {
        BootToMenu();
        int money = Money;
        foreach (bool store in new[] { true, false })
        {
            Flow.CurrentSession.StartSession(store ? 4 : 5);
            Flow.CurrentSession.FinishedSession = true;
            Flow.CurrentSession.CoinsGained = 9;
            Flow.SessionDiscard(store);
            Assert.True(Flow.CurrentSession.NewSession);
        }
        Flow.CurrentSession.StartSession(6); // unfinished: not kept in the history
        Flow.SessionDiscard(true);
        Assert.Equal(4, Assert.Single(Flow.Profile.LevelHistory).Parameters.ID);
        Assert.Equal(money, Money);
    }

    [Fact]
    public void MatchingTheProfileToAnEarlierSessionRemovesTheLevelsFromTheSessionsOn()
    {
        BootToMenu();
        Flow.Profile.LevelHistory.AddRange(new[] { Won(1), Won(2), Won(3), Won(4) });
        // Calls the non-public method with 3 and 5, which leaves only levels 1 and 2 of the four
        // wins.
        typeof(GameFlow_Template).GetMethod("FixDiscrepancy_MatchProfile", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(Flow, new object[] { 3, 5 });
        Assert.Equal(new[] { 1, 2 }, Flow.Profile.LevelHistory.ConvertAll(l => l.Parameters.ID));
    }

    [Fact]
    public void ASecondGameFlowIsDestroyedWithoutTakingOverAndALevelPlayedAloneGetsATestingOne()
    {
        BootToMenu();
        GameFlow flow = Flow;
        // Loading Splash again must leave the same GameFlow, and the Awake line is logged once.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Splash");
        EngineHost.Run(0.1f);
        Assert.Same(flow, Flow);
        Assert.Single(Log.FindAll(l => l == "GF: Awake..."));

        Restart();
        int n = Log.Count;
        // When Level1 is loaded directly on a fresh engine, the profile is named TESTING PROFILE
        // and no Awake line is logged.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Level1");
        EngineHost.Run(0.1f);
        Assert.Equal("TESTING PROFILE", Flow.Profile.ProfileName);
        Assert.DoesNotContain("GF: Awake...", Log.GetRange(n, Log.Count - n));
    }

    [Fact]
    public void PauseSavesAndTimesAndCurrencySurviveARestart()
    {
        BootToMenu();
        // Two fixed times, checked for exact equality after the reload.
        var started = new DateTime(2020, 1, 2, 3, 4, 5);
        var finished = new DateTime(2021, 6, 7, 8, 9, 10);
        Flow.Profile.Currency["Money"] = 50;
        Flow.Profile.LevelHistory.Add(new LevelProfile(1, DBReader.GetLevelParameters(2), 2, 1) { LevelStarted = started, LevelFinished = finished });
        EngineHost.Pause(true);

        var session = new LevelSession(true); // this game's sessions are not saveable; a saveable one is still loaded
        session.StartSession(3);
        session.FinishedSession = true;
        session.CoinsGained = 7;
        session.LevelStarted = finished;
        // After the restart the history holds the saved entry with both its times, followed by the
        // saved session merged as level 3. Money is 50 + 7 = 57.
        session.Save();

        Restart();
        BootToMenu();
        Assert.True(RunUntil(() => Flow.Profile.LevelHistory.Count == 2, 1));
        LevelProfile old = Flow.Profile.LevelHistory[0], merged = Flow.Profile.LevelHistory[1];
        Assert.Equal(2, old.Parameters.ID);
        Assert.Equal(started, old.LevelStarted);
        Assert.Equal(finished, old.LevelFinished);
        Assert.Equal(3, merged.Parameters.ID);
        Assert.Equal(finished, merged.LevelStarted);
        Assert.Equal(57, Money);
    }
}
