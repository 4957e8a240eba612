/*
 * Checks the first run. The consent pop-up waits on the splash until answered, and a MyLevel
 * stored before the profile existed is reset to 0. After Restart, the stored answer and a level
 * raised with the debug button are kept, and consent is not asked again.
 */
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void ConsentIsAskedOnceAndTheAnswerKeptWithTheStoredLevel()
    {
        PlayerPrefs.SetInt("MyLevel", 3); // left from an earlier install: a new profile starts at level 0
        EngineHost.Boot();
        EngineHost.Run(5);
        Assert.Equal("Splash", ActiveScene);
        Assert.True(Find("PopUp").activeSelf);

        Find("PopUp").GetComponent<PopUp>().Accept();
        Assert.True(RunUntil(() => ActiveScene == "Menu", 5));
        Assert.Equal(0, PlayerPrefs.GetInt("MyLevel"));
        Find("DebugLevel").GetComponent<debugLevel>().LevelUp();
        EngineHost.Quit();

        Restart();
        BootToMenu();
        // Log spans both runs, so a single show means the restarted boot did not ask.
        Assert.Single(Log.FindAll(l => l == "PopUp: Mostrando GDPR"));
        Assert.Equal(GDPRAnswerEnum.Accepted, GameFlow.i.Profile.GDPRAnswer);
        Assert.Equal(1, PlayerPrefs.GetInt("MyLevel"));
    }
}
