using UnityEngine;

/// <summary>
/// Coins granted per purchase or reward alias. No store is contacted.
/// </summary>
public class IAPManager_Template : MonoBehaviour
{
    public static IAPManager_Template i;

    [SerializeField]
    SerializedCurrencyDictionary CoinsPerAlias = new SerializedCurrencyDictionary();

    void Awake()
    {
        if (i == null)
            i = this;
    }

    /// <summary>
    /// 0 when the alias is unknown.
    /// </summary>
    public int AmountOfCoinsGained(string alias)
    {
        if (!CoinsPerAlias.ContainsKey(alias))
            return 0;
        return CoinsPerAlias[alias];
    }
}
