using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The game's languages: read from the header of the localization CSVs (the first column is the
/// key, each other column a language) and the language currently chosen.
/// </summary>
public static class Localization
{
    public static bool Initilized;
    static LocalizationPrefs prefs;
    static List<SystemLanguage> languages = new List<SystemLanguage>();
    static SystemLanguage currentLanguage = SystemLanguage.English;

    public static SystemLanguage CurrentLanguage
    {
        get { return currentLanguage; }
    }

    /// <summary>
    /// A null TextAsset adds no language.
    /// </summary>
    public static void Initialize(LocalizationPrefs localizationPrefs, TextAsset csv, TextAsset childCsv)
    {
        prefs = localizationPrefs;
        languages.Clear();
        ReadLanguages(csv);
        ReadLanguages(childCsv);
        Initilized = true;
        Trace.Log("Localization: Idiomas: " + string.Join(", ", languages));
    }

    static void ReadLanguages(TextAsset csv)
    {
        if (csv == null)
            return;
        string header = csv.text.Split('\n')[0];
        string[] columns = header.Split(',');
        for (int i = 1; i < columns.Length; i++)
        {
            SystemLanguage language;
            if (Enum.TryParse(columns[i].Trim(), out language) && !languages.Contains(language))
                languages.Add(language);
        }
    }

    public static bool IsLanguagePresent(SystemLanguage language)
    {
        return languages.Contains(language);
    }

    public static void ChangeLanguage(SystemLanguage language)
    {
        currentLanguage = language;
        Trace.Log("Localization: Idioma cambiado a " + language);
    }
}
