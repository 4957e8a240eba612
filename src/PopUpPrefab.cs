using System;

/// <summary>
/// A pop-up prefab entry of PopUpSettings, addressed by its alias.
/// </summary>
[Serializable]
public class PopUpPrefab
{
    public string Alias;
    public bool IsDefault;
}
