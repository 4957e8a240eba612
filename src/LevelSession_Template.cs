/*
 * Holds the state of one level play session in a serializable form that subclasses extend and save
 * under SessionFile.dat. The four counters (coins, power, level and tile) sit behind properties
 * that raise an event only when the value really changes. Start and finish times live in
 * NonSerialized DateTime fields; OnBeforeSerialize copies them into long fields and
 * OnAfterDeserialize restores them. StartSession stamps the start time, loads the level
 * parameters, sets level and tile through their properties, and only then tells GameFlow_Template
 * that a session began. PlayerWon compares the subclass's score against the global won threshold.
 */
using UnityEngine;
using System;

[System.Serializable]
public abstract class LevelSession_Template : Data<LevelSession> {


    [SerializeField]
    public bool NewSession;
    [SerializeField]
    public bool RatePopUpOnThisLevel;
    [SerializeField]
    public bool FinishedSession;

    [SerializeField]
    LevelParameters _Parameters;

    [NonSerialized]
    public DateTime LevelStarted;
    [NonSerialized]
    public DateTime LevelFinished;

    [SerializeField]
    public bool LastLevelOnTile;

    [SerializeField]
    int _coinsGained;
    [SerializeField]
    int _powerGained;
    [SerializeField]
    int _level;
    [SerializeField]
    int _tile;

    /// <summary>
    /// Binary forms of LevelStarted and LevelFinished from DateTime.ToBinary, which also keeps the
    /// DateTimeKind. They are hidden in the Inspector because they are only a storage format.
    /// </summary>
    [SerializeField, HideInInspector]
    long _sessionStarted_binary;
    [SerializeField, HideInInspector]
    long _sessionFinished_binary;

    public override string SAVE_FILE
    {
        get { return "SessionFile.dat"; }
    }

    public LevelParameters Parameters
    {
        get
        {
            return _Parameters;
        }
    }

    /// <summary>
    /// Recomputed by the subclass on every read; nothing is cached here.
    /// </summary>
    public float Beated
    {
        get { return ResolveBeated(); }
    }

    protected abstract float ResolveBeated();

    #region Event/Delegates Logic

    public int CoinsGained
    {
        get
        {
            return _coinsGained;
        }
        set
        {
            // Equal values return early, so OnCoinsGainedChanged fires once per real change and
            // receives the new value. The same guard is used by PowerGained, Level and Tile.
            if (value == _coinsGained)
            {
                return;
            }
            _coinsGained = value;
            if (OnCoinsGainedChanged != null)
            {
                OnCoinsGainedChanged(value);
            }
        }
    }
    public event IntChangedEventHandler OnCoinsGainedChanged;

    public int PowerGained
    {
        get
        {
            return _powerGained;
        }
        set
        {
            if (value == _powerGained)
            {
                return;
            }
            _powerGained = value;
            if (OnPowerGainedChanged != null)
            {
                OnPowerGainedChanged(value);
            }
        }
    }
    public event IntChangedEventHandler OnPowerGainedChanged;



    public int Level
    {
        get
        {
            return _level;
        }
        set
        {
            if (value == _level)
            {
                return;
            }
            _level = value;
            if (OnLevelChanged != null)
            {
                OnLevelChanged(value);
            }
        }
    }
    public event IntChangedEventHandler OnLevelChanged;

    public int Tile
    {
        get
        {
            return _tile;
        }
        set
        {
            if (value == _tile)
            {
                return;
            }
            _tile = value;
            if (OnTileChanged != null)
            {
                OnTileChanged(value);
            }
        }
    }
    public event IntChangedEventHandler OnTileChanged;

    #endregion Event/Delegates Logic

    /// <summary>
    /// Must run before the object is written, or the saved longs still hold the times from the
    /// previous call or their default of zero.
    /// </summary>
    public virtual void OnBeforeSerialize()
    {
        _sessionStarted_binary = LevelStarted.ToBinary();
        _sessionFinished_binary = LevelFinished.ToBinary();
    }
    /// <summary>
    /// Rebuilds both DateTimes with their original kind. A long that was never set gives
    /// DateTime.FromBinary(0), which is DateTime.MinValue.
    /// </summary>
    public virtual void OnAfterDeserialize()
    {
        LevelStarted = DateTime.FromBinary(_sessionStarted_binary);
        LevelFinished = DateTime.FromBinary(_sessionFinished_binary);
    }

    public virtual void SetParameters(LevelParameters parameters)
    {
        // Stores a new LevelParameters built from the argument, not the caller's instance itself.
        _Parameters = new LevelParameters(parameters);
    }
    public virtual void SetParameters(int level_id)
    {
        // Replaces the parameters with whatever DBReader returns for that ID.
        _Parameters = DBReader.GetLevelParameters(level_id);
    }


