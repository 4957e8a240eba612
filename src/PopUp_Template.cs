using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// The scene's question pop-up. Show fills its text from a PopUpSettings preset and activates it;
/// its Accept and Decline buttons hide it and pass the answer on.
/// </summary>
public class PopUp_Template : MonoBehaviour
{
    public static bool initializated;
    static PopUpSettings settings;
    static PopUp_Template popUp;

    [SerializeField]
    Text PopUpText;

    Action<bool> onAnswer;

    public static void Initialize(PopUpSettings popUpSettings, PopUp scenePopUp)
    {
        settings = popUpSettings;
        popUp = scenePopUp;
        initializated = true;
    }

    public static bool IsAnyPopUpActive()
    {
        return popUp != null && popUp.gameObject.activeSelf;
    }

    public static void Show(string alias, Action<bool> onAnswer)
    {
        Trace.Log("PopUp: Mostrando " + alias);
        popUp.onAnswer = onAnswer;
        popUp.PopUpText.text = settings.GetPreset(alias).Text;
        popUp.gameObject.SetActive(true);
    }

    public void Accept()
    {
        Answer(true);
    }

    public void Decline()
    {
        Answer(false);
    }

    void Answer(bool answer)
    {
        gameObject.SetActive(false);
        Action<bool> callback = onAnswer;
        onAnswer = null;
        if (callback != null)
            callback(answer);
    }
}
