using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Menu scene controller: tells GameFlow the menu is loaded and shows the new-profile and session
/// results panels.
/// </summary>
public class MenuController_Template : MonoBehaviour
{
    public static MenuController_Template i;

    [SerializeField]
    GameObject NewProfilePanel;
    [SerializeField]
    GameObject ResultsPanel;
    [SerializeField]
    Text CoinsGainedText;

    void Awake()
    {
        // One per menu scene: each load's controller takes over.
        i = this;
    }

    void Start()
    {
        GameFlow.i.MenuLoaded();
    }

    public void ShowNewProfile(Profile profile)
    {
        Trace.Log("MENU: Nuevo perfil");
        if (NewProfilePanel != null)
            NewProfilePanel.SetActive(true);
    }

    public void ShowSessionResultsUI(LevelSession session, Profile profile)
    {
        Trace.Log("MENU: Resultados de sesión, monedas: " + session.CoinsGained);
        if (ResultsPanel != null)
            ResultsPanel.SetActive(true);
        if (CoinsGainedText != null)
            CoinsGainedText.text = session.CoinsGained.ToString();
    }
}
