/*
 * Holds one level attempt for the profile's history. Around Unity serialization it converts its
 * two DateTime fields, which are marked NonSerialized, to and from binary longs. Each constructor
 * copies the LevelParameters into a new instance.
 */
using UnityEngine;
using System;

/// <summary>
/// One recorded attempt in the profile's level history. Times are stored as DateTime.ToBinary
/// longs, as LevelSession_Template does.
/// </summary>
[Serializable]
public class LevelProfile : ISerializationCallbackReceiver
{
    [SerializeField]
    public float Beated;
    [SerializeField]
    public bool LevelAborted;
    /// <summary>
    /// The serializer skips this field, so OnBeforeSerialize and OnAfterDeserialize carry it
    /// through _levelStarted_binary.
    /// </summary>
    [NonSerialized]
    public DateTime LevelStarted;
    [NonSerialized]
    public DateTime LevelFinished;
    [SerializeField]
    public LevelParameters Parameters;
    [SerializeField]
    public int Level;
    [SerializeField]
    public int Tile;

    /// <summary>
    /// These ToBinary values are the stored form of the two times and are rewritten on every
    /// serialization.
    /// </summary>
    [SerializeField, HideInInspector]
    long _levelStarted_binary;
    [SerializeField, HideInInspector]
    long _levelFinished_binary;

    public LevelProfile()
    {
        Parameters = new LevelParameters();
    }
    public LevelProfile(LevelProfile lp)
    {
        Beated = lp.Beated;
        LevelAborted = lp.LevelAborted;
        LevelStarted = lp.LevelStarted;
        LevelFinished = lp.LevelFinished;
        // A new LevelParameters, so later edits to the source's parameters leave this record
        // unchanged.
        Parameters = new LevelParameters(lp.Parameters);
        Level = lp.Level;
        Tile = lp.Tile;
    }
    /// <summary>
    /// Records a session: an unfinished one counts as aborted.
    /// </summary>
    public LevelProfile(LevelSession session)
    {
        Beated = session.Beated;
        LevelAborted = !session.FinishedSession;
        LevelStarted = session.LevelStarted;
        LevelFinished = session.LevelFinished;
        Parameters = new LevelParameters(session.Parameters);
        Level = session.Level;
        Tile = session.Tile;
    }
    public LevelProfile(float beated, LevelParameters parameters, int level, int tile)
    {
        Beated = beated;
        LevelAborted = false;
        // A record built directly starts and finishes at the same moment, so its duration is zero.
        LevelStarted = DateTime.Now;
        LevelFinished = DateTime.Now;
        Parameters = new LevelParameters(parameters);
        Level = level;
        Tile = tile;
    }

    public void OnBeforeSerialize()
    {
        _levelStarted_binary = LevelStarted.ToBinary();
        _levelFinished_binary = LevelFinished.ToBinary();
    }

    public void OnAfterDeserialize()
    {
        // FromBinary restores the DateTimeKind as well as the ticks.
        LevelStarted = DateTime.FromBinary(_levelStarted_binary);
        LevelFinished = DateTime.FromBinary(_levelFinished_binary);
    }
}
