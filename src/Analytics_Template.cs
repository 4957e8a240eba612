using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Fabric.Answers.Internal;

/// <summary>
/// Sends the game's custom events to Answers through the Android bridge. Each event carries the
/// scene last set with SetScene.
/// </summary>
public class Analytics_Template : MonoBehaviour
{
    public static Analytics_Template i;

    AnswersSharedInstanceJavaObject answers;
    string currentScene;

    void Awake()
    {
        if (i == null)
            i = this;
        currentScene = SceneManager.GetActiveScene().name;
    }

    void LogCustom(string eventName, Dictionary<string, string> attributes)
    {
        // The shared Answers instance is made on the first event and reused.
        if (answers == null)
            answers = new AnswersSharedInstanceJavaObject();
        attributes["Scene"] = currentScene;
        answers.Log("logCustom", new AnswersEventInstanceJavaObject(eventName, attributes));
    }

    void LogCustom(string eventName)
    {
        LogCustom(eventName, new Dictionary<string, string>());
    }

    public void SetScene(string scene, string source)
    {
        currentScene = scene;
        LogCustom("SetScene", new Dictionary<string, string> { { "Source", source } });
    }

    public void RewardedShow()
    {
        LogCustom("RewardedShow");
    }

    public void RewardedReached()
    {
        LogCustom("RewardedReached");
    }

    public void RewardedLoaded()
    {
        LogCustom("RewardedLoaded");
    }

    public void RewardedLoaded2()
    {
        LogCustom("RewardedLoaded2");
    }

    public void Game()
    {
        LogCustom("Game");
    }

    public void LevelReached()
    {
        LogCustom("LevelReached");
    }
}
