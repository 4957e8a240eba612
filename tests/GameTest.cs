using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine, an empty save folder and the start's build list, and acts
/// as a player would: taps, button clicks, waits.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "runner-tests", Guid.NewGuid().ToString("N"));
    protected readonly List<string> Log = new List<string>();

    protected GameTest() { Restart(); }

    /// <summary>A new engine on the same save folder, as when the app is started again.</summary>
    protected void Restart()
    {
        Directory.CreateDirectory(SaveFolder);
        EngineHost.Reset(SaveFolder);
        Application.logMessageReceived += (message, stack, type) => Log.Add(type == LogType.Log ? message : type + ": " + message);
        Scenes.Register();
    }

    /// <summary>No script may have thrown during the test.</summary>
    public void Dispose()
    {
        Directory.Delete(SaveFolder, true);
        Assert.DoesNotContain(Log, l => l.StartsWith("Exception: "));
    }

    protected static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }
    protected static GameObject Find(string name) { return EngineHost.Find(name); }
    protected static Vector3 BirdPosition { get { return Find("Bird").transform.position; } }

    protected static bool RunUntil(Func<bool> condition, float maxSeconds)
    {
        for (float t = 0; t < maxSeconds && !condition(); t += EngineHost.FrameTime) EngineHost.Step();
        return condition();
    }

    /// <summary>Boots on the splash, answers the consent pop-up if it is asked, and waits for the menu.</summary>
    protected void BootToMenu(bool accept = true)
    {
        EngineHost.Boot();
        EngineHost.Step();
        PopUp popUp = Find("PopUp").GetComponent<PopUp>();
        if (popUp.gameObject.activeSelf)
        {
            if (accept) popUp.Accept(); else popUp.Decline();
        }
        Assert.True(RunUntil(() => ActiveScene == "Menu", 10), "the menu was not reached");
    }

    /// <summary>From the menu, whose runner's finish loads the level after the stored MyLevel.</summary>
    protected void PlayLevel(int level)
    {
        BootToMenu();
        PlayerPrefs.SetInt("MyLevel", level - 1);
        Assert.True(RunUntil(() => ActiveScene == "Level" + level, 15), "Level" + level + " was not reached");
        EngineHost.Step();
    }

    /// <summary>Taps once the bird has run to x, to jump what lies ahead.</summary>
    protected static void TapAt(float x)
    {
        Assert.True(RunUntil(() => BirdPosition.x >= x, 20), "the bird did not reach x " + x);
        EngineHost.Tap();
    }
}
