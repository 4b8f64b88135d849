/*
 * The emperor building that enemies march toward. It sells kid archers to the player standing in
 * its trigger and takes damage from enemies. Start activates one kid object per archer already
 * counted in gameController.kidArchers. Each Build press in LateUpdate, while the player is
 * inside, not paused and not maxed, pays upgradeCost, raises the count and activates the next kid,
 * up to three. Hits go through MakeEmperorDamage to GAMEController.SetHealth, with a short hurt
 * animation.
 */
using UnityEngine;

public class EmperorController : MonoBehaviour
{
    public GAMEController gameController;

    private Animator anim;
    private AudioSource aud;
    public AudioClip[] sounds;
    public AudioClip[] Kidsounds;
    public GameObject healthObj;
    public Animator hAnim;
    public GameObject[] kids;
    public BuildingsSign bSign;
    public string signTitle;
    private string signText2;
    /// <summary>
    /// Price of one kid archer; SetSignText puts it on the sign.
    /// </summary>
    private int upgradeCost = 5;
    private bool maxed;
    private bool playerInside;
    private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        anim = GetComponent<Animator>();
        hAnim = healthObj.GetComponent<Animator>();
        aud = GetComponent<AudioSource>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        SetSignText();
    }

    private void Start()
    {
        // kids needs at least as many entries as kidArchers, and three entries for the cap.
        for (int i = 0; i < gameController.kidArchers; i++)
        {
            kids[i].SetActive(true);
        }
        if (gameController.kidArchers >= 3)
        {
            maxed = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            // When maxed, entering shows the maxed sign and leaves playerInside false, so
            // LateUpdate never buys.
            if (!maxed)
            {
                gameController.BuildKey.SetActive(true);
                gameController.TrainKey.SetActive(false);
                playerInside = true;
                bSign.SetTitle(signTitle, signText2);
            }
            else
            {
                gameController.BuildKey.SetActive(false);
                gameController.TrainKey.SetActive(false);
                bSign.SetTitle("Emperor", "  MAXED");
            }
        }
    }

    private void LateUpdate()
    {
        if (gameController.player.pControls.Build.WasPressed && playerInside && !maxed && !gameController.player.paused)
        {
            // Buys when coins cover the cost: 5 coins against a cost of 5 succeeds, while 4 plays
            // the no-money sound.
            if (gameController.coins - upgradeCost >= 0f)
            {
                gameController.PlayBuildingUpgrade();
                gameController.kidArchers++;
                // The count was just raised, so count - 1 is the new kid's index; with one archer
                // already bought, this activates kids[1].
                kids[gameController.kidArchers - 1].SetActive(true);
                if (gameController.kidArchers >= 3)
                {
                    maxed = true;
                }
                gameController.PayCoins(upgradeCost);
                aud.PlayOneShot(Kidsounds[0]);
            }
            else
            {
                gameController.PlayNoMoneySound();
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (!collision.CompareTag("Player")) return;
        gameController.BuildKey.SetActive(false);
        gameController.TrainKey.SetActive(false);
        bSign.SetTitle(string.Empty, string.Empty);
        playerInside = false;
    }

    public void MakeEmperorDamage(float damage)
    {
        hAnim.Play("TakeDamageEffect");
        gameController.SetHealth(damage);
        anim.SetBool("hurt", true);
        Invoke("ReturnState", 0.09f);
        // Random.Range with int arguments excludes its upper bound, so only sounds[0] or sounds[1]
        // is played.
        aud.PlayOneShot(sounds[Random.Range(0, 2)]);
    }

    public void ReturnState()
    {
        anim.SetBool("hurt", false);
    }

    public void SetSignText()
    {
        signTitle = "Emperor ";
        signText2 = "Upgrade <sprite=0>" + upgradeCost + "\n\n";
    }

    /// <summary>
    /// Tints the sprite cyan for 3 s; UnFreeze then sets a light grey rather than white.
    /// </summary>
    public void Freeze()
    {
        spriteRenderer.color = new Color(0.476f, 0.97f, 1f);
        Invoke("UnFreeze", 3f);
    }

    public void UnFreeze()
    {
        spriteRenderer.color = new Color(0.85f, 0.85f, 0.85f);
    }
}
