using UnityEngine;

/// <summary>
/// The settings GameFlow_Template reads for the game's flow. The initializers are this game's
/// settings: no levels menu or selector, sessions do not persist, the level is won at 0.5, the
/// language is detected from the system (else English), and the scene changes are asynchronous
/// except from the menu to a level, which goes through the loading screen.
/// </summary>
public class GameBehaviour : ScriptableObject
{
    [Header("Versión")]
    public int VersionCode = 1;
    public string Game_VersionCode = "1.0";

    [Header("Profile y Session")]
    public bool ForceNewProfile = false;
    public bool ForceNewSession = false;
    public bool NewProfilePanel = false;
    public bool SessionPersists = false;
    public bool BackFromGameDiscardsSession = true;
    public bool SaveAbortedLevelsOnHistory = false;
    public bool AutoLevelFinished = false;
    public FixProfileSessionDiscrepancy FixDiscrepancy = FixProfileSessionDiscrepancy.DontFix;

    [Header("Niveles")]
    public float LevelWonThreshold = 0.5f;
    public bool UseMenuLevels = false;
    public bool UseMenuLevels_Debug = false;
    public bool UseLevelSelector = false;
    public bool UseLevelSelector_Debug = false;
    public bool UseMapQuests = false;
    public bool PlayButtonTakesToGame = true;
    public bool BackButtonTakesToMenu = true;
    public ButtonToMapEnum ButtonToMap = ButtonToMapEnum.Hidden;
    public WinGameBehaviourEnum WinGameBehaviour = WinGameBehaviourEnum.NextLevel;
    public WinGameBehaviourMenuLevelsEnum WinGameBehaviourMenuLevels = WinGameBehaviourMenuLevelsEnum.NextLevel;
    public LoseGameBehaviourEnum LoseGameBehaviour = LoseGameBehaviourEnum.RestartLevel;
    public MergeWhenLoseGameBehaviourEnum MergeWhenLoseBehaviour = MergeWhenLoseGameBehaviourEnum.DiscardSessionBenefits;
    public NextLevelBehaviourEnum NextLevelBehaviour = NextLevelBehaviourEnum.GreaterLevelEverBeated;
    public UnlockLevelModeEnum UnlockLevelMode = UnlockLevelModeEnum.NextLevel;
    public UnlockTileModeEnum UnlockTileMode = UnlockTileModeEnum.AllPrevious;
    public int xStars = 3;

    [Header("Fin del juego")]
    public EndGameBehaviourEnum EndGame_Behaviour = EndGameBehaviourEnum.ResetProfileLevels;
    public EndGameBehaviourSceneLoadEnum EndGame_SceneToLoad = EndGameBehaviourSceneLoadEnum.NextLevel;
    public bool EndGame_RemoveMapButton = true;

    [Header("Idioma")]
    public bool systemAutoDetect = true;
    public SystemLanguage defaultLanguage = SystemLanguage.English;

    [Header("Carga de escenas")]
    public float WaitAfterAnimation = 1f;
    public LoadingMode SplashToMenu_LoadingScreen = LoadingMode.ASync;
    public LoadingMode SplashToGame_LoadingScreen = LoadingMode.ASync;
    public LoadingMode MenuToGame_LoadingScreen = LoadingMode.LoadingScreen;
    public LoadingMode GameToMenu_LoadingScreen = LoadingMode.ASync;
    public LoadingMode GameToGame_LoadingScreen = LoadingMode.ASync;
    public LoadingMode MenuToMenuLevels_LoadingScreen = LoadingMode.ASync;
    public LoadingMode MenuLevelsToMenu_LoadingScreen = LoadingMode.ASync;
}
