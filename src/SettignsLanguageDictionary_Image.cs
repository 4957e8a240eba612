/*
 * Serializable dictionary that maps each SystemLanguage to a CanvasGroup.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SettignsLanguageDictionary_Image : SerializableDictionary<SystemLanguage, CanvasGroup> {
    public SettignsLanguageDictionary_Image() : base()
    {
    }	
}
