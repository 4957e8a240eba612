/*
 * Calls Profile methods directly on the profile created by a menu boot, filling LevelHistory with
 * entries built by Entry. The checks cover the next level, the available levels, the end-of-game
 * reset, tile unlocking, completed-level counts, copying through ModifyProfile, currency and
 * tutorials. The last test uses PopUpSettings and PlayerConfig on their own, without booting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ProfileTests : GameTest
{
    /// <summary>
    /// Builds an entry finished minutesAgo minutes before now, so a larger value is older. beated
    /// defaults to 1, a full win.
    /// </summary>
    static LevelProfile Entry(int id, int minutesAgo, float beated = 1, bool aborted = false)
    {
        return new LevelProfile { Beated = beated, LevelAborted = aborted, Parameters = DBReader.GetLevelParameters(id), LevelFinished = DateTime.Now.AddMinutes(-minutesAgo) };
    }

    Profile Menu() { BootToMenu(); return GameFlow.i.Profile; }

    [Fact]
    public void NextLevelFollowsTheBestOrLatestCountedWin()
    {
        Profile p = Menu();
        // With an empty history the next level is 1 and only level 1 is available.
        Assert.Equal(1, p.GetNextLevel_ID());
        Assert.Equal(new List<int> { 1 }, p.GetLevelsAvalaible());
        // the newest attempts (aborted 9, 0.4 on 10) must not count in either mode
        p.LevelHistory.AddRange(new[] { Entry(3, 30), Entry(7, 20), Entry(5, 10), Entry(5, 9), Entry(9, 2, 1, true), Entry(10, 1, 0.4f) });
        // The best counted win is 7, so the default gives 8. The newest counted win is 5, so
        // passing true gives 6. Available holds the counted wins 3, 5 and 7 plus the next level 8.
        Assert.Equal(8, p.GetNextLevel_ID());
        Assert.Equal(6, p.GetNextLevel_ID(true));
        Assert.Equal(new List<int> { 3, 5, 7, 8 }, p.GetLevelsAvalaible());
        Assert.False(p.GameBeated);
    }

    [Fact]
    public void PastTheLastLevelAReplayContinuesElseTheGameIsBeatenAndRestarts()
    {
        Profile p = Menu();
        p.LevelHistory.AddRange(new[] { Entry(11, 20), Entry(4, 10) });
        // The newest win is level 4, so the next level is 5 even though level 11 was won earlier,
        // and the history is untouched.
        Assert.Equal(5, p.GetNextLevel_ID());
        Assert.False(p.GameBeated);
        Assert.Equal(2, p.LevelHistory.Count);

        p.LevelHistory.Add(Entry(11, 1));
        // When the newest win is on level 11, the next level is 1, the game counts as beaten, and
        // the history is cleared.
        Assert.Equal(1, p.GetNextLevel_ID());
        Assert.True(p.GameBeated);
        Assert.Empty(p.LevelHistory);
        Assert.Contains("ENDGAME: No hay mas niveles", Log);
    }

    [Fact]
    public void TilesUnlockByAllPreviousLevelsOrByStars()
    {
        Profile p = Menu();
        var all = ScriptableObject.CreateInstance<GameBehaviour>();
        var stars = ScriptableObject.CreateInstance<GameBehaviour>();
        stars.UnlockTileMode = UnlockTileModeEnum.XStars;
        // With the default GameBehaviour and an empty history, tile 1 is open and tile 2 is
        // locked.
        Assert.True(p.GetHistory_IsTileUnlocked(1, all));
        Assert.False(p.GetHistory_IsTileUnlocked(2, all));

        p.LevelHistory.AddRange(new[] { Entry(1, 5), Entry(1, 4), Entry(2, 3), Entry(4, 2, 0.4f) });
        // In XStars mode tile 2 opens only once level 3 is also won. In the default mode it also
        // needs 4 and 5, because the 0.4 on level 4 does not count. Tile 3 stays locked after
        // levels 1 to 5.
        Assert.False(p.GetHistory_IsTileUnlocked(2, stars));
        p.LevelHistory.Add(Entry(3, 1));
        Assert.True(p.GetHistory_IsTileUnlocked(2, stars));
        Assert.False(p.GetHistory_IsTileUnlocked(2, all));
        p.LevelHistory.AddRange(new[] { Entry(4, 1), Entry(5, 1) });
        Assert.True(p.GetHistory_IsTileUnlocked(2, all));
        Assert.False(p.GetHistory_IsTileUnlocked(3, all));
    }

    [Fact]
    public void RepeatedWinsCountOnceAndAWinAtTheThresholdBeatsTheLevel()
    {
        Profile p = Menu();
        p.LevelHistory.AddRange(new[] { Entry(1, 3), Entry(1, 2), Entry(2, 1, 0.5f) });
        // Two wins on level 1 count once, and 0.5 meets the threshold, so the count is 2 and level
        // 2 is beaten.
        Assert.Equal(2, p.GetHistory_DistinctLevelsCompleted(0.5f));
        Assert.True(p.GetHistory_IsLevelBeated(2, ScriptableObject.CreateInstance<GameBehaviour>()));
    }

    [Fact]
    public void AModifiedProfileKeepsAllItsState()
    {
        Profile p = Menu();
        p.NoAds = true;
        p.RewardedSeen = 2;
        p.Easy = true;
        p.NextGiftIndex = 3;
        p.CompleteTutorial("jump");
        // ModifyProfile stores a different instance that carries every field, including the stored
        // consent answer.
        GameFlow.i.ModifyProfile(p);
        Profile copy = GameFlow.i.Profile;
        Assert.NotSame(p, copy);
        Assert.Equal(GDPRAnswerEnum.Accepted, copy.GDPRAnswer);
        Assert.True(copy.NoAds && copy.Easy && copy.IsTutorialCompleted("jump"));
        Assert.Equal(2, copy.RewardedSeen);
        Assert.Equal(3, copy.NextGiftIndex);
    }

    [Fact]
    public void ShareRewardsOnceAndSessionsAddTheirCoinsAndPower()
    {
        Profile p = Menu();
        int money = p.Currency.ContainsKey("Money") ? p.Currency["Money"] : 0;
        p.Shared();
        p.Shared();
        Assert.Equal(money + 100, p.Currency["Money"]); // Scenes gives "FBShare" 100 coins
        Assert.True(p.FirstTimeShare);

        // Two sessions add 7 + 3 coins and 2 + 1 power, and CoinsText shows the new total.
        p.MergeSessionResults(new LevelSession(false) { CoinsGained = 7, PowerGained = 2 }, null);
        p.MergeSessionResults(new LevelSession(false) { CoinsGained = 3, PowerGained = 1 }, null);
        Assert.Equal(money + 110, p.Currency["Money"]);
        Assert.Equal(3, p.Currency["Power"]);
        Assert.Equal((money + 110).ToString(), Find("CoinsText").GetComponent<UnityEngine.UI.Text>().text);

        // CompleteTutorial returns true only the first time, and the tutorial is stored once.
        Assert.True(p.CompleteTutorial("jump"));
        Assert.False(p.CompleteTutorial("jump"));
        Assert.Single(p.TutorialsCompleted);
        Assert.True(p.IsTutorialCompleted("jump"));
    }

    [Fact]
    public void PopUpNamesStayUniqueAndVolumesAreClamped()
    {
        var s = ScriptableObject.CreateInstance<PopUpSettings>();
        s.Presets.Add(new PopUpPreset { Alias = "Win" });
        s.Presets.Add(new PopUpPreset { Alias = "Lose" });
        s.Prefabs.Add(new PopUpPrefab { Alias = "Win" });
        s.Prefabs.Add(new PopUpPrefab { Alias = "Lose" });
        // Index 0 keeps "Win", while index 1, which clashes with it, gets "Win1". Prefabs follow
        // the same rule.
        Assert.Equal("Win", s.CheckPresetName(0, "Win"));
        Assert.Equal("Win1", s.CheckPresetName(1, "Win"));
        Assert.Equal("Win", s.CheckPrefabName(0, "Win"));
        Assert.Equal("Win1", s.CheckPrefabName(1, "Win"));

        // Both volume properties clamp to the range 0 to 1. The constructor clamps too, taking the
        // sound volume before the music volume.
        var c = new PlayerConfig { MasterSoundVolume = 1.5f, MasterMusicVolume = -1 };
        Assert.Equal(1f, c.MasterSoundVolume);
        Assert.Equal(0f, c.MasterMusicVolume);
        c = new PlayerConfig(SystemLanguage.Spanish, -1, 1.5f);
        Assert.Equal(0f, c.MasterSoundVolume);
        Assert.Equal(1f, c.MasterMusicVolume);
    }
}
