using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Per-scene controller of the runner: scroll speed, score, the game-over panel with its video
/// offer, the respawn countdown and the retry count.
/// </summary>
public class GameControl : MonoBehaviour
{
    public static GameControl instance;

    // Bird.CheckDead needs more than 1 unit of progress every 0.2 s.
    public float scrollSpeed = 6f;
    // True while a pop-up is over the level: taps don't jump.
    public bool rateUp;
    public bool checkPointReached;

    public Bird bird;
    public GameObject gameOverPanel;
    public Text scoreText;
    public GameObject countDownPopUp;
    public Text countDownText;

    int score;
    int retries;
    Coroutine countDown;

    void Awake()
    {
        // One per scene: each scene's controller takes over.
        instance = this;
    }

    void Start()
    {
        if (bird != null)
            bird.StartCheckingDead();
    }

    public void BirdScored()
    {
        score++;
        if (scoreText != null)
            scoreText.text = score.ToString();
    }

    public void BirdDied()
    {
        Trace.Log("GAME: El jugador ha muerto");
        if (gameOverPanel != null)
            gameOverPanel.SetActive(true);
    }

    public void BirdAlive()
    {
        if (gameOverPanel != null)
            gameOverPanel.SetActive(false);
    }

    public void addRetry()
    {
        retries++;
    }

    public int GetRetry()
    {
        return retries;
    }

    /// <summary>
    /// Hides the panel's video offer (its child "Button") once the video was watched.
    /// </summary>
    public void NOADS()
    {
        if (gameOverPanel == null)
            return;
        for (int n = 0; n < gameOverPanel.transform.childCount; n++)
        {
            Transform child = gameOverPanel.transform.GetChild(n);
            if (child.gameObject.name == "Button")
                child.gameObject.SetActive(false);
        }
    }

    public void ShowCountDownPopUp()
    {
        if (countDown != null)
            StopCoroutine(countDown);
        countDown = StartCoroutine(_countDown());
    }

    /// <summary>
    /// 3, 2, 1 a real second each with taps blocked and the game's time stopped, then time runs
    /// again and the stuck checks start again.
    /// </summary>
    IEnumerator _countDown()
    {
        rateUp = true;
        Time.timeScale = 0;
        if (countDownPopUp != null)
            countDownPopUp.SetActive(true);
        for (int n = 3; n > 0; n--)
        {
            if (countDownText != null)
                countDownText.text = n.ToString();
            yield return new WaitForSecondsRealtime(1f);
        }
        if (countDownPopUp != null)
            countDownPopUp.SetActive(false);
        Time.timeScale = 1;
        rateUp = false;
        countDown = null;
        if (bird != null)
            bird.StartCheckingDead();
    }
}
