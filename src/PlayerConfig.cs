/*
 * Concrete player settings type whose constructors pass their arguments straight to
 * PlayerConfig_Template and add no state of their own.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayerConfig : PlayerConfig_Template
{


    public PlayerConfig() : base()
    {
    }
    public PlayerConfig(SystemLanguage lenguage, float masterSoundVolume, float masterMusicVolume) : base(lenguage, masterSoundVolume, masterMusicVolume)
    {
    }
    public PlayerConfig(PlayerConfig settings) : base(settings)
    {
    }
}
