/*
 * Checks the menu through its components. It covers the runner that loads a level, the sound
 * button and the music that alternates from start to start, the debug buttons, the privacy pop-up,
 * the language setting, and the analytics calls that the log traces into the Java bridge.
 * StartAgain quits and boots again on the same save folder, so every check after it reads stored
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// This looks up any component type, not only buttons, on the named object.
    /// </summary>
    static T Button<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }
    static AudioSource Music { get { return Button<AudioSource>("BackgroundMusic"); } }

    void StartAgain()
    {
        EngineHost.Quit();
        Restart();
        BootToMenu();
        // The menu gets 0.2 s of frames before anything is checked.
        EngineHost.Run(0.2f);
    }

    [Fact]
    public void TheMenuRunnerJumpsItsObstaclesAndItsFinishLoadsTheLevelAfterTheStoredOne()
    {
        BootToMenu();
        debugLevel level = Button<debugLevel>("DebugLevel");
        // Two LevelUps store MyLevel 2. The runner's finish then loads Level3, and no death is
        // logged on the way.
        level.LevelUp();
        level.LevelUp();
        Assert.Equal("2", level.LevelText.text);
        Assert.True(RunUntil(() => ActiveScene != "Menu", 10), "the runner did not reach its finish");
        Assert.Equal("Level3", ActiveScene);
        Assert.DoesNotContain("GAME: El jugador ha muerto", Log);
    }

    [Fact]
    public void TheSoundButtonMutesAndTheMusicAlternatesOverStarts()
    {
        BootToMenu();
        EngineHost.Run(0.2f);
        buttonSoundHome sound = Button<buttonSoundHome>("SoundButton");
        Assert.Equal("music0", Music.clip.name);
        Assert.True(Music.isPlaying);
        Assert.Equal("SoundOn", sound.SoundImage.sprite.name);
        // Muting stores Sound = 1 and sets the music, both master volumes and the sound source to
        // 0. Unmuting stores 0 and sets the volumes back to 1.
        sound.ChangeSound();
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.Equal(0, Music.volume);
        Assert.Equal(0, SoundSystem.i.MasterSoundVolume);
        Assert.Equal(0, SoundSystem.i.MasterMusicVolume);
        Assert.Equal(0, Button<AudioSource>("SoundSource").volume);
        Assert.Equal("SoundOff", sound.SoundImage.sprite.name);

        // The mute survives a start, and the clip goes from music0 to music1 and back to music0 on
        // the next start.
        StartAgain();
        sound = Button<buttonSoundHome>("SoundButton");
        Assert.Equal("music1", Music.clip.name);
        Assert.Equal("SoundOff", sound.SoundImage.sprite.name);
        Assert.Equal(0, Music.volume);
        Assert.Equal(0, SoundSystem.i.MasterSoundVolume);
        sound.ChangeSound();
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.Equal(1, Music.volume);
        Assert.Equal(1, SoundSystem.i.MasterSoundVolume);
        Assert.Equal(1, SoundSystem.i.MasterMusicVolume);
        Assert.Equal("SoundOn", sound.SoundImage.sprite.name);

        StartAgain();
        Assert.Equal("music0", Music.clip.name);
    }

    [Fact]
    public void DebugButtonsFlipTheAdsProfileAndMoveTheStoredLevel()
    {
        BootToMenu();
        debugAds ads = Button<debugAds>("DebugAds");
        // Each call flips Profile.Debug and swaps the sprite to match.
        ads.ChangeAdsConfig();
        Assert.True(GameFlow.i.Profile.Debug);
        Assert.Equal("DebugOn", ads.ImageChange.sprite.name);
        ads.ChangeAdsConfig();
        Assert.False(GameFlow.i.Profile.Debug);
        Assert.Equal("DebugOff", ads.ImageChange.sprite.name);

        debugLevel level = Button<debugLevel>("DebugLevel");
        // Up, up, down leaves MyLevel and its text at 1.
        level.LevelUp();
        level.LevelUp();
        level.LevelDown();
        Assert.Equal(1, PlayerPrefs.GetInt("MyLevel"));
        Assert.Equal("1", level.LevelText.text);
    }

    [Fact]
    public void ThePrivacyButtonAsksConsentAgainAndKeepsTheNewAnswer()
    {
        BootToMenu();
        Button<privacityButton>("PrivacyButton").UpdateGDPR();
        PopUp popUp = Button<PopUp>("PopUp");
        Assert.True(popUp.gameObject.activeSelf);
        popUp.Decline();
        Assert.False(popUp.gameObject.activeSelf);
        Assert.Equal(GDPRAnswerEnum.Declined, GameFlow.i.Profile.GDPRAnswer);

        StartAgain();
        // Log spans both runs, so the two shows are the first boot and the privacy button. The
        // stored Declined answer is not asked again.
        Assert.Equal(2, Log.FindAll(l => l == "PopUp: Mostrando GDPR").Count);
        Assert.Equal(GDPRAnswerEnum.Declined, GameFlow.i.Profile.GDPRAnswer);
    }

    [Fact]
    public void TheSettingsPanelChangesAndKeepsTheLanguage()
    {
        BootToMenu();
        // The language is given by its name. The chosen button is set to alpha 1 and the other to
        // 0.4.
        Button<SettingsPanelController>("SettingsPanel").ChangeLanguage("Spanish");
        Assert.Equal(SystemLanguage.Spanish, GameFlow.i.Profile.Settings.ChosenLanguage);
        Assert.Equal(SystemLanguage.Spanish, Localization.CurrentLanguage);
        Assert.Equal(1f, Button<CanvasGroup>("SpanishButton").alpha);
        Assert.Equal(0.4f, Button<CanvasGroup>("EnglishButton").alpha);

        StartAgain();
        Assert.Equal(SystemLanguage.Spanish, Localization.CurrentLanguage);
    }

    [Fact]
    public void AnalyticsEventsReachTheAndroidBridge()
    {
        BootToMenu();
        const string Java = "Java: com.crashlytics.android.answers.";
        // The Answers instance is fetched once per run.
        Assert.Single(Log.FindAll(l => l == Java + "Answers.getInstance()"));
        // The SetScene event must be followed by exactly its two attributes and then the logCustom
        // call.
        int start = Log.IndexOf("Java: new com.crashlytics.android.answers.CustomEvent(SetScene)");
        Assert.True(start >= 0, "no SetScene event");
        Assert.Equal(new[] { Java + "CustomEvent.putCustomAttribute(Source, GameFlow)", Java + "CustomEvent.putCustomAttribute(Scene, Menu)",
            Java + "Answers.logCustom(com.crashlytics.android.answers.CustomEvent)" }, Log.GetRange(start + 1, 3));
        // Every CustomEvent that is created is also logged, because the two counts are equal.
        Assert.Equal(Log.FindAll(l => l.StartsWith("Java: new com.crashlytics.android.answers.CustomEvent(")).Count,
            Log.FindAll(l => l.StartsWith(Java + "Answers.logCustom(")).Count);
    }
}
