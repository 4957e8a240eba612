using System;

/// <summary>
/// A pop-up preset of PopUpSettings: the text shown under its alias.
/// </summary>
[Serializable]
public class PopUpPreset
{
    public string Alias;
    public bool _IsDefault;
    public string Text;
}
