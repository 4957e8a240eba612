using UnityEngine;
using System;

/// <summary>
/// Settings panel logic: the language buttons.
/// </summary>
public class SettingsPanelController_Template : MonoBehaviour
{
    [SerializeField]
    protected SettignsLanguageDictionary_Image LanguageImages;

    /// <summary>
    /// UI button: languageName is a SystemLanguage name such as "Spanish". The chosen language's
    /// image is shown full, the others dimmed.
    /// </summary>
    public void ChangeLanguage(string languageName)
    {
        SystemLanguage lang = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), languageName);
        GameFlow_Template.i.Profile.Settings.ChosenLanguage = lang;
        GameFlow_Template.i.Profile.Save();
        Localization.ChangeLanguage(lang);
        Trace.Log("SETTINGS: Idioma cambiado a " + lang);

        if (LanguageImages == null)
            return;
        foreach (SystemLanguage key in LanguageImages.Keys)
        {
            LanguageImages[key].alpha = key == lang ? 1f : 0.4f;
        }
    }
}
