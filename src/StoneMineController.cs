/*
 * Controls a stone mine with two states in sMines: unbuilt level 0 and built level 1. Standing in
 * its trigger and pressing Build pays entry 1's cost and starts a timed build. When the build
 * finishes, SetStoneMine applies level 1, adding one spear and the level's gold to the game
 * controller's per-wave values. Entering and leaving the trigger toggle the build key, the
 * highlight colour and the sign. Because level 1 is the top, one upgrade maxes the mine.
 */
using UnityEngine;

public class StoneMineController : MonoBehaviour
{
    private bool playerInside;
    public int typeId = 4;
    public int cost = 14;
    public int level = 0;
    private SpriteRenderer spriteRenderer;
    public bool upgrading = false;
    private StoneMine sMine;
    public int spriteNum;
    public Sprite[] sMineSprites;
    public GameObject upgradeAnim;
    private GameObject upgAnim;
    public GAMEController gameController;
    public int goldEarn = 3;
    private bool maxed = false;
    public float buildTime = 5;

    public BuildingsSign bSign;
    public string signTitle;
    string signText2;

    private BuildingShadow shadows;

    /// <summary>
    /// The index equals the level; level 0 costs nothing and earns nothing.
    /// </summary>
    public StoneMine[] sMines = new StoneMine[]
    {
            new StoneMine(0,0, 0,5, false, 0),
            new StoneMine(1,14, 2,5, false, 1)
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
            // With 14 or more coins the cost of 14 is paid; with 13 coins, the no-money sound
            // plays instead.
            if (!upgrading && gameController.coins - sMines[level + 1].cost >= 0)
            {
                gameController.PayCoins(sMines[level + 1].cost);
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
                // Yellow tint while the player can build; OnTriggerExit2D restores white.
                spriteRenderer.color = new Color(0.909f, 1f, 0.24f);
                playerInside = true;
                bSign.SetTitle(signTitle, signText2);
            }
            else
            {
                gameController.BuildKey.SetActive(false);
                gameController.TrainKey.SetActive(false);
                bSign.SetTitle("Stone Mine", "  MAXED");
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
        // level rises before the timer, so the timed Upgrade call applies the new level.
        level++;
        upgAnim = Instantiate(upgradeAnim, transform.position, transform.rotation);
        upgrading = true;
        // The delay is the build time stored for the level being left: 5 seconds for level 0.
        Invoke("Upgrade", buildTime);
    }

    private void Upgrade()
    {
        SetStoneMine(level, false);
        // AchievChecker
        try
        {
            // Any exception from the Steam stat calls is caught and ignored; the level was already
            // applied.
            Steamworks.SteamUserStats.SetStat("buildings", 1);
            Steamworks.SteamUserStats.StoreStats();
        }
        catch { }
    }

    public void SetStoneMine(int lvl, bool startGame)
    {
        level = lvl;
        sMine = sMines[lvl];

        goldEarn = sMine.goldEarn;
        // The bonuses are added only on a live build. The spear count is always one, whatever the
        // table says.
        if (!startGame)
        {
            gameController.SetMoreSpears(1);
            gameController.SetMoreWaveCoins(goldEarn);
            gameController.Play_Built();
        }
        buildTime = sMine.buildTime;
        upgrading = false;
        spriteNum = sMine.spriteNum;

        spriteRenderer.sprite = sMineSprites[spriteNum];
        shadows.ShowShadow(level);
        Destroy(upgAnim);
        // Level 1 is the top, so the mine is maxed and no next-level price is read.
        if (lvl == 1)
        {
            maxed = true;
            if (playerInside)
            {
                gameController.BuildKey.SetActive(false);
                gameController.TrainKey.SetActive(false);
                bSign.SetTitle("Stone Mine", "  MAXED");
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
        // At level 0 this gives "Stone Mine " and "Upgrade <sprite=0>14".
        signTitle = "Stone Mine " + (level > 0 ? "lvl. " + level : string.Empty);
        signText2 = "Upgrade <sprite=0>" + sMines[level + 1].cost + "\n\n";
    }
}
