using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Dictionary that Unity can serialize: the entries are written as two lists, keys and values,
/// kept in step with the dictionary before saving and after loading.
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue> : ISerializationCallbackReceiver
{
    protected Dictionary<TKey, TValue> _dict;

    [SerializeField]
    List<TKey> keys = new List<TKey>();
    [SerializeField]
    List<TValue> values = new List<TValue>();

    public SerializableDictionary()
    {
        _dict = new Dictionary<TKey, TValue>();
    }

    public int Count
    {
        get { return _dict.Count; }
    }

    public Dictionary<TKey, TValue>.KeyCollection Keys
    {
        get { return _dict.Keys; }
    }

    public TValue this[TKey key]
    {
        get { return _dict[key]; }
        set { _dict[key] = value; }
    }

    public bool ContainsKey(TKey key)
    {
        return _dict.ContainsKey(key);
    }

    public void OnBeforeSerialize()
    {
        keys.Clear();
        values.Clear();
        foreach (KeyValuePair<TKey, TValue> pair in _dict)
        {
            keys.Add(pair.Key);
            values.Add(pair.Value);
        }
    }

    public void OnAfterDeserialize()
    {
        _dict = new Dictionary<TKey, TValue>();
        for (int i = 0; i < keys.Count && i < values.Count; i++)
        {
            _dict[keys[i]] = values[i];
        }
    }
}
