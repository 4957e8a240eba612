using UnityEngine;

/// <summary>
/// Asset configuring the toasts.
/// </summary>
public class ToastSettings : ScriptableObject
{
}
