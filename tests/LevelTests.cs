/*
 * Plays Level1 by tapping at set x positions of the bird, then checks heights, panels, the
 * animator state, scores and scene changes. The tests cover a full run through the level's pieces
 * to the finish, death at the wall with the video offline, the stuck check and the checkpoint
 * respawn, WinLevel's choice of next scene, and the camera and coins. Every threshold is a world
 * position or a time in Level1's layout, so moving anything in that scene changes what these tests
 * expect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// This checks activeSelf, not activeInHierarchy.
    /// </summary>
    static bool Active(string name) { return Find(name).activeSelf; }
    static Bird Bird { get { return Find("Bird").GetComponent<Bird>(); } }

    /// <summary>Runs until the bird reaches x and returns the highest y on the way.</summary>
    static float PeakUntil(float x)
    {
        // It starts at MinValue so that the first sample replaces it.
        float peak = float.MinValue;
        // The condition records y as a side effect. RunUntil calls it before each Step and once
        // more at the end, so every frame up to reaching x is sampled.
        Assert.True(RunUntil(() => { peak = Math.Max(peak, BirdPosition.y); return BirdPosition.x >= x; }, 20), "the bird did not reach x " + x);
        return peak;
    }

    [Fact]
    public void LevelOneIsPlayedThroughToTheNextLevel()
    {
        PlayLevel(1);
        // The tap at 10.5 clears the wall, which otherwise kills the bird between x 12 and 14.
        // tapPeak keeps the plain jump's height as the baseline for the spring and the Flyer.
        TapAt(10.5f);
        float tapPeak = PeakUntil(16);
        Assert.False(Active("GameOverPanel"));
        Assert.Equal("2", Find("Score").GetComponent<Text>().text);
        Assert.True(PeakUntil(28) > tapPeak + 1, "the spring launches higher than a tap jump");

        // The checkpoint text appears near x 32 and hides after about half a second.
        Assert.True(RunUntil(() => Active("TextoCheckPoint"), 1));
        Assert.InRange(BirdPosition.x, 31, 33);
        float shown = Time.time;
        Assert.True(RunUntil(() => !Active("TextoCheckPoint"), 1));
        Assert.InRange(Time.time - shown, 0.45f, 0.6f);

        // The second tap comes after the ReJumper, and within 0.2 s it must raise the bird by more
        // than a unit while it is in the air.
        TapAt(38.5f);
        TapAt(40.3f);
        float y = BirdPosition.y;
        EngineHost.Run(0.2f);
        Assert.True(BirdPosition.y > y + 1, "a tap after the ReJumper jumps again in the air");

        // The tap at 52.4 takes the Flyer, which then deactivates. Holding the pointer afterwards
        // must lift the bird more than 2 units above tapPeak within half a second.
        TapAt(52.4f);
        Assert.True(RunUntil(() => !Active("Flyer"), 1));
        EngineHost.PointerDown();
        Assert.True(RunUntil(() => BirdPosition.y > tapPeak + 2, 0.5f), "holding after the Flyer lifts the bird");
        EngineHost.PointerUp();

        // The bird must be high at x 70 and low at x 82, without dying in between.
        Assert.True(RunUntil(() => BirdPosition.x >= 70, 3));
        Assert.True(BirdPosition.y > 7, "inverted gravity holds the bird at the ceiling");
        Assert.True(RunUntil(() => BirdPosition.x >= 82, 3));
        Assert.True(BirdPosition.y < 1, "normal gravity brings it back down");
        Assert.False(Active("GameOverPanel"));

        // One Step after WinPopUp appears, the score shows 3 and the level number shows 1. The
        // clock is about half full after 2 s. The scene is still Level1 at 3.7 s and Level2 by 4.3
        // s, with MyLevel stored as 1.
        Assert.True(RunUntil(() => Active("WinPopUp"), 3));
        EngineHost.Step();
        Assert.Equal("3", Find("Score").GetComponent<Text>().text);
        Assert.Equal("1", Find("LevelNumber").GetComponent<Text>().text);
        AudioSource music = Find("BackgroundMusic").GetComponent<AudioSource>();
        Assert.False(music.isPlaying, "the finish pauses the music");
        Image clock = Find("Clock").GetComponent<Image>();
        EngineHost.Run(2);
        Assert.InRange(clock.fillAmount, 0.4f, 0.6f);
        EngineHost.Run(1.7f);
        Assert.Equal("Level1", ActiveScene);
        Assert.True(RunUntil(() => ActiveScene == "Level2", 0.6f));
        Assert.Equal(1, PlayerPrefs.GetInt("MyLevel"));
        Assert.True(music.isPlaying, "the next level's music plays");
    }

    [Fact]
    public void WithoutATapTheWallKillsAndOfflineTheVideoButtonIsHidden()
    {
        // The network is cut before the level loads, so the video has nothing to load.
        EngineHost.SetReachability(NetworkReachability.NotReachable);
        PlayLevel(1);
        // With no tap the wall kills the bird, and one more second confirms the panel, the Die
        // state and the video Button.
        Assert.True(RunUntil(() => Active("GameOverPanel"), 5));
        EngineHost.Run(1);
        Assert.InRange(BirdPosition.x, 12, 14);
        Assert.Equal("Die", Bird.anim.CurrentStateName);
        Assert.True(Active("Button"));

        Vector3 dead = BirdPosition;
        Find("Loading").SetActive(true); // as the video button shows it
        // Offline, the video request hides Button and Loading and leaves the bird dead at the same
        // position for 6 s. The death is logged only once.
        Bird.gotocheckpoint();
        Assert.False(Active("Button"));
        EngineHost.Run(6);
        Assert.Equal(dead, BirdPosition);
        Assert.True(Active("GameOverPanel"));
        Assert.Equal("Die", Bird.anim.CurrentStateName);
        Assert.False(Active("Loading"), "the failed load hides the loading indicator");
        Assert.Single(Log.FindAll(l => l == "GAME: El jugador ha muerto"));
    }

    [Fact]
    public void AStallIsKilledByTheStuckCheckAndTheVideoRespawnsAtTheCheckpoint()
    {
        PlayLevel(1);
        // Only the wall is jumped. With no tap near 38.5 the bird stalls at x 43.5 to 44, where
        // the stuck check kills it within a second.
        TapAt(10.5f);
        Collider2D spring = Find("Jumper").GetComponent<Collider2D>();
        Assert.True(RunUntil(() => BirdPosition.x >= 43.5f, 10));
        Assert.False(Active("GameOverPanel"));
        Assert.True(RunUntil(() => Active("GameOverPanel"), 1), "the stalled bird is killed");
        Assert.InRange(BirdPosition.x, 43.5f, 44);
        Assert.Equal("Die", Bird.anim.CurrentStateName);
        // The Jumper's collider is off after the death and is enabled again by the respawn.
        Assert.False(spring.enabled);

        // One Step after the respawn the bird is just past x 32 and above y 3, with the countdown
        // shown and one retry counted.
        Bird.gotocheckpoint();
        EngineHost.Step();
        Assert.InRange(BirdPosition.x, 32, 32.2f);
        Assert.True(BirdPosition.y > 3, "respawned above the checkpoint");
        Assert.False(Active("GameOverPanel"));
        Assert.True(Active("CountDown"));
        Assert.True(spring.enabled);
        Assert.Equal(1, GameControl.instance.GetRetry());
        // For 2.9 s the bird holds its position under the countdown. Within 0.2 s more the
        // countdown hides, the bird runs again and stalls at the same spot.
        EngineHost.Run(2.9f);
        Assert.True(Active("CountDown"));
        Assert.False(Active("GameOverPanel"));
        Assert.InRange(BirdPosition.x, 32, 32.2f);
        Assert.True(RunUntil(() => !Active("CountDown"), 0.2f));
        Assert.True(RunUntil(() => Active("GameOverPanel"), 3), "the bird runs on and the stuck checks restart after the countdown");
        Assert.InRange(BirdPosition.x, 43.5f, 44);
    }

    [Fact]
    public void WinLevelWrapsAt11AndLoadsTheEasyVariantAfterManyRetriesOnEarlyLevels()
    {
        PlayLevel(1);
        // Sets MyLevel, calls addRetry the given number of times, wins, and expects the named
        // scene within 0.5 s.
        Action<int, int, string> win = (myLevel, retries, scene) =>
        {
            PlayerPrefs.SetInt("MyLevel", myLevel);
            for (int n = 0; n < retries; n++) GameControl.instance.addRetry();
            Bird.WinLevel();
            Assert.True(RunUntil(() => ActiveScene == scene, 0.5f), scene + " was not loaded");
        };
        // MyLevel 4 becomes 5 and loads Level6, and Easy stays false.
        win(4, 6, "Level6");
        Assert.Equal(5, PlayerPrefs.GetInt("MyLevel"));
        Assert.False(GameFlow.i.Profile.Easy);
        win(0, 5, "Level2");
        Assert.False(GameFlow.i.Profile.Easy);
        // Unlike the earlier wins, this one sets Easy and loads Level13 while MyLevel still
        // advances from 1 to 2.
        win(1, 6, "Level13");
        Assert.Equal(2, PlayerPrefs.GetInt("MyLevel"));
        Assert.True(GameFlow.i.Profile.Easy);
        // MyLevel 10 wraps to 0 and loads Level1.
        win(10, 6, "Level1");
        Assert.Equal(0, PlayerPrefs.GetInt("MyLevel"));
    }

    [Fact]
    public void CameraFollowsTheBirdAndAJumpedCoinSpinsAndIsRemovedOffScreen()
    {
        PlayLevel(1);
        GameObject coin = Find("Coin");
        // After the tap at 3.5 the coin's z rotation grows by exactly 90 degrees in 0.5 s.
        TapAt(3.5f);
        float z = coin.transform.eulerAngles.z;
        EngineHost.Run(0.5f);
        Assert.Equal(90, coin.transform.eulerAngles.z - z, 0);
        // The camera's x matches the bird's x to 3 decimals, while its y stays at 3.2 even though
        // the bird is above 2.
        Transform cam = Camera.main.transform;
        Assert.Equal(BirdPosition.x, cam.position.x, 3);
        Assert.Equal(3.2f, cam.position.y, 3);
        Assert.True(BirdPosition.y > 2);
        TapAt(10.5f);
        Assert.True(RunUntil(() => BirdPosition.x >= 13.5f, 2));
        // A Unity Object converts to false once destroyed. The coin still exists at x 13.5 and is
        // destroyed within 1.5 s after that.
        Assert.True(coin, "still on screen");
        Assert.True(RunUntil(() => !coin, 1.5f), "off screen it is destroyed");
        Assert.Equal(BirdPosition.x, cam.position.x, 3);
        // Jumping over the coin does not score it.
        Assert.Equal("0", Find("Score").GetComponent<Text>().text);
    }
}
