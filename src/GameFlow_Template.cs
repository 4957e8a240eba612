using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using Object = UnityEngine.Object;

/// <summary>
/// Esta clase controla el flujo de juego
/// gestiona todos los sistemas del juego
/// la información del juego en curso y resuelve las peticiones de carga de escenas, loading
/// y todo lo relativo al flujo de la aplicación
///
/// Su estado debe guardarse constantemente en la base de datos
///
/// Es un singleton que se preserva entre cargas de escenas.
///
/// Antes de cargar una escena de juego (cuando se le pide ir o cuando se carga el juego en la
/// propia escena de juego) tiene lógica para resolver el estado de la sesión de juego y actualizar
/// la información de la sesión y el profile.
/// </summary>
/// <remarks> Debe existir exclusivamente una instancia en cada escena que se llama GameFlow.</remarks>
public abstract class GameFlow_Template : MonoBehaviour
{
    #region template

    public static bool isThisInstanceTest = false;
    static bool ApplicationIsQuitting = false;

    GameBehaviour gameBehaviour;

    [Header("Configuración de Referencias")]
    /// <summary>
    /// Referencia al Scriptable Object que configura la secuencia del juego
    /// </summary>
    [SerializeField]
    ScriptableObject GameBehaviourSettings;
    [SerializeField]
    ScriptableObject LocalizationConfigs;
    [SerializeField]
    TextAsset LocalizationCSV;
    [SerializeField]
    TextAsset LocalizationCSV_Child;
    [SerializeField]
    ScriptableObject ToastSettings;
    [SerializeField]
    ScriptableObject PopUpSettings;

    [SerializeField]
    PopUp PopUpI;

    Coroutine LoadPluginsCorou;
    bool animationFinished;
    bool childFinished;
    float waittime;

    [Header("Debug Profile")]
    public Profile Profile;
    [Header("Debug CurrentSession")]
    public LevelSession CurrentSession;
    public bool NoAndroidBack;

    protected abstract void ThisInstanceIsTest();
    public abstract string splashSceneName { get; }
    public abstract string menuSceneName { get; }
    public abstract string loadingSceneName { get; }
    public abstract string levelsMenuSceneName { get; }
    public abstract string IAPMarketScene { get; }
    public abstract string gameSceneName { get; }
    protected abstract void FirstInit();
    protected abstract void Initialize(Action ReadyToChangeToMenu);
    protected abstract void AdaptGame(int version);
    private int _numberOfLevels = -1;
    protected GameFlow_Template() { }

