/*
 * String-to-int currency table. The copy constructor adds each key and value of the original to a
 * newly created dictionary, so later changes to either table leave the other unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class SerializedCurrencyDictionary : SerializableDictionary<string, int> {

    
    public SerializedCurrencyDictionary()
    {
        _dict = new Dictionary<string, int>();
    }
    
    public SerializedCurrencyDictionary(SerializedCurrencyDictionary original)
    {
        _dict = new Dictionary<string, int>();
        for (int i = 0; i < original.Count ; i++)
        {
            string k = original.Keys.ToArray()[i];
            int value = original[k];
            _dict.Add(k,value);
        }
    }
   
}
