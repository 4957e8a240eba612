using UnityEngine;
using System;

/// <summary>
/// A point in time that Unity can serialize: kept as DateTime.ToBinary.
/// </summary>
[Serializable]
public class TimeState
{
    [SerializeField]
    long _binaryTime;

    public TimeState(DateTime time)
    {
        _binaryTime = time.ToBinary();
    }
}
