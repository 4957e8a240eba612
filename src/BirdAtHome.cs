/*
 * Runs a simpler runner for a home scene. On start it shows an interstitial when one is loaded,
 * and it keeps horizontal speed at scrollSpeed. Taps jump while grounded, and touching
 * ObstaculoAtHome jumps automatically. Most triggers deactivate their object, so each works once.
 * Reaching the finish loads the scene for the stored level without advancing it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BirdAtHome : MonoBehaviour
{
    private bool isDead = false;
    private Rigidbody2D rb2d;
    Animator anim;
    private bool canjump = false;
    private bool canFly = false;
    public float upForce = 400;
    /// <summary>
    /// Applied by MakeJump for taps, jump pads and ObstaculoAtHome contacts alike.
    /// </summary>
    public float jumperForce = 800;
    public float lastCheckPointx;
    public float lastCheckPointy;
    bool InvertGravity = false;
    public bool salir = false;
    public float setPlayer = 1;

    // Use this for initialization
    void Start()
    {
        // The banner is hidden before the interstitial is shown.
        if(AdManager_Template.i.Interstitial_isLoaded)
        {
            AdManager_Template.i.HideBanner();
            AdManager_Template.i.Interstitial_Show();
            
        }
        rb2d = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
    }

    void BirdDie()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Unlike Bird, there is no end flag, so scrollSpeed is always enforced.
        if (rb2d.velocity.x < GameControl.instance.scrollSpeed)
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
            if (transform.position.y < 1.5)
            {
                canFly = false;
            }
            // Only the press frame counts, so holding the button gives no repeated flight pushes.
            if (Input.GetMouseButtonDown(0))
            {
                if (canjump && InvertGravity == true)
                {
                    // This uses a fixed -1600 instead of jumperForce.
                    rb2d.AddForce(new Vector2(0, -1600));
                    anim.SetTrigger("Jump");
                }
                if (canjump)
                {
                    MakeJump();
                    anim.SetTrigger("Jump");
                }
                if (canFly == true)
                {
                    rb2d.AddForce(new Vector2(0, upForce));
                    anim.SetTrigger("Jump");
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
        if (coll.gameObject.tag == "Obstaculo")
        {
            isDead = true;
            anim.Play("Die");
            BirdDie();
            GameControl.instance.BirdDied();

        }
        if (coll.gameObject.tag == "Ground")
        {
            // canjump stays true while grounded, so every tap on the ground jumps.
            canjump = true;
        }
    }

    void OnCollisionExit2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Ground")
        {
            canjump = false;
        }
    }

    public void gotocheckpoint()
    {
        // Respawns exactly at the checkpoint, without Bird's 2-unit lift.
        rb2d.transform.position = new Vector2(lastCheckPointx, lastCheckPointy);
        isDead = false;
        GameControl.instance.BirdAlive();
        anim.Play("Idle");

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("ObstaculoAtHome"))
        {
            MakeJump();
        }
        if (other.gameObject.CompareTag("PickUp"))
        {
            other.gameObject.SetActive(false);
            GameControl.instance.BirdScored();
        }
        if (other.gameObject.CompareTag("Finish"))
        {
            // Scene index is the stored level plus one. For example, with MyLevel 3, scene 4 is
            // loaded.
            SceneManager.LoadScene(PlayerPrefs.GetInt("MyLevel") + 1);
        }
        if (other.gameObject.CompareTag("CheckPoint"))
        {
            // The checkpoint is deactivated first, but its position is still read.
            other.gameObject.SetActive(false);
            lastCheckPointx = other.gameObject.transform.position.x;
            lastCheckPointy = other.gameObject.transform.position.y;

        }
        if (other.gameObject.CompareTag("Jumper"))
        {
            other.gameObject.SetActive(false);
            MakeJump();
        }
        if (other.gameObject.CompareTag("ReJumper"))
        {
            other.gameObject.SetActive(false);
            canjump = true;

        }
        if (other.gameObject.CompareTag("Flyer"))
        {
            other.gameObject.SetActive(false);
            canFly = true;
        }
        if (other.gameObject.CompareTag("Inversion"))
        {
            other.gameObject.SetActive(false);
            InvertGravity = true;

        }
        if (other.gameObject.CompareTag("NormalGravity"))
        {
            other.gameObject.SetActive(false);
            InvertGravity = false;

        }
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("ReJumper"))
        {
            other.gameObject.SetActive(false);
            canjump = false;
        }
    }
    /// <summary>
    /// Unlike Bird's MakeJump, velocity is not cleared. The push adds to current motion, and a
    /// clockwise torque impulse spins the body.
    /// </summary>
    void MakeJump()
    {

        rb2d.AddForce(new Vector2(0, jumperForce));
        GetComponent<Rigidbody2D>().AddTorque(-1.2f, ForceMode2D.Impulse);
        anim.Play("Jump");
        SoundSystem.i.PlayClipAlias("jump", false, 0, 0, null);
    }
    void CompleteStop()
    {
    }
}
