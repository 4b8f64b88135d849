/*
 * Controls a mill with four levels described by the mills table. While the player stands in its
 * trigger, pressing Build pays the next level's cost and starts a timed build. After buildTime,
 * Upgrade applies the new level through SetMill, which also raises soldier health through the game
 * controller. The trigger handlers show the build key and the sign text, and hide them on exit.
 * Level 3 is the top: once reached, the mill is marked maxed and shows MAXED instead of a price.
 */
using UnityEngine;

public class MillController : MonoBehaviour
{
    private bool playerInside;
    public int typeId = 9;
    public int cost = 20;
    public int level = 0;
    private SpriteRenderer spriteRenderer;
    public bool upgrading = false;
    private Mill mill;
    public int spriteNum;
    public Sprite[] millSprites;
    public GameObject upgradeAnim;
    private GameObject upgAnim;
    public GAMEController gameController;
    public GameObject fan;
    private Transform fanTransform;
    private bool maxed = false;
    public float bonusHP = 1;
    public float buildTime = 5;

    public BuildingsSign bSign;
    public string signTitle;
    string signText2;

    private BuildingShadow shadows;

    /// <summary>
    /// The entry index equals the level; entry 0 is the unbuilt state with no cost.
    /// </summary>
    public Mill[] mills = new Mill[]
    {
            new Mill(0,0,0f, 6, false, 0),
            new Mill(1,8,0.1f, 6, false, 1),
            new Mill(2,10,0.1f, 7, false, 2),
            new Mill(3,12,0.1f, 8, false, 3)
    };

    // Start is called before the first frame update
    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        shadows = GetComponentInChildren<BuildingShadow>();
        SetSignText();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (gameController.player.pControls.Build.WasPressed && playerInside && !maxed && !gameController.player.paused)
        {
            // Uses the next level's cost. Example: at level 0 with 9 coins, 8 is paid; with 7
            // coins, the no-money sound plays. A press during a build also plays that sound.
            if (!upgrading && gameController.coins - mills[level + 1].cost >= 0)
            {
                gameController.PayCoins(mills[level + 1].cost);
                gameController.PlayBuildingUpgrade();
                UpgradeBuilding();
            }
            else
            {
                gameController.PlayNoMoneySound();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            if (!maxed)
            {
                gameController.BuildKey.SetActive(true);
                gameController.TrainKey.SetActive(false);
                spriteRenderer.color = new Color(0.909f, 1f, 0.24f);
                playerInside = true;
                bSign.SetTitle(signTitle, signText2);
            }
            else
            {
                gameController.BuildKey.SetActive(false);
                gameController.TrainKey.SetActive(false);
                bSign.SetTitle("Mill", "  MAXED");
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (!collision.CompareTag("Player")) return;
        gameController.BuildKey.SetActive(false);
        gameController.TrainKey.SetActive(false);
        bSign.SetTitle(string.Empty, string.Empty);
        spriteRenderer.color = Color.white;
        playerInside = false;
    }

    private void UpgradeBuilding()
    {
        // level rises at once, so the timed Upgrade call applies the new level.
        level++;
        upgAnim = Instantiate(upgradeAnim, transform.position, transform.rotation);
        upgrading = true;
        // The fan is hidden during the build and shown again by SetMill for any level above 0.
        fan.SetActive(false);
        // The delay is the build time stored for the level being left.
        Invoke("Upgrade", buildTime);
    }

    private void Upgrade()
    {
        SetMill(level, false);
        // AchievChecker
        try
        {
            // Any exception from the Steam stat calls is caught and ignored; the level was already
            // applied above.
            Steamworks.SteamUserStats.SetStat("buildings", 1);
            Steamworks.SteamUserStats.StoreStats();
        }
        catch { }
    }

    /// <summary>
    /// startGame true applies the level without sound and without adding the soldier health bonus.
    /// </summary>
    public void SetMill(int lvl, bool startGame)
    {
        level = lvl;
        mill = mills[lvl];

        cost = mill.cost;
        bonusHP = mill.hpBonus;
        if (!startGame)
        {
            gameController.SetMoreSoldierHP(bonusHP);
            gameController.Play_Built();
        }

        buildTime = mill.buildTime;
        upgrading = false;
        spriteNum = mill.spriteNum;

        spriteRenderer.sprite = millSprites[spriteNum];
        shadows.ShowShadow(level);
        Destroy(upgAnim);

        if (lvl > 0)
        {
            fan.SetActive(true);
        }
        // At the top level SetSignText is skipped, because it reads the next level's entry.
        if (lvl == 3)
        {
            maxed = true;
            if (playerInside)
            {
                gameController.BuildKey.SetActive(false);
                gameController.TrainKey.SetActive(false);
                bSign.SetTitle("Mill", "  MAXED");
            }
        }
        else
        {
            SetSignText();
            if (playerInside)
            {
                gameController.BuildKey.SetActive(true);
                gameController.TrainKey.SetActive(false);
                bSign.SetTitle(signTitle, signText2);
            }
        }
    }

    public void SetSignText()
    {
        // Example: level 2 gives "Mill lvl. 2" and, from entry 3, "Upgrade <sprite=0>12".
        // <sprite=0> is a TextMeshPro inline sprite tag.
        signTitle = "Mill " + (level > 0 ? "lvl. " + level : string.Empty);
        signText2 = "Upgrade <sprite=0>" + mills[level + 1].cost + "\n\n";
    }


}
