using UnityEngine;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// Goes to a scene through the loading scene: remembers the target and the callback, loads the
/// loading scene, and later loads the target and calls the callback once it is active.
/// </summary>
public abstract class LoadingScreenManager_Template : MonoBehaviour
{
    static string targetSceneName;
    static int targetSceneIndex = -1;
    static Action targetLoadedCallback;

    public static void LoadScene(string loadingScene, string target, Action callback)
    {
        targetSceneName = target;
        targetSceneIndex = -1;
        targetLoadedCallback = callback;
        SceneManager.LoadScene(loadingScene);
    }

    public static void LoadScene(string loadingScene, int target, Action callback)
    {
        targetSceneName = null;
        targetSceneIndex = target;
        targetLoadedCallback = callback;
        SceneManager.LoadScene(loadingScene);
    }

    /// <summary>
    /// The loading scene's objects are gone when the target becomes active, so the callback is
    /// called from a static scene-change listener.
    /// </summary>
    protected static void LoadTarget()
    {
        Trace.Log("LOADING: Cargando " + (targetSceneName ?? targetSceneIndex.ToString()));
        SceneManager.activeSceneChanged += TargetActive;
        if (targetSceneName != null)
            SceneManager.LoadSceneAsync(targetSceneName);
        else
            SceneManager.LoadSceneAsync(targetSceneIndex);
    }

    static void TargetActive(Scene current, Scene next)
    {
        SceneManager.activeSceneChanged -= TargetActive;
        Action callback = targetLoadedCallback;
        targetLoadedCallback = null;
        if (callback != null)
            callback();
    }
}
