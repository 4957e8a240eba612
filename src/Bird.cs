/*
 * Drives the player runner in a level. Each frame it keeps horizontal speed at least GameControl's
 * scrollSpeed and turns taps into jumps, while physics callbacks react to tagged objects:
 * obstacles, ground, pickups, checkpoints, jump pads, gravity flips and the finish. The runner
 * dies on an obstacle hit or when CheckDead finds too little forward progress. gotocheckpoint then
 * asks AdManager_Template for a rewarded ad, and only the RewardPlayer callback respawns the
 * runner at the last checkpoint. Flags such as isDead, canjump, InvertGravity and end are written
 * by the callbacks and read by Update. WinLevel advances the stored level and loads the next
 * scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Bird : MonoBehaviour
{
    public Camera micamara;

    /// <summary>
    /// While true, Update zeroes velocity every frame and ignores input. CheckDead also stops
    /// checking.
    /// </summary>
    private bool isDead = false;
    private Rigidbody2D rb2d;
    public Animator anim;
    /// <summary>
    /// Set by ground contact or a ReJumper trigger, and cleared by leaving the ground or by
    /// spending a jump.
    /// </summary>
    private bool canjump = false;
    /// <summary>
    /// Granted by a Flyer pickup. While the button is held, it adds upForce every frame until the
    /// runner falls below y 1.5.
    /// </summary>
    private bool canFly = false;
    public float upForce = 400;
    public float jumperForce = 1200;
    public float lastCheckPointx;
    public float lastCheckPointy;
    public GameObject fondo1;
    public GameObject fondo2;
    /// <summary>
    /// Only this flag is flipped by triggers. Update turns it into gravityScale -5 or 5, and it
    /// also selects the mirrored animations and the force sign.
    /// </summary>
    bool InvertGravity = false;
    private float lastframeposition;
    public GameObject Loading;
    public GameObject ButtonVideoSeguir;
    /// <summary>
    /// When true, Obstaculo collisions do not kill. Stuck detection in CheckDead still can.
    /// </summary>
    public bool NODIE;
    public float startx;
    public float starty;
    /// <summary>
    /// The x sampled on the previous CheckDead call. The runner must exceed it by 1 unit before the
    /// next sample.
    /// </summary>
    public float CachePosition;
    /// <summary>
    /// Cleared by gotocheckpoint so the next CheckDead cycle starts by sampling instead of
    /// comparing.
    /// </summary>
    public bool firstCheck;
    /// <summary>
    /// Set by a ReJumper trigger so the next tap starts the extra jump from zero velocity.
    /// </summary>
    public bool rejump = false;
    public bool inverted = false;
    public GameObject WinPopUp;
    /// <summary>
    /// Set at the finish. It stops Update from forcing scrollSpeed back onto the runner.
    /// </summary>
    public bool end = false;
    public bool checkpointActivated = false;
    public GameObject endObject;
    /// <summary>
    /// Jump pads re-armed by RestartJumpers. Every entry needs a Collider2D and an Animator.
    /// </summary>
    public GameObject[] jumpers;

    /// <summary>
    /// Guards the timeout callback in gotocheckpoint. The failure listener clears it before
    /// stopping the coroutine.
    /// </summary>
    bool timeOutActive;
    Coroutine timeOut_Cor;

    // Use this for initialization
    void Start()
    {
        // Placeholder only; the first CheckDead call replaces it with the real x.
        CachePosition = 5;
        if (Analytics_Template.i != null)
            Analytics_Template.i.SetScene(SceneManager.GetActiveScene().name, "GameFlow");

        rb2d = GetComponent<Rigidbody2D>();
        // Gives the runner its forward speed immediately, before the first Update.
        rb2d.velocity = new Vector2(GameControl.instance.scrollSpeed, rb2d.velocity.y);

    }

    /// <summary>
    /// Stuck detection, run by InvokeRepeating every 0.2 s. The first call after a (re)start only
    /// records x; each later call requires at least 1 unit of progress since the last sample, so a
    /// runner blocked against a wall is killed. A dead runner is not checked.
    /// </summary>
    public void CheckDead()
    {
        if (isDead)
            return;
        if (!firstCheck)
        {
            CachePosition = rb2d.gameObject.transform.position.x;
            firstCheck = true;
            return;
        }
        else
        {
            if (rb2d.gameObject.transform.position.x < CachePosition + 1.0f)
            {
                isDead = true;
                if (InvertGravity == false)
                    anim.Play("Die");
                else
                    anim.Play("InverseDie");
                GameControl.instance.BirdDied();
                Camera.main.GetComponent<CameraController>().start = false;
            }
            else
                CachePosition = rb2d.gameObject.transform.position.x;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // This runs even while dead, so x speed never stays below scrollSpeed until end is set.
        // For example, with scrollSpeed 4, a velocity.x of 2.5 becomes 4, while 6 is left alone.
        // When dead, the else branch zeroes the velocity again in the same frame.
        if (rb2d.velocity.x < GameControl.instance.scrollSpeed && !end)
            rb2d.velocity = new Vector2(GameControl.instance.scrollSpeed, rb2d.velocity.y);
        if (!isDead)
        {
            if (InvertGravity == true)
            {
                rb2d.gravityScale = -5f;
            }
            if (InvertGravity == false)
            {
                rb2d.gravityScale = 5f;
            }
            // Flying ends once the runner drops below y 1.5.
            if (transform.position.y < 1.5)
            {
                canFly = false;
            }
            // GetMouseButton also matches a held button, so this block runs every frame of a long
            // press. canjump limits jumping to one per grant, but canFly keeps pushing on each
            // frame.
            if (Input.GetMouseButtonDown(0)||Input.GetMouseButton(0))
            {
                // While GameControl's rateUp is set, taps are ignored.
                if (!GameControl.instance.rateUp)
                {
                    if (rejump)
                    {
                        // This zeroes x as well. The speed check at the top of Update restores
                        // scrollSpeed on the next frame.
                        rb2d.velocity = new Vector2(0, 0);
                        rejump = false;
                    }
                    // The inverted branch clears canjump first, so the normal branch below cannot
                    // fire in the same frame.
                    if (canjump && InvertGravity == true)
                    {
                        canjump = false;
                        if (SoundSystem.i != null)
                            SoundSystem.i.PlayClipAlias("jump", false, 0, 0, null);
                        rb2d.AddForce(new Vector2(0, -upForce));
                        anim.Play("JumpInverse");
                    }
                    if (canjump)
                    {
                        if (SoundSystem.i != null)
                            SoundSystem.i.PlayClipAlias("jump", false, 0, 0, null);
                        rb2d.AddForce(new Vector2(0, upForce));
                        canjump = false;
                        anim.Play("Jump");
                    }
                    if (canFly == true)
                    {
                        rb2d.AddForce(new Vector2(0, upForce));
                    }
                }
            }
        }
        else
        {
            rb2d.velocity = Vector2.zero;
        }
    }
    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Obstaculo" && !NODIE)
        {
            isDead = true;
            if (!InvertGravity)
                anim.Play("Die");
            else
                anim.Play("InverseDie");
            GameControl.instance.BirdDied();
        }
        if (coll.gameObject.tag == "Ground")
        {
            // canjump is granted even while dead. Only the landing animation depends on being
            // alive.
            if (!isDead)
            {
                if (!InvertGravity)
                    anim.Play("Runneridle");
                else
                    anim.Play("RunnerIddleInverso");
            }
            canjump = true;
        }
    }

    void OnCollisionExit2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Ground")
        {
            // Leaving the ground removes the jump, so jumps come only from ground contact or a
            // ReJumper.
            canjump = false;
        }
    }

    public void gotocheckpoint()
    {
        GameControl.instance.addRetry();
        // Stuck checks stop here. RewardPlayer does not restart them, so StartCheckingDead must
        // run again.
        CancelInvoke("CheckDead");
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // GameObject.Find looks the object up by name at call time.
            GameObject.Find("Button").SetActive(false);
        }

        
        if (AdManager_Template.i != null)
        {
            if (AdManager_Template.i.Rewarded_IsLoaded)
            {
                Lanzarewarded();
            }
            else
            {
                // Any earlier timeout is stopped first, so only one is pending at a time.
                if (timeOut_Cor != null)
                {
                    timeOutActive = false;
                    StopCoroutine(timeOut_Cor); timeOut_Cor = null;
                }

                timeOutActive = true;
                // If neither ad event arrives within 5 seconds, the listeners are dropped and
                // Loading is hidden. No respawn happens in that case.
                timeOut_Cor = StartCoroutine(_waitFor(5f, () =>
                {
                    //en este punto ha pasado el tiempo que hay y no ha recibido respuesta de ningun evento
                    if (timeOutActive)
                    {
                        AdManager_Template.i.OnRewarded_Loaded -= OnRewardedLoadedListener;
                        AdManager_Template.i.OnRewarded_FailedToLoad -= OnRewardedFailedtoLoad_Listener;

                        if (Loading != null)
                            Loading.SetActive(false);
                        timeOutActive = true;
                    }
                }));

                // Removing before adding keeps each listener subscribed once, however often
                // gotocheckpoint runs.
                AdManager_Template.i.OnRewarded_FailedToLoad -= OnRewardedFailedtoLoad_Listener;
                AdManager_Template.i.OnRewarded_FailedToLoad += OnRewardedFailedtoLoad_Listener;
                AdManager_Template.i.OnRewarded_Loaded -= OnRewardedLoadedListener;
                AdManager_Template.i.OnRewarded_Loaded += OnRewardedLoadedListener;

                LoadAdResponse response = AdManager_Template.i.Rewarded_LoadAd();
                Debug.Log("lo que esta mostrando en el enum es en el bird" + response);
            }

        }
        // Runs whether or not an ad was requested, so the next CheckDead call only samples x.
        firstCheck = false;
    }

    /// <summary>
    /// On load failure both listeners are dropped, the loading indicator hidden and the timeout
    /// cancelled; the respawn simply does not happen.
    /// </summary>
    private void OnRewardedFailedtoLoad_Listener()
    {
        AdManager_Template.i.OnRewarded_FailedToLoad -= OnRewardedFailedtoLoad_Listener;
        AdManager_Template.i.OnRewarded_Loaded -= OnRewardedLoadedListener;
        if (Loading != null)
            Loading.SetActive(false);

        if (timeOut_Cor != null)
        {
            timeOutActive = false;
            StopCoroutine(timeOut_Cor); timeOut_Cor = null;
        }
    }


    /// <summary>
    /// Once the ad loads, both load listeners are removed, so a later load event cannot show a
    /// second ad. The ad is then shown.
    /// </summary>
    private void OnRewardedLoadedListener()
    {
        if (Loading != null)
            Loading.SetActive(false);

        AdManager_Template.i.OnRewarded_FailedToLoad -= OnRewardedFailedtoLoad_Listener;
        AdManager_Template.i.OnRewarded_Loaded -= OnRewardedLoadedListener;

        Lanzarewarded();
    }

    void Lanzarewarded()
    {
        // Handlers are attached before Rewarded_Show, so events raised during the show are caught.
        AdManager_Template.i.OnRewarded_Closed -= OnRewardedClosed_Listener;
        AdManager_Template.i.OnRewarded_Closed += OnRewardedClosed_Listener;

        AdManager_Template.i.OnRewarded_Rewarded -= RewardPlayer;
        AdManager_Template.i.OnRewarded_Rewarded += RewardPlayer;

        AdManager_Template.i.Rewarded_Show();
    }

    /// <summary>
    /// Only this handler is dropped. RewardPlayer stays attached, and the next Lanzarewarded
    /// removes and re-adds it, so it is never attached twice.
    /// </summary>
    private void OnRewardedClosed_Listener()
    {
        AdManager_Template.i.OnRewarded_Closed -= OnRewardedClosed_Listener;
    }

    /// <summary>
    /// Respawn path for a watched rewarded ad. It fires the one-time rewarded analytics event and
    /// moves the runner 2 units above the last checkpoint. It then re-arms the jump pads, revives
    /// the runner with normal gravity and shows the countdown popup.
    /// </summary>
    void RewardPlayer(string type, double amount)
    {
        AdManager_Template.i.OnRewarded_Rewarded -= RewardPlayer;
        
        //Han visto el video le vuelvo a lanzar!
        if (!GameFlow_Template.i.Profile.EventRewarded)
        {
            GameFlow_Template.i.Profile.EventRewarded = true;
            Analytics_Template.i.RewardedReached();
        }

        GameControl.instance.NOADS();
        CancelInvoke("CheckDead");
        rb2d.transform.position = new Vector2(lastCheckPointx, lastCheckPointy + 2);
        // Restarting the progress baseline at the respawn x keeps the new position from being
        // compared with the old one.
        CachePosition = rb2d.gameObject.transform.position.x;
        RestartJumpers();
        isDead = false;
        GameControl.instance.BirdAlive();
        anim.Play("Idle");
        if (InvertGravity)
            InvertGravity = false;
        GameControl.instance.ShowCountDownPopUp();
    }
    /// <summary>
    /// Same respawn as RewardPlayer, without the ad, analytics, CheckDead cancel or countdown.
    /// </summary>
    public void TestcheckPoint()
    {
        RestartJumpers();
        rb2d.transform.position = new Vector2(lastCheckPointx, lastCheckPointy + 2);
        CachePosition = rb2d.gameObject.transform.position.x;
        isDead = false;
        GameControl.instance.BirdAlive();
        anim.Play("Idle");
        if (InvertGravity)
            InvertGravity = false;
    }

    /// <summary>
    /// Re-enables the jump pads that triggers disabled and resets their animation, so they fire
    /// again after a respawn.
    /// </summary>
    public void RestartJumpers()
    {
        for (int i = 0; i < jumpers.Length; i++)
        {
            jumpers[i].GetComponent<Collider2D>().enabled = true;
            jumpers[i].GetComponent<Animator>().Play("idle");
        }
    }


    /// <summary>
    /// Runs act once after time seconds. StopCoroutine before then skips act entirely.
    /// </summary>
    IEnumerator _waitFor(float time, System.Action act)
    {
        yield return new WaitForSeconds(time);
        if (act != null) act();
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("PickUp"))
        {
            other.gameObject.SetActive(false);
            GameControl.instance.BirdScored();
        }
        // The finish freezes the run for good. It stops the velocity, sets end, parents the runner
        // to the finish object, hides its sprite and collider, and stops stuck checks. The win
        // popup takes over from there.
        if (other.gameObject.CompareTag("Finish"))
        {
            if (Analytics_Template.i != null)
                Analytics_Template.i.Game();
            //analytics
            backgroundMusicController.i.MusicBackground.volume = 0.0f;
            backgroundMusicController.i.PauseMusic();
            SoundSystem.i.PlayClipAlias("finish", false, 0, 0, null);
            other.GetComponent<finishController>().ChangeatPick();
            Camera.main.GetComponent<CameraController>().start = false;
            WinPopUp.SetActive(true);
            rb2d.velocity = new Vector2(0, 0);
            end = true;
            transform.SetParent(other.transform);
            GameObject obj = Instantiate(endObject, other.transform);
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.GetComponentInChildren<Animator>().Play("end");
            gameObject.GetComponentInChildren<SpriteRenderer>().enabled = false;
            gameObject.GetComponentInChildren<Collider2D>().enabled = false;
            CancelInvoke("CheckDead");
        }
        if (other.gameObject.CompareTag("CheckPoint"))
        {
            GameControl.instance.checkPointReached = true;
            other.GetComponent<CheckPointController>().Checked();
            // The collider is disabled so each checkpoint records its position only once.
            other.gameObject.GetComponent<Collider2D>().enabled = false;
            if (SoundSystem.i != null)
                SoundSystem.i.PlayClipAlias("checkPoint", false, 0, 0, null);
            checkpointActivated = true;
            lastCheckPointx = other.gameObject.transform.position.x;
            lastCheckPointy = other.gameObject.transform.position.y;
        }
        if (other.gameObject.CompareTag("Jumper"))
        {
            // The pad's PolygonCollider2D is switched off so it boosts only once until
            // RestartJumpers.
            other.GetComponent<PolygonCollider2D>().enabled = false;
            other.GetComponent<Animator>().Play("Jump");
            anim.Play("Jump");
            Debug.Log("estoy chocando con el jumper");
            if (SoundSystem.i != null)
                SoundSystem.i.PlayClipAlias("jumper", false, 0, 0, null);
            MakeJump();
        }
        if (other.gameObject.CompareTag("ReJumper"))
        {
            if (SoundSystem.i != null)
                SoundSystem.i.PlayClipAlias("rejump", false, 0, 0, null);
            canjump = true;
            rejump = true;
        }
        if (other.gameObject.CompareTag("Flyer"))
        {
            other.gameObject.SetActive(false);
            canFly = true;
        }
        // Only the flag changes here. gravityScale flips on the next Update.
        if (other.gameObject.CompareTag("Inversion"))
        {
            InvertGravity = true;
            if (SoundSystem.i != null)
                SoundSystem.i.PlayClipAlias("invert", false, 0, 0, null);
            anim.Play("InverGravity");
        }
        if (other.gameObject.CompareTag("NormalGravity"))
        {
            InvertGravity = false;
            anim.Play("NormalGravity");
            Debug.Log("gravedad normal");
            if (SoundSystem.i != null)
                SoundSystem.i.PlayClipAlias("invertDown", false, 0, 0, null);
        }
    }

    /// <summary>
    /// Advances the stored level, wrapping to 0 (the first level) once it reaches 11, then loads
    /// scene index level + 1.
    /// </summary>
    public void WinLevel()
    {
        // For example, with MyLevel 3 and 6 retries, 4 is stored and scene 15 is loaded. With
        // MyLevel 10, the value wraps to 0 and scene 1 is loaded.
        int actuallvl = PlayerPrefs.GetInt("MyLevel");
        actuallvl += 1;
        if (actuallvl >= 11)
        {
            actuallvl = 0;
            PlayerPrefs.SetInt("MyLevel", 0);
        }
        else
        {
            PlayerPrefs.SetInt("MyLevel", actuallvl);
        }
        Debug.Log("Antes de cargar compruebo cuanto vale" + GameControl.instance.GetRetry() + "y además el valor del nivel es " + actuallvl);
        // After more than 5 retries on an early level, the scene loaded is shifted by 10 and the
        // profile marked Easy; only the scene changes, not the stored level. The first level has
        // no easy variant.
        if (GameControl.instance.GetRetry() > 5 && actuallvl > 0 && actuallvl < 5)
        {
            actuallvl += 10;
            GameFlow_Template.i.Profile.Easy = true;
        }
        // Level-reached analytics fires once per profile, on the stored level.
        if (PlayerPrefs.GetInt("MyLevel") >= Constants.lvlToreach && !GameFlow_Template.i.Profile.EventLevel)
        {
            if (Analytics_Template.i != null)
                Analytics_Template.i.LevelReached();
            GameFlow_Template.i.Profile.EventLevel = true;
        }
        backgroundMusicController.i.RandomMusic();
        SceneManager.LoadScene(actuallvl + 1);
    }

    /// <summary>
    /// Velocity is zeroed before the push, so the boost height does not depend on current fall
    /// speed. The sign follows the gravity direction.
    /// </summary>
    void MakeJump()
    {
        if (InvertGravity)
        {
            rb2d.velocity = new Vector2(0, 0);
            rb2d.AddForce(new Vector2(0, -1 * jumperForce));
        }
        else
        {
            rb2d.velocity = new Vector2(0, 0);
            rb2d.AddForce(new Vector2(0, jumperForce));
        }
    }
    /// <summary>
    /// Each call schedules another repeating CheckDead. Callers cancel it with
    /// CancelInvoke("CheckDead").
    /// </summary>
    public void StartCheckingDead()
    {
        InvokeRepeating("CheckDead", 1, 0.2f);  //1s delay, repeat every 0.2s
    }

}
