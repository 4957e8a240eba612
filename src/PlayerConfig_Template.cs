/*
 * Player settings holding the chosen language and the master sound and music volumes; volumes are
 * clamped to the range 0 to 1 whenever they are set.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayerConfig_Template  {

    [SerializeField]
    public SystemLanguage ChosenLanguage;

    [SerializeField]
    float _masterSoundVolume;


    [SerializeField]
    float _masterMusicVolume;

    public PlayerConfig_Template()
    {

        // Defaults are English with both volumes at full, 1.
        ChosenLanguage = SystemLanguage.English;
        this._masterMusicVolume = 1f;
        this._masterSoundVolume = 1f;
    }
    public PlayerConfig_Template(SystemLanguage chosenLanguage, float masterSoundVolume, float masterMusicVolume)
    {
        this.ChosenLanguage = chosenLanguage;
        // Assigned through the properties so the values are clamped: 1.5 becomes 1 and -0.2
        // becomes 0. The copy constructor goes through this same path.
        this.MasterSoundVolume = masterSoundVolume;
        this.MasterMusicVolume = masterMusicVolume;
    }
    public PlayerConfig_Template(PlayerConfig_Template pst) : this(pst.ChosenLanguage, pst.MasterSoundVolume, pst.MasterMusicVolume)
    {
    }

    #region setter/getter
    public float MasterSoundVolume
    {
        get
        {
            return this._masterSoundVolume;
        }

        set
        {
            this._masterSoundVolume = Mathf.Clamp01(value);
        }
    }

    public float MasterMusicVolume
    {
        get
        {
            return this._masterMusicVolume;
        }

        set
        {
            this._masterMusicVolume = Mathf.Clamp01(value);
        }
    }

    #endregion
}
