using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Adds currency to the profile and shows the total of one currency in the UI.
/// </summary>
public class CurrencyManager_Template : MonoBehaviour
{
    public static CurrencyManager_Template i;

    [SerializeField]
    Text CurrencyText;
    [SerializeField]
    string ShownCurrency = "Money";

    void Awake()
    {
        if (i == null)
            i = this;
    }

    /// <summary>
    /// The sound plays only when animating from a position. onFinished is called once the amount
    /// is added and shown.
    /// </summary>
    public void AddCurrency_UpdateUIAnimate(string currency, int amount, bool animate, Vector3? from = null, Action onFinished = null, string soundAlias = null)
    {
        SerializedCurrencyDictionary wallet = GameFlow_Template.i.Profile.Currency;
        int total = amount;
        if (wallet.ContainsKey(currency))
            total += wallet[currency];
        wallet[currency] = total;
        Trace.Log("CURRENCY: " + currency + " +" + amount + " = " + total);

        if (CurrencyText != null && currency == ShownCurrency)
            CurrencyText.text = total.ToString();

        if (animate && from.HasValue && !string.IsNullOrEmpty(soundAlias) && SoundSystem.i != null)
            SoundSystem.i.PlayClipAlias(soundAlias, false, 0, 0, null);

        if (onFinished != null)
            onFinished();
    }
}