    //constructores
    public LevelSession_Template(bool saveable) : base(saveable)
    {
        // Blank session: zero counters, empty parameters, marked new and unfinished, with both
        // times set to now.
        _coinsGained = 0;
        _powerGained = 0;
        _Parameters = new LevelParameters();
        NewSession = true;
        FinishedSession = false;
        LevelStarted = System.DateTime.Now;
        LevelFinished = System.DateTime.Now;
        _level = 0;
        _tile = 0;
        this.LastLevelOnTile = false;
    }
    public LevelSession_Template(bool saveable, bool newSession, bool finishedSession, int level_id, int level, int tile,int coinsGained = 0, int powerGained = 0) : base(saveable)
    {
        // Parameters come from the database by ID instead of from a passed object; LevelStarted
        // and LevelFinished both start at the current time.
        _Parameters = DBReader.GetLevelParameters(level_id);
        _coinsGained = coinsGained;
        _powerGained = powerGained;
        _level = level;
        _tile = tile;
        NewSession = newSession;
        FinishedSession = finishedSession;
        LevelStarted = System.DateTime.Now;
        LevelFinished = System.DateTime.Now;
        this.LastLevelOnTile = false;
    }
    public LevelSession_Template(bool saveable, bool newSession, bool finishedSession, LevelParameters parameters, int level, int tile, int coinsGained = 0, int powerGained = 0) : base(saveable)
    {
        _Parameters = new LevelParameters(parameters);
        _coinsGained = coinsGained; _powerGained = powerGained;
        _level = level; _tile = tile;
        NewSession = newSession;
        FinishedSession = finishedSession;
        LevelStarted = System.DateTime.Now;
        LevelFinished = System.DateTime.Now;
        this.LastLevelOnTile = false;
    }
    public LevelSession_Template(bool saveable, bool newSession, bool finishedSession, LevelParameters parameters, System.DateTime startTime, int level, int tile, int coinsGained = 0, int powerGained = 0) : base(saveable)
    {
        _Parameters = new LevelParameters(parameters);
        _coinsGained = coinsGained; _powerGained = powerGained;
        _level = level;
        _tile = tile;
        NewSession = newSession;
        FinishedSession = finishedSession;
        // Only this constructor and the next one take a start time; LevelFinished is still set to
        // now.
        LevelStarted = startTime;
        LevelFinished = System.DateTime.Now;
        this.LastLevelOnTile = false;
    }
    public LevelSession_Template(bool saveable, bool newSession, bool finishedSession, int level_id, System.DateTime startTime, int level, int tile, int coinsGained = 0, int powerGained = 0) : base(saveable)
    {
        _Parameters = DBReader.GetLevelParameters(level_id);
        _coinsGained = coinsGained; _powerGained = powerGained;
        _level = level;
        _tile = tile;
        NewSession = newSession;
        FinishedSession = finishedSession;
        LevelStarted = startTime;
        LevelFinished = System.DateTime.Now;
        this.LastLevelOnTile = false;
    }
    public LevelSession_Template(bool saveable, int level_id) : base(saveable)
    {
        _Parameters = DBReader.GetLevelParameters(level_id);
        _coinsGained = 0;
        _powerGained = 0;
        _level = 0;
        _tile = 0;
        NewSession = true;
        FinishedSession = false;
        LevelStarted = System.DateTime.Now;
        LevelFinished = System.DateTime.Now;
        this.LastLevelOnTile = false;
    }

    //Usado para guardado
    public LevelSession_Template(LevelSession_Template lst) : base(lst)
    {        
        // Reads through the public properties and also carries RatePopUpOnThisLevel, which every
        // other constructor leaves at false. Parameters go through the LevelParameters copy
        // constructor.
        _Parameters = new LevelParameters(lst.Parameters);
        NewSession = lst.NewSession;
        FinishedSession = lst.FinishedSession;
        _coinsGained = lst.CoinsGained;
        _powerGained = lst.PowerGained;
        LevelStarted = lst.LevelStarted;
        LevelFinished = lst.LevelFinished;
        _level = lst.Level;
        _tile = lst.Tile;
        RatePopUpOnThisLevel = lst.RatePopUpOnThisLevel;
        this.LastLevelOnTile = lst.LastLevelOnTile;

    }

    #region Metodos para mutar la data

    public virtual void StartSession(int level_id, int level = 0, int tile = 0, bool lastLevel = false)
    {
        Trace.Log("GF: StartSession! LastLevel==" + lastLevel);
        LevelStarted = System.DateTime.Now;
        NewSession = false;
        // Level ID 0 asks for a random level. Random.Range with int bounds excludes the upper
        // bound, hence the +1: with GetMaxLevel() = 20 the pick is any of 1 to 20.
        int level_idToLoad = level_id;
        if (level_id == 0)
        {
            level_idToLoad = UnityEngine.Random.Range(1, DBReader_Template.GetMaxLevel() + 1);
        }
        SetParameters(level_idToLoad);
        // After the random level's data is loaded, the ID is set back to 0, so the session's
        // parameters report 0 while holding that level's content.
        if (level_id == 0)
        {
            Parameters.ID = 0;
        }
        // Set through the properties so OnLevelChanged and OnTileChanged fire, but only when the
        // values differ from the current ones. This runs before FireOnStartSession, so its
        // listeners already see the new level and tile.
        Level = level;
        Tile = tile;

        this.LastLevelOnTile = lastLevel;
        FireOnStartSession();
    }
    public virtual void StartSession(LevelParameters parameters, int level = 0, int tile = 0, bool lastLevel = false)
    {
        Trace.Log("GF: StartSession! LastLevel==" + lastLevel);

        LevelStarted = System.DateTime.Now;
        NewSession = false;
        SetParameters(parameters);
        Level = level;
        Tile = tile;
        this.LastLevelOnTile = lastLevel;
        FireOnStartSession();
    }


    /// <summary>
    /// Does nothing when GameFlow_Template.i is null, so a session can start without a game flow
    /// instance.
    /// </summary>
    void FireOnStartSession()
    {
        if (GameFlow_Template.i != null)
        {
            GameFlow_Template.i.FireOnStartSession();
        }
    }

    /// <summary>
    /// The comparison is inclusive: with a threshold of 0.5, a Beated of exactly 0.5 counts as a
    /// win. Unlike FireOnStartSession, this does not check GameFlow_Template.i for null.
    /// </summary>
    public virtual bool PlayerWon()
    {
        return (ResolveBeated() >= GameFlow_Template.i.GB_LevelWonThreshold);
    }

    #endregion


        

}
