/*
 * ScriptableObject holding two alias-keyed lists, popup prefabs and presets, with helpers that
 * keep aliases unique and find entries by alias. The CheckDoubleNames methods rewrite aliases in
 * place, and CheckPrefabName and CheckPresetName return a suggested name for an edit. GetPreset
 * and GetPrefab search by exact alias. The alias "Default" is reserved: only entries flagged as
 * default may keep it, and GetPreset falls back to it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class PopUpSettings : ScriptableObject
{
    [SerializeField, HideInInspector]
    public List<PopUpPrefab> Prefabs;

    [SerializeField, HideInInspector]
    public List<PopUpPreset> Presets;

    /// <summary>
    /// Both lists start empty here rather than null.
    /// </summary>
    public PopUpSettings()
    {
        Prefabs = new List<PopUpPrefab>();
        Presets = new List<PopUpPreset>();
    }

    /// <summary>
    /// Assigns the other object's list references rather than copying them, so changes to the lists
    /// through either object show in both.
    /// </summary>
    public PopUpSettings(PopUpSettings ps)
    {
        Prefabs = ps.Prefabs;
        Presets = ps.Presets;
    }

    public string[] GetAllPrefabAlias()
    {
        string[] r = new string[Prefabs.Count];
        for (int i = 0; i < Prefabs.Count; i++)
        {
            r[i] = Prefabs[i].Alias;
        }
        return r;
    }

    public string[] GetAllPresetsAlias()
    {
        string[] r = new string[Presets.Count];
        for (int i = 0; i < Presets.Count; i++)
        {
            r[i] = Presets[i].Alias;
        }
        return r;
    }

    public void CheckDoubleNames_Prefabs()
    {
        for (int i = 0; i < Prefabs.Count; i++)
        {
            // A non-default entry may not keep the reserved alias; it is renamed before duplicates
            // are counted.
            if (!Prefabs[i].IsDefault && Prefabs[i].Alias == "Default")
            {
                Prefabs[i].Alias = "CannotBeDefault";
            }
        }

        // Each later duplicate of entry i gets a counter appended: A, A, A becomes A, A1, A2. A
        // renamed alias can match a later one: A, A, A1 becomes A, A1, A1 after i=0, then A, A1,
        // A11 after i=1.
        for (int i = 0; i < Prefabs.Count; i++)
        {
            string alias = Prefabs[i].Alias;
            if (i < Prefabs.Count - 1)
            {
                int aliasCounter = 1;
                for (int j = i + 1; j < Prefabs.Count; j++)
                {
                    if (alias == Prefabs[j].Alias)
                    {
                        Prefabs[j].Alias = Prefabs[j].Alias + aliasCounter;
                        aliasCounter++;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Same two passes as CheckDoubleNames_Prefabs, using each preset's _IsDefault flag.
    /// </summary>
    public void CheckDoubleNames_Presets()
    {
        for (int i = 0; i < Presets.Count; i++)
        {
            if (!Presets[i]._IsDefault && Presets[i].Alias == "Default")
            {
                Presets[i].Alias = "CannotBeDefault";
            }
        }

        for (int i = 0; i < Presets.Count; i++)
        {
            string alias = Presets[i].Alias;
            if (i < Presets.Count - 1)
            {
                int aliasCounter = 1;
                for (int j = i + 1; j < Presets.Count; j++)
                {
                    if (alias == Presets[j].Alias)
                    {
                        Presets[j].Alias = Presets[j].Alias + aliasCounter;
                        aliasCounter++;
                    }
                }
            }
        }
    }

    // returns the new non-repeated name for the preset. index is the index (of both this item and the preset visible container)
    public string CheckPresetName(int index, string newName)
    {
        // Counts the other presets whose alias equals newName once trailing digits are stripped
        // from both, then appends that count. Example: with presets Menu and Menu1, newName Menu
        // and index -1 gives Menu2; with index 1 only Menu matches, giving Menu1.
        int aliasCounter = 0;
        for (int j = 0; j < Presets.Count; j++)
        {
            // A negative index means the name is for no existing entry; otherwise the entry at
            // index is excluded from the count.
            if (index >= 0)
                if (Presets[index]==Presets[j])
                {
                    continue;
                }

            string testString = RemoveNumbers(newName);
            string presetString = RemoveNumbers(Presets[j].Alias);
            if (testString == presetString)
            {
                aliasCounter++;
            }
        }

        if (aliasCounter > 0)
        {
            newName += aliasCounter.ToString();
        }
        return newName; // the final name
    }

    string RemoveNumbers(string s)
    {
        // Strips only a run of digits at the end: Pop12 becomes Pop, while 1Pop stays unchanged.
        string pattern = @"\d+$";
        System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex(pattern);
        return rgx.Replace(s, string.Empty);
    }

    /// <summary>
    /// Same counting as CheckPresetName, over the prefab list.
    /// </summary>
    public string CheckPrefabName(int index, string newName)
    {
        int aliasCounter = 0;
        for (int j = 0; j < Prefabs.Count; j++)
        {
            if (index >= 0)
                if (Prefabs[index] == Prefabs[j])
                {
                    continue;
                }

            string testString = RemoveNumbers(newName);
            string prefabString = RemoveNumbers(Prefabs[j].Alias);
            if (testString == prefabString)
            {
                aliasCounter++;
            }
        }

        if (aliasCounter > 0)
        {
            newName += aliasCounter.ToString();
        }
        return newName; // the final name
    }
    
    public PopUpPreset GetPreset(string alias)
    {
        if (Presets == null)
        {
            return null;
        }

        PopUpPreset ps = null;
        for (int i = 0; i < Presets.Count; i++)
        {
            if (Presets[i].Alias == alias)
            {
                ps = Presets[i];
                break;
            }
        }

        // An unknown alias falls back to the "Default" preset, and if that is also missing a new
        // PopUpPreset is returned, so only a null list gives null.
        if (ps == null)
        {
            if (alias != "Default")
            {
                ps = GetPreset("Default");
            }
            else
            {
                ps = new PopUpPreset();
            }
        }

        return ps;
    }

    public PopUpPrefab GetPrefab(string alias)
    {
        if (Prefabs == null)
        {
            return null;
        }

        PopUpPrefab ps = null;
        for (int i = 0; i < Prefabs.Count; i++)
        {
            if (Prefabs[i].Alias == alias)
            {
                ps = Prefabs[i];
                break;
            }
        }

        // Unlike GetPreset there is no fallback: an unknown alias returns null.
        return ps;
    }

    public bool IsDefaultInPresets()
    {
        for (int i = 0; i < Presets.Count; i++)
        {
            if (Presets[i].Alias == "Default")
            {
                return true;
            }
        }
        return false;
    }

    public bool IsDefaultInPrefabs()
    {
        for (int i = 0; i < Prefabs.Count; i++)
        {
            if (Prefabs[i].Alias == "Default")
            {
                return true;
            }
        }
        return false;
    }

}
