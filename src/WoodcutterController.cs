/*
 * Controls a woodcutter with two states in wCutters: unbuilt level 0 and built level 1. A Build
 * press while the player is inside its trigger pays entry 1's cost of 10 and starts a timed build.
 * When the build ends, SetWoodcuttery applies level 1 and adds its spear gain and gold to the game
 * controller's per-wave values. Trigger enter and exit manage the build key, the highlight tint
 * and the sign. One upgrade maxes the building.
 */
using UnityEngine;

public class WoodcutterController : MonoBehaviour
{
    private bool playerInside;
    public int typeId = 3;
    public int cost = 10;
    public int level = 0;
    private SpriteRenderer spriteRenderer;
    public bool upgrading = false;
    private Woodcutter wCutter;
    public int spriteNum;
    public Sprite[] wCutterSprites;
    public GameObject upgradeAnim;
    private GameObject upgAnim;
    public GAMEController gameController;
    public int goldEarn = 2;
    public int spearGain;
    private bool maxed = false;
    public float buildTime = 5;

    public BuildingsSign bSign;
    public string signTitle;
    string signText2;

    private BuildingShadow shadows;

    /// <summary>
    /// The index equals the level; level 1 gives 2 gold and 1 spear.
    /// </summary>
    public Woodcutter[] wCutters = new Woodcutter[]
    {
        new Woodcutter(0,0,0,0,5,false, 0),
        new Woodcutter(1,10,2,1,5, false, 1),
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
            // Both conditions must hold; a press during a build or with fewer than 10 coins plays
            // the no-money sound.
            if (!upgrading && gameController.coins - wCutters[level + 1].cost >= 0)
            {
                gameController.PayCoins(wCutters[level + 1].cost);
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
                // The tint is applied only when not maxed; leaving the trigger resets it to white.
                spriteRenderer.color = new Color(0.909f, 1f, 0.24f);
                playerInside = true;
                bSign.SetTitle(signTitle, signText2);
            }
            else
            {
                gameController.BuildKey.SetActive(false);
                gameController.TrainKey.SetActive(false);
                bSign.SetTitle("Woodcutter", "  MAXED");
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
        SetWoodcuttery(level, false);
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

    private void WoodcutteryWave()
    {
    }

    public void SetWoodcuttery(int lvl, bool startGame)
    {
        level = lvl;
        wCutter = wCutters[lvl];

        goldEarn = wCutter.goldEarn;
        spearGain = wCutter.spearGain;
        // Spears and wave gold come from the table entry and are added only on a live build, not
        // when startGame is true.
        if (!startGame)
        {
            gameController.SetMoreSpears(spearGain);
            gameController.SetMoreWaveCoins(goldEarn);
            gameController.Play_Built();
        }
        buildTime = wCutter.buildTime;
        upgrading = false;
        spriteNum = wCutter.spriteNum;

        spriteRenderer.sprite = wCutterSprites[spriteNum];
        shadows.ShowShadow(level);
        Destroy(upgAnim);
        // Level 1 is the top, so the building is maxed and no next-level price is read.
        if (lvl == 1)
        {
            maxed = true;
            if (playerInside)
            {
                gameController.BuildKey.SetActive(false);
                gameController.TrainKey.SetActive(false);
                bSign.SetTitle("Woodcutter", "  MAXED");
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
        // At level 0 this gives "Woodcutter " and "Upgrade <sprite=0>10".
        signTitle = "Woodcutter " + (level > 0 ? "lvl. " + level : string.Empty);
        signText2 = "Upgrade <sprite=0>" + wCutters[level + 1].cost + "\n\n";
    }
}
