/*
 * Stores the player's persistent profile as ProfileFile.dat: settings, level history, currencies,
 * quests, tutorials, gift timing, and consent and UI flags. Most queries filter LevelHistory by a
 * Beated threshold, and the list-based helpers also skip aborted entries. GetNextLevel_ID combines
 * those queries with the GameFlow_Template settings to pick the next level ID. When that choice
 * runs past NumberOfLevels, EndGame marks the profile beaten, may clear the history and calls the
 * abstract EndGameHappened hook, and then an endgame ID of 0, 1, -2 or -3 is returned. Tile unlock
 * checks compare the per-tile level lists from DBReader_Template with the history.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;




[System.Serializable]
public abstract class Profile_Template : Data<Profile>
{

    [SerializeField]
    public bool UpdateBD;

    [SerializeField]
    public int VersionCode;

    [SerializeField]
    public bool NewProfile;
    [SerializeField]
    public string ProfileName;
    [SerializeField]
    public int UnlockTileAnimation = -1;

    [SerializeField]
    public PlayerConfig Settings;
    [SerializeField]
    public List<LevelProfile> LevelHistory;

    [SerializeField]
    public QuestProfile Quests;

    [SerializeField]
    public bool CookiesSeen;


    [SerializeField]
    public string oldSSPath;

    [SerializeField]
    public string oldSSPath_def;

    #region Ad Removal Related
    [SerializeField]
    public bool NoAds;
    #endregion

    #region Fb Related
    [SerializeField]
    bool _firstTimeShare;
    #endregion

    [SerializeField]
    public bool QuestLightActive;


    #region Serializables variables

    [Header("Currencies")]
    [SerializeField]
    public SerializedCurrencyDictionary Currency;

    [SerializeField]
    public GDPRAnswerEnum GDPRAnswer;

    [SerializeField]
    public bool RatePopUpSeen;

    [SerializeField]
    public bool GameBeated;

    [SerializeField]
    List<string> _TutorialsCompleted;

    /// <summary>
    /// Stays null until its first read through LastGivenGiftTime, which then creates it.
    /// </summary>
    [SerializeField]
    TimeState _LastGivenGiftTime;

    [SerializeField]
    int _NextGiftIndex;

    #endregion Serializables variables

    public Profile_Template(int version)
    {
        this.ProfileName = "DefualtProfile";
        this.QuestLightActive = false;
        // A fresh profile has new settings, an empty history and currency table, gift index 0 and
        // no GDPR answer yet.
        this.NewProfile = true;
        Settings = new PlayerConfig();
        LevelHistory = new List<LevelProfile>();
        this.VersionCode = version;
        Currency = new SerializedCurrencyDictionary();
        this.Quests = new QuestProfile();
        _NextGiftIndex = 0;
        CookiesSeen = false;
        GDPRAnswer = GDPRAnswerEnum.NoAnswer;
        RatePopUpSeen = false;
        GameBeated = false;

    }

    public Profile_Template(string profileName, int coins, int userLevel, PlayerConfig settings, List<LevelProfile> levels, int version)
    {
        this.ProfileName = profileName;
        this.NewProfile = true;
        // Keeps the caller's PlayerConfig instance, while each level entry is rebuilt through new
        // LevelProfile(level). A null levels list throws in the loop.
        Settings = settings;
        this.QuestLightActive = false;
        LevelHistory = new List<LevelProfile>();
        foreach (var level in levels)
        {
            LevelHistory.Add(new LevelProfile(level));
        }
        this.VersionCode = version;
        Currency = new SerializedCurrencyDictionary();
        this.Quests = new QuestProfile();
        _NextGiftIndex = 0;
        CookiesSeen = false;
        GDPRAnswer = GDPRAnswerEnum.NoAnswer;
        RatePopUpSeen = false;
        GameBeated = false;
    }

    //Constructor de copia
    public Profile_Template(Profile_Template pt) : base(pt)
    {
        this.NewProfile = pt.NewProfile;
        this.ProfileName = pt.ProfileName;
        // Settings, the history list, the tutorial list and the currency table are built as new
        // objects, so adding to or removing from them on the copy leaves the source's collections
        // unchanged.
        Settings = new PlayerConfig(pt.Settings);
        this.NewProfile = pt.NewProfile;
        this.Saveable = pt.Saveable;
        this.QuestLightActive = pt.QuestLightActive;
        LevelHistory = new List<LevelProfile>();
        foreach (var level in pt.LevelHistory)
        {
            LevelHistory.Add(new LevelProfile(level));
        }
        this.VersionCode = pt.VersionCode;
        this.Quests = pt.Quests;
        _NextGiftIndex = pt._NextGiftIndex;
        CookiesSeen = pt.CookiesSeen;
        GDPRAnswer = pt.GDPRAnswer;
        NoAds = pt.NoAds;
        _firstTimeShare = pt._firstTimeShare;
        // Read through the TutorialsCompleted property, so a source whose list is null yields an
        // empty list here.
        _TutorialsCompleted = new List<string>(pt.TutorialsCompleted);
        _LastGivenGiftTime = pt._LastGivenGiftTime;
        UnlockTileAnimation = pt.UnlockTileAnimation;
        Currency = new SerializedCurrencyDictionary(pt.Currency);
        RatePopUpSeen = pt.RatePopUpSeen;
        this.GameBeated = pt.GameBeated;
    }

    public override string SAVE_FILE
    {
        get { return "ProfileFile.dat"; }
    }

    public bool FirstTimeShare
    {
        get
        {
            return _firstTimeShare;
        }
        set
        {
            _firstTimeShare = value;
        }
    }

    public List<string> TutorialsCompleted
    {
        get
        {
            // Created on demand so that IsTutorialCompleted and CompleteTutorial never meet a null
            // list.
            if (_TutorialsCompleted == null) _TutorialsCompleted = new List<string>();
            return _TutorialsCompleted;
        }
        set
        {
            _TutorialsCompleted = value;
        }
    }

    public TimeState LastGivenGiftTime
    {
        get
        {
            // Created on first read with DateTime.MinValue, the earliest DateTime, whenever no
            // time is stored.
            if (_LastGivenGiftTime == null)
            {
                _LastGivenGiftTime = new TimeState(DateTime.MinValue);
            }
            return _LastGivenGiftTime;
        }
        set
        {
            _LastGivenGiftTime = value;
        }
    }

    public int NextGiftIndex
    {
        get
        {
            return _NextGiftIndex;
        }

        set
        {
            _NextGiftIndex = value;
        }
    }

    public virtual void Shared()
    {
        // FirstTimeShare becomes true once the player has shared, so FirstTimeShareReward is
        // granted on the first call only. The flag is set before the reward runs.
        if (this.FirstTimeShare)
        {
            return;
        }
        this.FirstTimeShare = true;
        FirstTimeShareReward();
    }
    protected abstract void FirstTimeShareReward();

    public virtual List<LevelProfile> GetHistory_LevelsAboveBeated(float threshold)
    {
        // Keeps entries whose Beated reaches the threshold (inclusive) and that were not aborted;
        // the same level can appear more than once.
        return LevelHistory.FindAll(x => (x.Beated >= threshold && !x.LevelAborted));
    }
    /// <summary>
    /// For example, non-aborted wins on IDs 2, 2 and 5 give a count of 2.
    /// </summary>
    public virtual int GetHistory_DistinctLevelsCompleted(float threshold)
    {
        // Repeated wins of one level count once.
        return GetHistory_LevelsAboveBeated(threshold).GroupBy(x => x.Parameters.ID).Count();
    }
    public virtual LevelProfile GetHistory_MostRecentBeated(float threshold)
    {
        List<LevelProfile> levelsBeated = GetHistory_LevelsAboveBeated(threshold);
        // Sorted newest first by the binary form of LevelFinished; FirstOrDefault returns null
        // when nothing passes the threshold.
        levelsBeated = levelsBeated.OrderByDescending(x => x.LevelFinished.ToBinary()).ToList();
        return levelsBeated.FirstOrDefault();
    }
    public virtual LevelProfile GetHistory_MostRecentBeated_OnTile(int tile, float threshold)
    {
        LevelProfile result = null;
        // The tile is matched against Parameters.ParentLevel; the method returns null when no
        // beaten level has that parent.
        List<LevelProfile> levelsBeatedOnTile = GetHistory_LevelsAboveBeated(threshold).FindAll(x => x.Parameters.ParentLevel == tile);
        levelsBeatedOnTile = levelsBeatedOnTile.OrderByDescending(x => x.LevelFinished.ToBinary()).ToList();
        if (levelsBeatedOnTile != null && levelsBeatedOnTile.Count > 0)
        {
            result = levelsBeatedOnTile.First();
        }

        return result;
    }
    #region Metodos que interactuan con la Data
    public abstract void MergeSessionResults(LevelSession sr, Vector3? WinButton_Reference_Position);
    #endregion

    //Metodo que interactua con gameflow
    public virtual int GetNextLevel_ID(bool StraightNext = false)
    {
        // Reads its rules from GameFlow_Template.i, which must be set. StraightNext forces the
        // MostRecentSession mode whatever GB_NextLevelBehaviour says.
        EndGameBehaviourEnum endgame = GameFlow_Template.i.GB_EndGame_Behaviour;
        float threshold = GameFlow_Template.i.GB_LevelWonThreshold;
        int levelID = 1;
        NextLevelBehaviourEnum nextMode = GameFlow_Template.i.GB_NextLevelBehaviour;
        if (StraightNext)
        {
            nextMode = NextLevelBehaviourEnum.MostRecentSession;
        }

        //1 consultamos si terminamos el juego, primero lo gestionamos con endgame
        if (endgame == EndGameBehaviourEnum.LoadLevel0 && GameBeated)
        {
            // Under the LoadLevel0 behaviour, a profile already marked GameBeated gets level 0
            // before any history lookup.
            return 0;
        }

        //2 en base a GB_NextLevelBehaviour resolvemos nivel
        switch (nextMode)
        {
            case NextLevelBehaviourEnum.MostRecentSession:
                LevelProfile lp = GetHistory_MostRecentBeated(threshold);
                // With no beaten level this returns 1 at once and skips the increment below.
                // Otherwise the next ID is the ID of the most recently beaten level plus one.
                if (lp == null) return levelID;
                levelID = lp.Parameters.ID;
                break;
            case NextLevelBehaviourEnum.GreaterLevelEverBeated:
                List<LevelProfile> levelsBeated = GetHistory_LevelsAboveBeated(threshold);
                if (levelsBeated == null) return levelID;
                if (levelsBeated.Count == 0) return levelID;
                // Finds the highest beaten ID, starting from 1: with beaten IDs 3, 7 and 5 the
                // loop ends at 7, so the next ID becomes 8.
                int levelsMax = 1;
                foreach (var item in levelsBeated)
                {
                    if (levelsMax > item.Parameters.ID) continue;
                    levelsMax = item.Parameters.ID;
                }
                levelID = levelsMax;
                break;
            default:
                break;
        }
        levelID++;


        //3 en caso de llegar a numberofLevels
        int LevelsCount = GameFlow_Template.i.NumberOfLevels;
        // Past the last level, GreaterLevelEverBeated first retries with the most recently beaten
        // level. For example, with 10 levels, level 10 beaten and level 7 the latest win, the
        // result is 8. The endgame path runs only if that also passes the end.
        if (levelID > LevelsCount)
        {
            if (GameFlow_Template.i.GB_NextLevelBehaviour == NextLevelBehaviourEnum.GreaterLevelEverBeated)
            {
                levelID = GetHistory_MostRecentBeated(threshold).Parameters.ID + 1;
                if (levelID > LevelsCount)
                {
                    Trace.Log("ENDGAME: No hay mas niveles");
                    levelID = GetNextLevel_AfterLastLevel(StraightNext);
                }
            }
            else
            {
                Trace.Log("ENDGAME: No hay mas niveles");
                levelID = GetNextLevel_AfterLastLevel(StraightNext);
            }
        }
        return levelID;
    }

    protected virtual int GetNextLevel_AfterLastLevel(bool isStraightNext = false)
    {
        // EndGame runs first, so GameBeated is already set, and the history may already be
        // cleared, when the endgame ID is picked.
        EndGame();
        EndGameBehaviourSceneLoadEnum endgameSceneToLoad = GameFlow_Template.i.GB_EndGame_SceneToLoad;
        int endgameLevelID = GetNextLevel_Endgame();

        switch (endgameSceneToLoad)
        {
            case EndGameBehaviourSceneLoadEnum.NextLevel:
                Trace.Log("ENDGAME: AfterLastLevel: " + endgameLevelID);
                break;
            case EndGameBehaviourSceneLoadEnum.GoToHome:
                Trace.Log("ENDGAME: AfterLastLevel: -2, al Home");
                // Home and map are encoded as -2 and -3, but only for straight-next requests;
                // other callers keep the ID from GetNextLevel_Endgame.
                if (isStraightNext) endgameLevelID = -2;
                break;
            case EndGameBehaviourSceneLoadEnum.GoToMap:
                Trace.Log("ENDGAME: AfterLastLevel: -3, al Mapa");
                if (isStraightNext) endgameLevelID = -3;
                break;
            default:
                break;
        }
        return endgameLevelID;
    }
    protected virtual int GetNextLevel_Endgame()
    {
        EndGameBehaviourEnum endgame = GameFlow_Template.i.GB_EndGame_Behaviour;
        // LoadLevel0 and any unlisted behaviour give 0; ResetProfileLevels gives 1, which starts
        // the player again at the first level.
        int result = 0;
        switch (endgame)
        {
            case EndGameBehaviourEnum.LoadLevel0:
                Trace.Log("ENDGAME: endgame ya fue alcanzado, cargando nivel 0!");
                result = 0;
                break;
            case EndGameBehaviourEnum.ResetProfileLevels:
                result = 1;
                break;
            default:
                break;
        }
        return result;
    }
    protected abstract void EndGameHappened();
    protected virtual void EndGame()
    {
        Trace.Log("ENDGAME: Marco Perfil como pasado");
        // The flag is set for every behaviour, but only ResetProfileLevels also replaces
        // LevelHistory with an empty list. EndGameHappened is called last in every case.
        GameBeated = true;
        switch (GameFlow_Template.i.GB_EndGame_Behaviour)
        {
            case EndGameBehaviourEnum.LoadLevel0:
                break;
            case EndGameBehaviourEnum.ResetProfileLevels:
                Trace.Log("ENDGAME: Limpiando Historico de niveles: El jugador vuelve a empezar!");
                LevelHistory = new List<LevelProfile>();
                break;
            default:
                break;
        }
        EndGameHappened();
    }

    #region Metodos que interactuan con la Game Logic


    public virtual List<int> GetLevelsAvalaible()
    {
        // Collects each distinct non-aborted level at or above the threshold, plus the level after
        // the highest one. A history with beaten IDs 1, 3 and 3 gives [1, 3, 4]; an empty history
        // gives [1].
        List<int> result = new List<int>();
        float threshold = GameFlow_Template.i.GB_LevelWonThreshold;
        int maxLevelUnlocked = 0;

        if (LevelHistory != null && LevelHistory.Count > 0)
        {
            foreach (LevelProfile item in LevelHistory)
            {
                //No started Level
                if (item.LevelAborted == true) continue;
                //No pass Threshold Condition
                if (item.Beated < threshold) continue;
                //No accept duplicates
                if (result.Contains(item.Parameters.ID)) continue;
                if (maxLevelUnlocked < item.Parameters.ID) maxLevelUnlocked = item.Parameters.ID;
                result.Add(item.Parameters.ID);
            }
        }

        // The highest ID plus one is always added. It exceeds every collected ID, so it cannot
        // duplicate one, and Sort puts it last.
        result.Add(maxLevelUnlocked + 1);

        result.Sort();
        return result;
    }

    public virtual List<int> GetAllLevelsInLevelParameters()
    {
        List<int> result = new List<int>();
        // A negative count is treated as a database error and returns an empty list; otherwise the
        // IDs run from 1 to the count inclusive.
        int LevelsCount = DBReader.GetNumberOfLevelParameters();
        //Error al llamar a la DB
        if (LevelsCount < 0)
        {
            return result;
        }

        for (int i = 1; i <= LevelsCount; i++)
        {
            result.Add(i);
        }
        result.Sort();
        return result;
    }


    public virtual bool GetHistory_IsTileUnlocked(int tile, GameBehaviour gb)
    {
        //Siempre desbloqueador el primer tile
        if (tile <= 1) return true;

        // Any tile after the first stays locked while the history is null or empty, whatever the
        // unlock mode.
        if (LevelHistory == null) return false;
        if (LevelHistory.Count == 0) return false;

        UnlockTileModeEnum mode = gb.UnlockTileMode;
        // Both modes look only at the levels of the tile just before this one. A level counts as
        // passed if any history entry with its ID reaches gb.LevelWonThreshold; LevelAborted is
        // not checked.
        List<int> levelsOfTileBefore = DBReader_Template.GetLevelsAtTile(tile - 1);
        bool result = false;
        switch (mode)
        {
            case UnlockTileModeEnum.XStars:
                // XStars counts each passed level once, even when several history entries match.
                // Levels 5, 6 and 7 on the previous tile with 5 and 7 passed give 2, which unlocks
                // the tile when gb.xStars is 2 or less.
                int currentStars = 0;
                for (int i = 0; i < levelsOfTileBefore.Count; i++)
                {
                    bool auxBeated = false;
                    for (int k = 0; k < LevelHistory.Count; k++)
                    {
                        if (levelsOfTileBefore[i] == LevelHistory[k].Parameters.ID && LevelHistory[k].Beated >= gb.LevelWonThreshold)
                        {
                            auxBeated = true;
                            break;
                        }
                    }

                    if (auxBeated)
                    {
                        currentStars++;
                    }
                }
                Trace.Log("UNLOCK: GetHistory_IsTileUnlocked:currentStars:" + currentStars);
                if (currentStars >= gb.xStars) result = true;
                break;
            case UnlockTileModeEnum.AllPrevious:
            // AllPrevious and any unlisted mode require every level of the previous tile to be
            // passed; a previous tile with no levels leaves the result true.
            default:
                result = true;
                for (int i = 0; i < levelsOfTileBefore.Count; i++)
                {
                    bool isLevelPassed = false;
                    for (int k = 0; k < LevelHistory.Count; k++)
                    {
                        if (levelsOfTileBefore[i] == LevelHistory[k].Parameters.ID && LevelHistory[k].Beated >= gb.LevelWonThreshold)
                        {
                            isLevelPassed = true;
                            break;
                        }
                    }

                    if (!isLevelPassed)
                    {
                        result = false;
                        break;
                    }
                }
                break;
        }
        return result;
    }
    /// <summary>
    /// Beaten at the threshold or above, as in the tile checks.
    /// </summary>
    public virtual bool GetHistory_IsLevelBeated(int levelID, GameBehaviour gb)
    {
        // Unlike GetHistory_LevelsAboveBeated, this loop does not skip aborted entries.
        for (int k = 0; k < LevelHistory.Count; k++)
        {
            if (LevelHistory[k].Beated >= gb.LevelWonThreshold && LevelHistory[k].Parameters.ID == levelID)
            {
                return true;
            }

        }
        return false;

    }
    #endregion

    public bool IsTutorialCompleted(string tutorialAlias)
    {
        return TutorialsCompleted.Contains(tutorialAlias);
    }
    public bool CompleteTutorial(string tutorialAlias)
    {
        // A tutorial that is already recorded returns false and leaves the list unchanged, so each
        // alias is stored at most once.
        if (TutorialsCompleted.Contains(tutorialAlias))
        {
            Trace.Log("This tutorial was already completed");
            return false;
        }
        TutorialsCompleted.Add(tutorialAlias);
        return true;
    }
}
