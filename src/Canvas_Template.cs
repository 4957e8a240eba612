using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Splash canvas: plays the splash animation and tells GameFlow when to leave for the menu.
/// </summary>
public class Canvas_Template : MonoBehaviour
{
    public static Canvas_Template i;

    [SerializeField]
    Animator SplashAnimator;
    [SerializeField]
    float SplashDuration = 2f;

    bool animationFinished;

    public event GenericHandler ChangeToMenu;

    void Awake()
    {
        if (i == null)
            i = this;
    }

    public void StartSplashAnimation(Action onFinished)
    {
        animationFinished = false;
        if (SplashAnimator != null)
            SplashAnimator.Play("Splash");
        StartCoroutine(_waitAnimation(onFinished));
    }

    IEnumerator _waitAnimation(Action onFinished)
    {
        yield return new WaitForSeconds(SplashDuration);
        animationFinished = true;
        if (onFinished != null)
            onFinished();
    }

    /// <summary>
    /// After the animation, the first frame with a listener raises ChangeToMenu once and clears it.
    /// </summary>
    void Update()
    {
        if (animationFinished && ChangeToMenu != null)
        {
            GenericHandler handler = ChangeToMenu;
            ChangeToMenu = null;
            animationFinished = false;
            handler();
        }
    }
}
