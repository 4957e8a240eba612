using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void ConsentIsAskedOnceAndTheAnswerKept()
    {
        EngineHost.Boot();
        EngineHost.Run(5);
        Assert.Equal("Splash", ActiveScene);
        Assert.True(Find("PopUp").activeSelf);

        Find("PopUp").GetComponent<PopUp>().Accept();
        Assert.True(RunUntil(() => ActiveScene == "Menu", 5));
        EngineHost.Quit();

        Restart();
        BootToMenu();
        Assert.Single(Log.FindAll(l => l == "PopUp: Mostrando GDPR"));
        Assert.Equal(GDPRAnswerEnum.Accepted, GameFlow.i.Profile.GDPRAnswer);
    }
}