    private static GameFlow _instance = null;
    /// <summary>
    /// Para poder acceder a GameFlowi desde otro script haz
    /// GameFlow.instance.UNMETODO();
    /// IMPORTANTE: en cada escena que use GameFlow debe existir un objeto de juego
    /// con este mismo script.
    /// </summary>
    public static GameFlow instance
    {
        get
        {
            // OnDestroy of the kept GameFlow sets ApplicationIsQuitting. After that both accessors
            // return null instead of searching, so shutdown code cannot find or create another
            // one.
            if (ApplicationIsQuitting)
                return null;

            if (_instance == null)
                _instance = FindObjectOfType<GameFlow>();
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    /// <summary>
    /// Shortcuts for getting GameFlow instance
    /// </summary>
    public static GameFlow i
    {
        get
        {
            if (ApplicationIsQuitting)
                return null;

            if (_instance == null)
                _instance = FindObjectOfType<GameFlow>();

            // Unlike instance, i builds a non-saving testing instance when the scene has none, so
            // a scene can be played on its own.
            if (_instance == null)
            {
                GenerateTestingInstance();
            }

            return _instance;
        }
        set
        {
            _instance = value;
        }
    }
    /// <summary>
    /// The first GameFlow to wake claims the instance. Any later one destroys its own GameObject,
    /// so only the first survives scene loads.
    /// </summary>
    void ResolveSingleton()
    {
        if (!instance)
            instance = this as GameFlow;
        else
        if (instance != this)
            DestroyObject(gameObject);

        DontDestroyOnLoad(gameObject);
    }
    static void GenerateTestingInstance()
    {
        //Creamos Gameobject para testear
        GameObject gameObject = new GameObject("_TESTING_GAMEFLOW");
        isThisInstanceTest = true;
        _instance = gameObject.AddComponent<GameFlow>();
        // The testing profile has id -1, cannot be saved and is not flagged new.
        _instance.Profile = (new Profile(-1) { ProfileName = "TESTING PROFILE", NewProfile = false, LevelHistory = GenerateDefaultLevelProfile_ForTesting(), Saveable = false });
        _instance.Profile.Settings = new PlayerConfig { ChosenLanguage = SystemLanguage.English, MasterMusicVolume = 1f, MasterSoundVolume = 1f };
        _instance.gameBehaviour = ScriptableObject.CreateInstance<GameBehaviour>();
        _instance.gameBehaviour.LevelWonThreshold = 0.5f;
        _instance.gameBehaviour.LoseGameBehaviour = LoseGameBehaviourEnum.RestartLevel;
        _instance.gameBehaviour.MergeWhenLoseBehaviour = MergeWhenLoseGameBehaviourEnum.DiscardSessionBenefits;

        _instance.InitializeLocalization();
        _instance.ThisInstanceIsTest();
    }

    static List<LevelProfile> GenerateDefaultLevelProfile_ForTesting()
    {
        List<LevelProfile> result = new List<LevelProfile>();
        int lvl = 10;

        for (int i = 1; i <= lvl; i++)
        {
            LevelProfile levelProfile = new LevelProfile()
            {
                Beated = 1,
                LevelAborted = false,
                LevelFinished = DateTime.Now - TimeSpan.FromMinutes(lvl * 3 - (i - 1) * 3 - 1),
                LevelStarted = DateTime.Now - TimeSpan.FromMinutes(lvl * 3 - (i - 1) * 3),
                Parameters = DBReader.GetLevelParameters(i)
            };
            result.Add(levelProfile);
        }

        // This extra entry repeats level 7's parameters. Its offsets are 0 and -1, so it starts
        // now and finishes one minute from now. The list ends with eleven entries.
        LevelProfile extraLevelProfile = new LevelProfile()
        {
            Beated = 1,
            LevelAborted = false,
            LevelFinished = DateTime.Now - TimeSpan.FromMinutes(lvl * 3 - lvl * 3 - 1),
            LevelStarted = DateTime.Now - TimeSpan.FromMinutes(lvl * 3 - lvl * 3),
            Parameters = DBReader.GetLevelParameters(7)
        };
        result.Add(extraLevelProfile);

        return result;
    }
    void OnDestroy()
    {
        if (_instance == this)
            ApplicationIsQuitting = true;
    }

    /// <summary>
    /// Obtiene el scope de la escena de Unity en juego.
    /// </summary>
    /// <value>The current scene.</value>
    public Scene CurrentScene
    {
        get
        {
            return SceneManager.GetActiveScene();
        }
    }
    public bool IsSplashScene
    {
        get
        {
            return CurrentScene.name == splashSceneName;
        }
    }
    public bool IsMenuScene
    {
        get
        {
            return CurrentScene.name == menuSceneName;
        }
    }
    public bool IsIAPMarketScene
    {
        get
        {
            return CurrentScene.name == IAPMarketScene;
        }
    }
    public bool IsLoadingScene
    {
        get
        {
            return CurrentScene.name == loadingSceneName;
        }
    }
    public bool IsLevelsMenu
    {
        get
        {
            return CurrentScene.name == levelsMenuSceneName;
        }
    }
    public bool isGameScene
    {
        get
        {
            return IsGameScene(CurrentScene.name);
        }
    }
    /// <summary>
    /// A scene counts as a game scene by the fixed name, or, while a session is started, by that
    /// session's own scene name.
    /// </summary>
    public bool IsGameScene(string sceneName)
    {
        bool result = sceneName == gameSceneName;

        if (!result)
        {
            if (CurrentSession != null && !CurrentSession.NewSession)
            {
                result = CurrentSession.Parameters.SceneName == sceneName;
            }
        }

        return result;
    }
    protected bool isOtherScene
    {
        get
        {
            return IsOtherScene(CurrentScene.name);
        }
    }
    /// <summary>
    /// Loading and IAP market scenes also count as other scenes here.
    /// </summary>
    public bool IsOtherScene(string sceneName)
    {
        return sceneName != splashSceneName &&
            sceneName != menuSceneName &&
            sceneName != gameSceneName &&
            sceneName != levelsMenuSceneName;
    }

    #region Config Fetching
    /// <summary>
    /// Que debe hacer la aplicación si el Profile y el Level History no coinciden con respecto el número de niveles.
    /// </summary>
    public FixProfileSessionDiscrepancy GB_FixProfileSessionDiscrepancy
    {
        get
        {
            return gameBehaviour.FixDiscrepancy;
        }
    }
    /// <summary>
    /// Cantidad mínima de vida que el jugador debe rordenar como bueno al ganar un nivel.
    /// Esta configuración se usa tanto en un SplashScreen como en la ventana de LevelResult donde se comprueba si el nivel que el jugador creía superar fue correcto.
    /// </summary>
    public float GB_LevelWonThreshold
    {
        get
        {
            return this.gameBehaviour.LevelWonThreshold;
        }
    }
    /// <summary>
    /// <para>TRUE: El Boton Back Menu retorna al menú/selector. En este caso la sesión seMantiene o descarta segun </para>
    /// <para>según GB_BackFromGameDiscardsSession.</para>
    /// <para>FALSE: El boton back retorna al juego.</para>
    /// </summary>
    public bool GB_BackButtonTakesToMenu
    {
        get
        {
            return this.gameBehaviour.BackButtonTakesToMenu;
        }
    }
    /// <summary>
    /// <para>Que debe ocurrir cuando se gana un nivel.</para>
    /// <list type="table">
    /// <item><term>IR AL SIGUIENTE NIVEL</term><description>: Se va al siguiente.</description></item>
    /// <item><term>IR AL MENÚ</term><description>: Se va al menú.</description></item>
    /// <item><term>IR AL MENÚ DE NIVELES</term><description>: Se va al menú de niveles.</description></item>
    /// </list> 
    /// </summary>
    public WinGameBehaviourEnum GB_WinGameBehaviour
    {
        get
        {
            return this.gameBehaviour.WinGameBehaviour;
        }
    }

    /// <summary>
    /// <para>Que debe ocurrir cuando se gana un nivel.</para>
    /// <list type="table">
    /// <item><term>IR AL SIGUIENTE NIVEL</term><description>: Se va al siguiente.</description></item>
    /// <item><term>IR AL MENÚ</term><description>: Se va al menú.</description></item>
    /// <item><term>IR AL MENÚ DE NIVELES</term><description>: Se va al menú de niveles.</description></item>
    /// </list> 
    /// </summary>
    public WinGameBehaviourMenuLevelsEnum GB_WinGameBehaviourMenuLevels
    {
        get {
            return this.gameBehaviour.WinGameBehaviourMenuLevels;
        }
    }

    /// <summary>
    /// <para>Que debe ocurrir cuando se pierde un nivel.</para>
    /// <list type="table">
    /// <item><term>REINICIAR NIVEL</term><description>: Se reinicia el nivel.</description></item>
    /// <item><term>IR AL MENÚ</term><description>: Se vuelve al menú.</description></item>
    /// </list> 
    /// </summary>
    public LoseGameBehaviourEnum GB_LoseGameBehaviour
    {
        get
        {
            return this.gameBehaviour.LoseGameBehaviour;
        }
    }
    /// <summary>
    /// <para>Cuando se ordena asociar resultados con Profile al Perder un nivel.</para>
    /// <list type="table">
    /// <item><term>DESCARTAR RESULTADOS DE SESIÓN</term><description>: Se ignoran los resultados de este nivel y se descarta la sesión.</description></item>
    /// <item><term>KEEP SESSION RESULTS</term><description>: Se MANTIENEN los resultados.</description></item>
    /// </list> 
    /// </summary>
    public MergeWhenLoseGameBehaviourEnum GB_MergeWhenLoseBehaviour
    {
        get
        {
            return this.gameBehaviour.MergeWhenLoseBehaviour;
        }
    }
    /// <summary>
    /// <para>El comportamientoCuando el juego pasa al siguiente nivel</para>
    /// <list type="table">
    /// <item><term>ELECCIÓN_DE_NIVEL</term><description>: Se pasará a la escena elección de nivel si no se superó el nivel</description></item>
    /// <item><term>SIGUIENTE_NIVEL</term><description>: El juego pasará al siguiente nivel siempre que no se supere el máximo declarado en questions.csv.</description></item>
    /// </list> 
    /// </summary>
    public NextLevelBehaviourEnum GB_NextLevelBehaviour
    {
        get
        {
            return this.gameBehaviour.NextLevelBehaviour;
        }
    }

    /// <summary>
    /// <para>La escena de Elección de Nivel desbloquea los niveles posteriores al último completado</para>
    /// <list type="table">
    /// <item><term>NEXT_LEVEL</term><description>: Solo se desbloquea el siguiente nivel al último superado.</description></item>
    /// <item><term>NEXT_LEVEL_FORCED</term><description>: Sólo se permite ir al siguiente nivel, se obliga al jugador a rellenarlo.</description></item>
    /// <item><term>LEVELS</term><description>: Se desbloquean todos los niveles positivos, pudiéndose ir a ellos</description></item>
    /// <item><term>QUEST_LEVEL</term><description>: Se desbloquean los niveles que deben superarse para aceptar la quest</description></item>
    /// </list> 
    /// </summary>
    public UnlockLevelModeEnum GB_UnlockLevelMode
    {
        get { return this.gameBehaviour.UnlockLevelMode; }
    }

    /// <summary>
    /// <para>La escena de Elección de Nivel desbloquea los niveles posteriores al último completado</para>
    /// <list type="table">
    /// <item><term>DefaultMode</term><description>: DefaultMode</description></item>
    /// </list> 
    /// </summary>
    public UnlockTileModeEnum GB_UnlockTileMode
    {
        get { return this.gameBehaviour.UnlockTileMode; }
    }

    /// <summary>
    /// El número de estrellas disponibles para superar un nivel (se borra al empezar un nuevo juego).
    /// </summary>
    public int GB_xStars { get { return this.gameBehaviour.xStars; } }

    /// <summary>
    /// La forma en que se lanza el juego: En el último nivel guardado o en el menú de elección de niveles.
    /// </summary>
    public bool GB_UseLevelSelector {
        get
        {
            return this.gameBehaviour.UseLevelSelector;
        }
    }

    /// <summary>
    /// La forma en que se lanza el juego: En el último nivel guardado o en el menú de elección de niveles.
    /// </summary>
    public bool GB_UseLevelSelector_Debug
    {
        get
        {
            return this.gameBehaviour.UseLevelSelector_Debug;
        }
    }

    /// <summary>
    /// Vuelve al menú de niveles en lugar del menú principal
    /// </summary>
    public bool GB_UseMenuLevels_Debug
    {
        get
        {
            return this.gameBehaviour.UseMenuLevels_Debug;
        }
    }

    /// <summary>
    /// La forma en que se lanza el juego: En el último nivel guardado o en el menú de elección de niveles.
    /// </summary>
    public bool GB_UseLevelsMenu
    {
        get
        {
            return this.gameBehaviour.UseMenuLevels;
        }
    }
    public bool GB_SaveAbortedLevelsOnHistory
    {
        get { return this.gameBehaviour.SaveAbortedLevelsOnHistory; }
    }
    public bool GB_SessionPersists
    {
        get
        {
            return this.gameBehaviour.SessionPersists;
        }
    }
    public bool GB_BackFromGameDiscardsSession
    {
        get
        {
            return this.gameBehaviour.BackFromGameDiscardsSession;
        }
    }
    public bool GB_AutoLevelFinished {
        get
        {
            return this.gameBehaviour.AutoLevelFinished;
        }
    }

    public bool GB_UseMapQuests
    {
        get
        {
            return this.gameBehaviour.UseMapQuests;
        }
    }

    public bool GB_PlayButtonTakesToGame
    {
        get
        {
            return this.gameBehaviour.PlayButtonTakesToGame;
        }
    }

    public ButtonToMapEnum GB_ButtonToMap
    {
        get
        {
            return this.gameBehaviour.ButtonToMap;
        }
    }

    public string GB_Game_VersionCode
    {
        get
        {
            return this.gameBehaviour.Game_VersionCode;
        }
    }

    public EndGameBehaviourEnum GB_EndGame_Behaviour
    {
        get
        {
            return gameBehaviour.EndGame_Behaviour;
        }
    }
    public EndGameBehaviourSceneLoadEnum GB_EndGame_SceneToLoad
    {
        get
        {
            return gameBehaviour.EndGame_SceneToLoad;
        }
    }
    public bool GB_EndGame_RemoveMapButton
    {
        get
        {
            return gameBehaviour.EndGame_RemoveMapButton;
        }
    }
    #endregion Config Fetching

    public event GenericHandler OnStartSession;
    public event GenericHandler OnBeforeSessionFinish;
    public event GenericHandler OnAfterSessionFinish;
    public event GenericHandler OnMenuLevelsSceneLoaded;
    public event GenericHandler OnMenuSceneLoaded;
    public event Action<bool> OnAndroidBackButtonPress;

    public void FireOnMenuLevelsSceneLoaded()
    {
        if (OnMenuLevelsSceneLoaded != null)
            OnMenuLevelsSceneLoaded();
    }
    public void FireOnMenuSceneLoaded()
    {
        if (OnMenuSceneLoaded != null)
            OnMenuSceneLoaded();
    }
    public void FireOnStartSession()
    {
        if (OnStartSession != null)
            OnStartSession();
    }
    /// <summary>
    /// The current version of the game code (not the profile).
    /// </summary>
    /// <value>The version code.</value>
    public int VersionCode { get { return gameBehaviour.VersionCode; } }
    bool systemAutoDetect { get { return gameBehaviour.systemAutoDetect; } }
    SystemLanguage defaultLanguage { get { return gameBehaviour.defaultLanguage; } }
    float WaitAfterAnimation { get { return gameBehaviour.WaitAfterAnimation; } }
    public LoadingMode SplashToMenu_LoadingScreen { get { return gameBehaviour.SplashToMenu_LoadingScreen; } }
    public LoadingMode MenuToGame_LoadingScreen { get { return gameBehaviour.MenuToGame_LoadingScreen; } }
    public LoadingMode GameToMenu_LoadingScreen { get { return gameBehaviour.GameToMenu_LoadingScreen; } }
    public LoadingMode SplashToGame_LoadingScreen { get { return gameBehaviour.SplashToGame_LoadingScreen; } }
    public LoadingMode GameToGame_LoadingScreen { get { return gameBehaviour.GameToGame_LoadingScreen; } }
    public LoadingMode MenuToMenuLevels_LoadingScreen { get { return gameBehaviour.MenuToMenuLevels_LoadingScreen; } }
    public LoadingMode MenuLevelsToMenu_LoadingScreen { get { return gameBehaviour.MenuLevelsToMenu_LoadingScreen; } }
    public bool NewProfilePanel { get { return gameBehaviour.NewProfilePanel; } }
    public bool ForceNewProfile { get { return gameBehaviour.ForceNewProfile; } }
    public bool ForceNewSession { get { return gameBehaviour.ForceNewSession; } }

    /// <summary>
    /// By assigning this singleton to the instance variable you can use 
    /// instance.YourVariable instead of GameFlow.Instance.YourVariable.
    /// </summary>
    protected virtual void Awake()
    {
        ResolveSingleton();
        // A duplicate that is being destroyed, or the testing instance (set up by
        // GenerateTestingInstance), initializes nothing here.
        if (instance != this || isThisInstanceTest)
            return;

        // These explicit casts throw if the inspector holds an asset of another type.
        gameBehaviour = (GameBehaviour)GameBehaviourSettings;
        Trace.Log("GF: Awake...");

        //Inicializamos Plugins
        Toast.Initialize((ToastSettings)ToastSettings);
        PopUp_Template.Initialize((PopUpSettings)PopUpSettings, PopUpI);

		Trace.Log("GF: Awake2");

		//Escuchar cuando una escena termina de cargar.
        SceneManager.activeSceneChanged += SceneChanged;

        // Loading Profile and Card
        LoadSession();
        // The session is loaded before the profile because a migration inside LoadProfile saves
        // CurrentSession too. CheckDiscrepancy and InitializeLocalization then need both loaded,
        // and SoundSystem reads Profile.Settings.
        LoadProfile();
        CheckDiscrepancy();
        InitializeLocalization();

        SoundSystem.i.InitializeVolumes(Profile.Settings.MasterSoundVolume, Profile.Settings.MasterMusicVolume);
        AdManager_Template.i.Initialize();

        animationFinished = false;
        childFinished = false;

        Canvas_Template.i.StartSplashAnimation(AnimationFinished);
        LoadPluginsCorou = StartCoroutine(LoadPluginsDuringAnimation());
        Trace.Log("GF: Initialize...");

        // FirstInit runs only while the profile is flagged new. That flag is cleared when the menu
        // loads, so FirstInit runs on every launch until the menu is reached.
        if (Profile.NewProfile)
		    FirstInit();
        ResolutionChecker.InitializeResChecker();
        Initialize(ChildFinished);
    }

    /// <summary>
    /// For a new profile the system language is used when auto-detect is on and a translation
    /// exists; otherwise defaultLanguage is used. Either choice is saved. autoDetected stays true
    /// only when the system language was not taken. An existing profile reapplies its stored choice
    /// without saving. With no profile only the tables load.
    /// </summary>
    public void InitializeLocalization()
    {
        Localization.Initialize((LocalizationPrefs)LocalizationConfigs, LocalizationCSV, LocalizationCSV_Child);
        if (Profile == null)
            return;
        if (Profile.NewProfile)
        {
            bool autoDetected = true;
            if (systemAutoDetect && Localization.IsLanguagePresent(Application.systemLanguage))
            {
                autoDetected = false;
                Profile.Settings.ChosenLanguage = Application.systemLanguage;
                Profile.Save();
                Localization.ChangeLanguage(Application.systemLanguage);
            }

            if (autoDetected)
            {
                Profile.Settings.ChosenLanguage = defaultLanguage;
                Profile.Save();
                Localization.ChangeLanguage(defaultLanguage);
            }
        }
        else
            Localization.ChangeLanguage(Profile.Settings.ChosenLanguage);
    }

    #region Loading Plugins Config
    protected event GenericHandler OnSplashAnimationFinish;
    protected event GenericHandler OnChildInitFinish;

    private void AnimationFinished()
    {
        // The flag is set before the event fires, so the waiting coroutine sees it even with no
        // listener. The event is cleared after firing so handlers run once.
        animationFinished = true;
        if (OnSplashAnimationFinish != null)
        {
            OnSplashAnimationFinish();
            OnSplashAnimationFinish = null;
        }
    }
    private void ChildFinished()
    {
        childFinished = true;
        if (OnChildInitFinish != null)
        {
            OnChildInitFinish();
            OnChildInitFinish = null;
        }
    }
    /// <summary>
    /// Waits until animation is finished and all plugins are initilized
    /// </summary>
    /// <returns>The plugins during animation.</returns>
    IEnumerator LoadPluginsDuringAnimation()
    {
        waittime = 0;
        Trace.Log("GF: Esperando Plugins...");
        // The splash waits for all of these, polled once per frame, including a GDPR answer on the
        // profile. While that answer stays NoAnswer the menu is never reached.
        while (!animationFinished || !childFinished || !Toast.initializated || !PopUp_Template.initializated || !Localization.Initilized || i.Profile.GDPRAnswer == GDPRAnswerEnum.NoAnswer)
            yield return null;

        if (WaitAfterAnimation > 0f)
        {
            Trace.Log("GF: Esperando " + WaitAfterAnimation + " segundos tras animación de Splash");
            // The extra wait starts on the frame after everything is ready and counts scaled frame
            // time, so a WaitAfterAnimation of 1.5 lasts about 1.5 seconds of game time. With 0, a
            // single frame is yielded instead.
            while (waittime < WaitAfterAnimation)
            {
                yield return null;
                waittime += Time.deltaTime;
            }
        }
        else
            yield return null;

        // The scene change is not started here. FinishSplash is only hooked to the canvas
        // ChangeToMenu event and runs when the canvas raises it. If killCoor stops this coroutine
        // before this point, FinishSplash is never hooked.
        Canvas_Template.i.ChangeToMenu += FinishSplash;

    }
    #endregion

    public void killCoor()
    {
        if (LoadPluginsCorou != null)
        {
            StopCoroutine(LoadPluginsCorou);
            LoadPluginsCorou = null;
        }
    }

    void FinishSplash()
    {
        Trace.Log("GF: Comprobación de Session...");
        // Only a started and unfinished session is resumed, straight into its own scene. A new or
        // finished one goes to the menu, where MenuLoaded merges a finished one.
        if (CurrentSession != null && !CurrentSession.NewSession && !CurrentSession.FinishedSession)
        {
            Trace.Log("GF: Hay una Sesion empezada, la retomamos...");
            ChangeScene(CurrentSession.Parameters.SceneName, SplashToGame_LoadingScreen, null);
        }
        else
        {
            Trace.Log("GF: No hay Sesión, vamos al Menu...");
            ChangeScene(menuSceneName, SplashToMenu_LoadingScreen, null);
        }
    }
    #region Load Scenes
    Action unicoCallback;
    void SceneChanged(Scene newScene, Scene oldScene)
    {
        // Only one callback is pending at a time. It runs on the next active scene change,
        // whichever scene that is, and a later ChangeScene replaces it. With the loading screen
        // mode the callback goes to the loading manager instead.
        if (unicoCallback != null)
            unicoCallback();

        unicoCallback = null;
    }

    public void ChangeScene(string sceneName, LoadingMode Mode = LoadingMode.ASync, Action callback = null)
    {
        if(Analytics_Template.i != null)
            Analytics_Template.i.SetScene(sceneName, "GameFlow");
        switch (Mode)
        {
            case LoadingMode.LoadingScreen:
                Trace.Log("GF: Cargando Escena: " + sceneName + " con Loading Scene");
                ChangeSceneWithLoadingScreen(sceneName, callback);
                break;
            case LoadingMode.Sync:
                Trace.Log("GF: Cargando Escena: " + sceneName);
                SceneManager.LoadScene(sceneName);
                // Assigning the callback after LoadScene still works, because a single-mode load
                // completes no earlier than the next frame.
                unicoCallback = callback;
                break;
            case LoadingMode.ASync:
                Trace.Log("GF: Cargando Escena: " + sceneName);
                SceneManager.LoadSceneAsync(sceneName);
                unicoCallback = callback;
                break;
            default:
                break;
        }
    }
    public void ChangeScene(int sceneIndex, LoadingMode Mode = LoadingMode.ASync, Action callback = null)
    {
        string scenePath = SceneUtility.GetScenePathByBuildIndex(sceneIndex);
        string sceneName = Path.GetFileNameWithoutExtension(scenePath);
        Analytics_Template.i.SetScene(sceneName, "GameFlow");
        switch (Mode)
        {
            case LoadingMode.LoadingScreen:
                Trace.Log("GF: Cargando Escena: " + sceneName + " con Loading Scene");
                ChangeSceneWithLoadingScreen(sceneName, callback);
                break;
            case LoadingMode.Sync:
                Trace.Log("GF: Cargando Escena: " + sceneName);
                SceneManager.LoadScene(sceneName);
                unicoCallback = callback;
                break;
            case LoadingMode.ASync:
                Trace.Log("GF: Cargando Escena: " + sceneName);
                SceneManager.LoadSceneAsync(sceneName);
                unicoCallback = callback;
                break;
            default:
                break;
        }
    }

    void ChangeSceneWithLoadingScreen(string SceneName, Action callback = null) 
    {
        LoadingScreenManager_Template.LoadScene(loadingSceneName, SceneName, callback);
    }
    void ChangeSceneWithLoadingScreen(int SceneIndex, Action callback = null)
    {
        LoadingScreenManager_Template.LoadScene(loadingSceneName, SceneIndex, callback);
    }
    #endregion

    #region Profile Methods
    public event ProfileChangedHandler OnProfileChanged;
    void LoadProfile()
    {
        Profile = new Profile(VersionCode);

        if (!ForceNewProfile)
        {
            Profile = Profile.Load();
        }
        else
            Profile.UpdateBD = true;

        // A code version of -1 turns migration off. Otherwise any mismatch enters CheckVersion,
        // but its loop only runs when the profile is older.
        if (VersionCode != Profile.VersionCode && VersionCode != -1)
            CheckVersion();
        if (!Profile.FirstSave)
            Profile.Save();
    }
    public void ModifyProfile(Profile modifiedProfile)
    {
        Profile = new Profile(modifiedProfile);
        Profile.Save();
        if (OnProfileChanged != null)
            OnProfileChanged(Profile);
    }
    #endregion

    #region Session Methods
    public void LoadSession()
    {
        CurrentSession = new LevelSession(GB_SessionPersists);

        if (!ForceNewSession)
            CurrentSession = CurrentSession.Load();

        if (!CurrentSession.FirstSave)
            CurrentSession.Save();
    }
    #endregion

    #region Launch POPUPS On Start
    void CheckIfNewProfile()
    {
        // The flag is cleared and saved before listeners run, so this happens once per profile.
        // The panel waits a frame so MenuController_Template.i can be set up in the new scene.
        if (Profile.NewProfile)
        {
            Trace.Log("GF: Se encontró un nuevo Profile al entrar al Menú...");
			
			Profile.NewProfile = false;
            Profile.Save();
            if (OnProfileChanged != null)
                OnProfileChanged(Profile);

            if (NewProfilePanel)
                StartCoroutine(_showNewProfile());
        }
    }
    IEnumerator _showNewProfile()
    {
        yield return null;
        if (MenuController_Template.i != null)
            MenuController_Template.i.ShowNewProfile(Profile);
    }

    /// <summary>
    /// A session that ended but was not merged, for example after BackToMenu, is merged here one
    /// frame later. fromMenu is false, so no results screen is shown.
    /// </summary>
    void CheckForDisposseSession_InMenu()
    {
        if (CurrentSession.FinishedSession && !CurrentSession.NewSession)
        {
            Trace.Log("GF: Se encontró una sesión caducada al entrar al menú, lanzando Session Dispose...");
            StartCoroutine(_disposeSession(i.Profile.NewProfile));
        }
    }

    IEnumerator _disposeSession(bool noUI = false)
    {
        yield return null;
        SessionDispose(false, false, null);

    }
    #endregion

    #region Version Checking
    void CheckVersion()
    {
        Profile.UpdateBD = true;
        Trace.Log("GF: Se encontró discordancia de versiones");
        // Migration steps one version at a time. A profile at 3 with code at 5 runs AdaptGame(4)
        // then AdaptGame(5). Profile.VersionCode is raised after each call, so each step sees the
        // version it starts from. The loop variable hides the static i accessor inside this loop.
        for (int i = Profile.VersionCode + 1; i <= VersionCode; i++)
        {
            Trace.Log("GF: Adaptando Perfil: " + (i-1) + " -> " + i);
            AdaptGame(i);
            Profile.VersionCode = i;
        }
        if (Profile != null)
            Profile.Save();
        if (CurrentSession != null)
            CurrentSession.Save();
    }
    #endregion

    #region Auto-Load Handling
    public void MenuLoaded()
    {
        CheckIfNewProfile();
        CheckForDisposseSession_InMenu();
        FireOnMenuSceneLoaded();
    }
    #endregion

    #region Menu Change Methods
    /// <summary>
    /// Only a started session already marked finished is closed: merged through SessionDispose, or
    /// stored without merging when discardOldSession is true. A started but unfinished session is
    /// replaced by a new one, and its progress is not kept.
    /// </summary>
    public void FinishSession(bool discardOldSession = false, Vector3? WinButton_Reference_Position = null)
    {
        //Check if session is not null
        if (CurrentSession == null)
            CurrentSession = new LevelSession(i.GB_SessionPersists);
        if (!CurrentSession.NewSession && !CurrentSession.FinishedSession)
            CurrentSession = new LevelSession(i.GB_SessionPersists);
        CurrentSession.LevelFinished = DateTime.Now;
        if (!CurrentSession.NewSession && CurrentSession.FinishedSession)
        {
            if (OnBeforeSessionFinish != null)
                OnBeforeSessionFinish();
            if (!discardOldSession)
                SessionDispose(true, false, WinButton_Reference_Position);
            else
                SessionDiscard(true);
            if (OnAfterSessionFinish != null)
                OnAfterSessionFinish();
        }
        if (CurrentSession == null)
            CurrentSession = new LevelSession(i.GB_SessionPersists);
    }
    public virtual void GoToGame(int level_id = -1)
    {
        //Decodificando tile y level relative_ID para levels menu
        int level_relative = 0;
        int tile = 0;
        bool finalLevel = false;
        // -1 means the profile's next level, or level 1 when the history is empty.
        if (level_id == -1)
        {
            if (Profile.LevelHistory.Count == 0)
                level_id = 1;
            else
                level_id = Profile.GetNextLevel_ID(isGameScene);
        }
        if (GB_UseLevelsMenu)
        {
            // DBReader returns the relative ID, the tile and a third value; the level is marked
            // final when its relative ID equals that third value.
            int[] data = DBReader.GetRelativeLevelAndTile(level_id);
            level_relative = data[0];
            tile = data[1];
            if (level_relative == data[2])
                finalLevel = true;
        }
        GoToGame_Internal(level_id, false, level_relative, tile, finalLevel);
    }
    public virtual void GoToGame_Internal(int level_id, bool discardOldSession = false, int level_relative = 0, int tile = 0, bool finalLevel = false)
    {
        //End-of-game behaviour checks if should return to the first level or stay in the last one when game is beated by playing again.
        if ((i.Profile.GameBeated && GB_EndGame_Behaviour == EndGameBehaviourEnum.Loop) || level_id == 0)
        {
            // With a beaten game in Loop mode, or an explicit 0, play restarts at level 0 with
            // tile and relative ID cleared.
            level_id = 0;
            tile = 0;
            level_relative = 0;
            finalLevel = false;
        }

        // bFromGame is read on entry, before FinishSession may replace CurrentSession. isGameScene
        // also matches the session's own scene name, so reading it here keeps a level-specific
        // scene counted as a game scene, and GameToGame_LoadingScreen is chosen.
        bool bFromGame = isGameScene;

        //Check if session is not null
        if (CurrentSession == null)
            CurrentSession = new LevelSession(GB_SessionPersists);

        //Seleccionamos nivel destino
        int level_idToLoad = level_id;
        if (level_idToLoad == -1)
        {
            if (Profile.LevelHistory.Count == 0)
                level_idToLoad = 1;
            else
                level_idToLoad = Profile.GetNextLevel_ID(isGameScene);
        }

        //Decodificando tile y level relative_ID para levels menu
        if (level_relative == 0)
        {
            // With no relative ID the tile is taken as holding five levels. Level 12 on tile 2
            // gives 12 - 10 = 2, and with tile 0 the relative ID equals the absolute one.
            level_relative = level_idToLoad - tile * 5;
        }

        //Si hay una sesión y se mantiene la sesión entre juegos...
        if (GB_SessionPersists && !GB_BackFromGameDiscardsSession && !CurrentSession.NewSession && !CurrentSession.FinishedSession)
        {
            //Si el nivel al que queremos ir es diferente al de la sessión, se termina la sesión anterior
            if (level_idToLoad != CurrentSession.Parameters.ID)
            {
                Trace.Log("GF: Se ha encontrado una sesion anterior, pero es OTRO nivel, finalizamos la sesión anterior y generamos unanueva");
                // FinishSession here drops an unfinished session without merging it; only a
                // session already marked finished is merged or stored.
                FinishSession(discardOldSession);
            }
            else
            {
                Trace.Log("GF: Se ha encontrado una sesion anterior compatible con este nivel! La retomamos");
            }
        }
        //Si no mantenemos las sesiones finalizamos siempre la antigua y comenzamos una nueva.
        else
            FinishSession(discardOldSession);

        if (level_idToLoad == -2)
        {//Si NextLevel es -2 -> Game finished!
            ChangeScene(menuSceneName, GameToMenu_LoadingScreen);
            Trace.Log("GF: GoToGame llamado: No se encontrarón mas niveles, volviendo al menú...");
        }
        else
        if (level_idToLoad == -3)
        {//Si NextLevel es -3 -> Que se vayan al selector de niveles
            ChangeScene(levelsMenuSceneName, GameToMenu_LoadingScreen);
            Trace.Log("GF: GoToGame llamado: No se encontrarón mas niveles, volviendo al mapa...");
        }
        else
        {//Si NextLevel no es -2 o -3 -> Cargamos nuevo nivel!
            Trace.Log("GF: GoToGame llamado: Iniciando nueva sesión y cargando siguiente nivel...");
            if (!GB_UseLevelsMenu)
                finalLevel = false;
            if (NumberOfLevels == level_idToLoad)
            {
                finalLevel = false;
                Trace.Log("ENDGAME: Se trata del ultimo nivel!");
            }
            // A resumed session keeps its original level, tile and relative ID. Only a new one is
            // started and saved before the scene change, so it can be resumed if the app closes
            // during loading.
            if (CurrentSession.NewSession)
            {
                CurrentSession.StartSession(level_idToLoad, level_relative, tile, finalLevel);
                CurrentSession.Save();
            }
            LoadingMode levelToGame_toUse = bFromGame ? GameToGame_LoadingScreen : MenuToGame_LoadingScreen;
            ChangeScene(CurrentSession.Parameters.SceneName, levelToGame_toUse);
        }
    }
    public virtual void BackToMenu(bool Discard = false)
    {
        if (GB_SessionPersists && !GB_BackFromGameDiscardsSession)
        {
            Trace.Log("GF: La Sesion NO se descarta al volver al Menu!");
        }
        else
        {
            // When sessions do not survive leaving the game, the session is marked finished and
            // saved. Without Discard it is left for MenuLoaded to merge; with Discard it is stored
            // at once without merging.
            CurrentSession.FinishedSession = true;
            CurrentSession.LevelFinished = DateTime.Now;
            CurrentSession.Save();

            if (Discard)
            {
                Trace.Log("GF: BackToMenu llamado: Descartando sessión y volviendo al Menú...");
                SessionDiscard();
            }
            else
                Trace.Log("GF: BackToMenu llamado: Volviendo al Menú...");
        }

        ChangeScene(menuSceneName, GameToMenu_LoadingScreen);
    }
    public virtual void BackToLevelsMenu(bool Discard = false)
    {

        if (GB_SessionPersists && !GB_BackFromGameDiscardsSession)
        {
            Trace.Log("GF: La Sesion NO se descarta al volver al Menu!");
        }
        else
        {
            // Unlike BackToMenu, the finished session is merged here immediately by FinishSession,
            // before the levels map loads.
            CurrentSession.FinishedSession = true;
            CurrentSession.LevelFinished = DateTime.Now;
            CurrentSession.Save();

            FinishSession();
        }
        ChangeScene(levelsMenuSceneName, GameToMenu_LoadingScreen);

    }
    #endregion

    #region Session Resolution
    public virtual void SessionDiscard(bool Store = true)
    {
        // Both paths delete the saved session file. With Store the session still enters
        // LevelHistory through StoreSession, but Profile.MergeSessionResults is skipped. Without
        // Store the session is dropped.
        DeleteSavedFile(CurrentSession.SAVE_FILE);
        if (Store)
        {
            StoreSession();

            Profile.Save();
            if (OnProfileChanged != null)
                OnProfileChanged(Profile);
        }
        else
            CurrentSession = new LevelSession(i.GB_SessionPersists);
    }

    /// <summary>
    /// Order matters here. Results are merged and shown while CurrentSession still holds the
    /// session; only then is the file deleted and the session replaced by StoreSession. The results
    /// UI appears only when fromMenu is true, the menu scene is active and noUI is false.
    /// </summary>
    public virtual void SessionDispose(bool noUI = false, bool fromMenu = false, Vector3? WinButton_Reference_Position = null)
    {
        if (CurrentSession == null)
        {
            Trace.LogError("SessionDispose no encuentra una sesión activa!.\n Abortando...");
            return;
        }

        if (!CurrentSession.FinishedSession)
        {
            Trace.LogWarning("La sesión no se marcó como terminada.");
        }
        if (!IsMenuScene && fromMenu)
        {
            Trace.LogWarning("SessionDispose debe ser llamado desde el Menu");
        }
        
        //Esta función se llama cuando se vuelve al menú y se realiza la fusión de los datos de la sesión con los del profile.
        Profile.MergeSessionResults(CurrentSession, WinButton_Reference_Position);

        //Mostrar Winning Screen
        if (fromMenu && IsMenuScene && !noUI)
        {
            if (MenuController_Template.i == null)
            {//Caemos en el caso que estemos en la escena de menú pero no en el menú: generalemente esto ocurre cuando se pulsa fuera de los botones. Es seguro no mostrar la pantalla de resultados.
                Trace.LogWarning("No se ha encontrado a MenuController!");
            }
            else
            if (CurrentSession != null)
            {
                MenuController_Template.i.ShowSessionResultsUI(CurrentSession, Profile);
            }


        }

        //Borramos la información de la escena temporal
        DeleteSavedFile(CurrentSession.SAVE_FILE);

        //Almacenamos esta sesión y borramos internamente el profile.
        StoreSession();

        //guardamos el Profile
        Profile.Save();
        if (OnProfileChanged != null)
            OnProfileChanged(Profile);
    }

	public static bool CheckIfSavedFile(string SAVE_FILE)
	{
        string savePath = Path.Combine(Application.persistentDataPath, SAVE_FILE);
		return File.Exists(savePath);
	}

	/// <summary>
	/// Paths are relative to Application.persistentDataPath; returns false when there was no file.
	/// </summary>
	public static bool DeleteSavedFile(string SAVE_FILE)
	{
        string savePath = Path.Combine(Application.persistentDataPath, SAVE_FILE);
		if (CheckIfSavedFile(SAVE_FILE))
		{
            File.Delete(savePath);
			return true;
		}
		return false;
	}

	void StoreSession()
	{
		if (Profile.LevelHistory == null)
			Profile.LevelHistory = new List<LevelProfile>();

        if (CurrentSession == null) return;
        // Finished sessions are always recorded; unfinished ones only when
        // SaveAbortedLevelsOnHistory is on. Either way CurrentSession is then replaced by a new
        // session.
        if ((!CurrentSession.FinishedSession && GB_SaveAbortedLevelsOnHistory) || CurrentSession.FinishedSession)
        {
            Profile.LevelHistory.Add(new LevelProfile(CurrentSession));
        }
        CurrentSession = new LevelSession(i.GB_SessionPersists);
        Trace.Log("GF: Session Almacenada con Exito...");
    }
    #endregion

    protected virtual void Update()
    {

        // Escape is how Unity reports the Android back button, and the editor is included so it
        // can be tried there. Listeners get whether a popup is open.
        if (Input.GetKeyDown(KeyCode.Escape))
            if (Input.GetKeyDown(KeyCode.Escape) && !NoAndroidBack)
            {
                if (Application.platform == RuntimePlatform.Android || Application.isEditor)
                {
                    if (OnAndroidBackButtonPress != null)
                        OnAndroidBackButtonPress(PopUp_Template.IsAnyPopUpActive());
                }
            }

    }


    protected virtual void SaveAndQuit()
    {
        if (CurrentSession != null)
        {
            // A persisting session is saved so it can be resumed. Otherwise it is stored in
            // history and its file deleted through SessionDiscard.
            if (GB_SessionPersists)
            {
                CurrentSession.Save();
            }
            else
            {
                SessionDiscard();
            }
        }

        if (Profile != null)
        {
            Profile.Save();
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Saving on pause as well as on quit matters on mobile, where a paused app can be killed
        // without OnApplicationQuit. A session that does not persist is kept for the resume.
        if (pause)
        {
            if (GB_SessionPersists)
                SaveAndQuit();
            else if (Profile != null)
                Profile.Save();
        }
    }

    void OnApplicationQuit()
    {
        SaveAndQuit();
    }

    void CheckDiscrepancy()
    {
        // Only a started, unfinished session is checked against the profile.
        if (CurrentSession.NewSession || CurrentSession.FinishedSession) return;

        UnlockLevelModeEnum LevelMode = GB_UnlockLevelMode;
        int IDLevel = CurrentSession.Parameters.ID;
        int IDNextLevel = Profile.GetNextLevel_ID(false);

        bool fixError = false;
        // && binds tighter than ||. This branch covers forced next-level in the levels menu, or
        // neither levels menu nor selector, and the session must then be exactly the profile's
        // next level.
        if (LevelMode == UnlockLevelModeEnum.NextLevelForced && GB_UseLevelsMenu || !GB_UseLevelsMenu && !GB_UseLevelSelector)
        {
            if (IDLevel != IDNextLevel)
            {
                fixError = true;
            }
        }
        else
        if (LevelMode == UnlockLevelModeEnum.NextLevel && GB_UseLevelsMenu || !GB_UseLevelsMenu && GB_UseLevelSelector)
        {
            // Here the session may be at or before the profile's next level, but not past it.
            if (IDLevel > IDNextLevel)
            {
                fixError = true;
            }
        }
        else
        if (LevelMode == UnlockLevelModeEnum.AllLevels && GB_UseLevelsMenu)
        {
            // With all levels unlocked, only the session's tile has to be unlocked.
            int IDTile = CurrentSession.Tile;
            if (!Profile.GetHistory_IsTileUnlocked(IDTile, gameBehaviour))
            {
                fixError = true;
            }
        }
        else
        if (LevelMode == UnlockLevelModeEnum.AfterFirst && GB_UseLevelsMenu)
        {
            int IDTile = CurrentSession.Tile;
            if (!Profile.GetHistory_IsTileUnlocked(IDTile, gameBehaviour))
            {
                fixError = true;
            }
            else
            {
                List<int> _levels = DBReader.GetLevelsAtTile(IDTile);
                // Min throws on an empty list, so every tile must list at least one level, and its
                // lowest ID must be beaten.
                int _minLevel_ID = _levels.Min();
                if (!Profile.GetHistory_IsLevelBeated(_minLevel_ID, gameBehaviour))
                {
                    fixError = true;
                }
            }
        }

        if (fixError)
        {
            Trace.Log("GF: Se encontró discrepancia de Niveles entre Perfil y Session");
            // DontFix leaves both as they are; KillSession stores the session in history without
            // merging its results.
            switch (GB_FixProfileSessionDiscrepancy)
            {
                case FixProfileSessionDiscrepancy.DontFix:
                    break;
                case FixProfileSessionDiscrepancy.MatchProfileToSession:
                    FixDiscrepancy_MatchProfile(IDLevel, IDNextLevel);
                    break;
                case FixProfileSessionDiscrepancy.KillSession:
                    Trace.Log("GF: Matando Sessión (FixDiscrepancy)");
                    SessionDiscard();
                    break;
            }
        }
    }
    
    protected virtual void FixMatchProfileToSession(int delta)
    {
        //This function has to be overwriten or it won't work.
    }
    void FixDiscrepancy_MatchProfile(int session_ID, int profile_ID)
    {
        //Profile History size is: session_LevelID - 1
        //So we have to match this value..
        int delta = session_ID - profile_ID;
        FixMatchProfileToSession(delta);
        if (delta > 0)//Añadir niveles al Profile
        {
            Trace.Log("GF: (FixDiscrepancy) Hay menos niveles en Profile de los que deberian, añadiendo...");
            for (int i = 0; i < delta; i++)
            {
                int level_ID = profile_ID + i;
                int[] data =DBReader.GetRelativeLevelAndTile(level_ID);
                Profile.LevelHistory.Add(new LevelProfile(1f, DBReader.GetLevelParameters(level_ID), data[0], data[1]));
                Trace.Log("GF: (FixDiscrepancy) Añadido nivel: " + level_ID);
            }
        }
        else
        if (delta < 0)//Remove Levels From Profile
        {
            Trace.Log("GF: (FixDiscrepancy) Hay mas niveles en Profile de los que deberian, removiendo...");
            delta = Mathf.Abs(delta);
            for (int i = 0; i < delta; i++)
            {
                int curr_LevelID = profile_ID - 1 - i;
                Profile.LevelHistory.RemoveAll(x => x.Parameters.ID == curr_LevelID);
                Trace.Log("GF: (FixDiscrepancy) Removiendo niveles: " + curr_LevelID);
            }
        }
    }
    /// <summary>
    /// Obtiene el número de niveles que contiene la base de datos.
    /// EL RESULTADO SE CACHEA, por lo que si más tarde se añaden niveles no se actualizará.
    /// </summary>
    public int NumberOfLevels
    {
        get
        {
            // -1 marks the count as not yet read; it is read once and then cached.
            if (_numberOfLevels < 0)
            {
                _numberOfLevels = DBReader.GetNumberOfLevelParameters();
            }
            return _numberOfLevels;
        }
    }
    #endregion

}
