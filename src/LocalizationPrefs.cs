using UnityEngine;

/// <summary>
/// Asset configuring the localization.
/// </summary>
public class LocalizationPrefs : ScriptableObject
{
}
