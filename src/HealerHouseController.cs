/*
 * Upgradable healer tent. While the player stands in its trigger the sign and build key are shown,
 * and pressing Build pays levelCosts[level + 1], raises level at once and, after buildTime seconds
 * of upgrade animation, calls SetHealerHouse. That method updates sprite, shadow and sign, spawns
 * healers and marks the tent maxed at level 3. SetHealerHouse with startGame set also rebuilds a
 * tent at a given level, spawning one healer per level without the build sound.
 */
using UnityEngine;
using TMPro;

public class HealerHouseController : MonoBehaviour
{
    public int level;
    public bool upgrading;
    public int spriteNum;
    public Sprite[] tentSprites;
    private int cost = 8;
    public int healers = 1;
    public float buildTime = 4f;
    private bool playerInside;
    private SpriteRenderer spriteRenderer;
    public GAMEController gameController;
    private bool maxed;
    public Rigidbody2D healer;
    public GameObject upgradeAnim;
    private GameObject upgAnim;
    public BuildingsSign bSign;
    public string signTitle;
    private string signText2;
    /// <summary>
    /// Cost per level index. Upgrading from level n costs levelCosts[n + 1], so 0 to 1 costs 8 and 2 to
    /// 3 costs 12. Index 0 is only read in Awake.
    /// </summary>
    private int[] levelCosts = new int[4] { 8, 8, 10, 12 };
    BuildingShadow shadows;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        cost = levelCosts[level];
        shadows = GetComponentInChildren<BuildingShadow>();
        SetSignText();
    }
    private void LateUpdate()
    {
        if (gameController.player.pControls.Build.WasPressed && playerInside && !maxed && !gameController.player.paused)
        {
            // !upgrading is checked first: during the upgrade to level 3, level is already 3 but
            // maxed is still false, and the short circuit keeps levelCosts[4] from being read.
            // Pressing Build during an upgrade plays the no-money sound.
            if (!upgrading && gameController.coins - levelCosts[level + 1] >= 0)
            {
                gameController.PayCoins(levelCosts[level + 1]);
                gameController.PlayBuildingUpgrade();
                UpgradeBuilding();
            } else
            {
                gameController.PlayNoMoneySound();
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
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
                bSign.SetTitle("Healer Tent", "  MAXED");
            }

        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        if (!collision.CompareTag("Player")) return;
        gameController.BuildKey.SetActive(false);
        gameController.TrainKey.SetActive(false);
        bSign.SetTitle(string.Empty, string.Empty);
        spriteRenderer.color = Color.white;
        playerInside = false;
    }

    void UpgradeBuilding()
    {
        // Level rises when the upgrade starts, so LateUpdate prices the next step from the new
        // level while this one is still building.
        level++;
        upgAnim = Instantiate(upgradeAnim, transform.position, transform.rotation);
        upgrading = true;
        
        Invoke("Upgrade", buildTime);
    }

    void Upgrade()
    {
        SetHealerHouse(level, false);
        // The Steam calls run after the tent is updated, and any exception from them is swallowed,
        // so the upgrade stands even if they throw.
        try
        {
            Steamworks.SteamUserStats.SetStat("buildings", 1);
            Steamworks.SteamUserStats.StoreStats();
            gameController.m_StatsAndAchievements.UnlockAchievement(SteamStatsAndAchievements.Achievement.healer);
        }
        catch
        { }
    }

    public void CreateHealer()
    {
        if (level > 0)
        {
            // Healers spawn within 1 unit either side of the tent, at a fixed height of 0.79; a
            // level 0 tent spawns none.
            Instantiate(healer, new Vector3(transform.position.x + Random.Range(-1f,1f), 0.79f, 0f), transform.rotation);
        }
    }


    public void SetHealerHouse(int lvl, bool startGame)
    {
        level = lvl;
        spriteRenderer.sprite = tentSprites[lvl];
        shadows.ShowShadow(level);
        // Removes the upgrade animation made in UpgradeBuilding; at game start none exists.
        Destroy(upgAnim);

        if (!startGame)
        {
            CreateHealer();
        } else
        {
            // A restored level 2 tent spawns 2 healers, matching one healer per upgrade step.
            for (int i=0; i<level; i++)
            {
                CreateHealer();
            }
        }

        upgrading = false;

        if (lvl == 3)
        {
            maxed = true;
            if (playerInside)
            {
                gameController.BuildKey.SetActive(false);
                gameController.TrainKey.SetActive(false);
                bSign.SetTitle("Healer Tent", "  MAXED");
            }
        }
        else
        {
            // SetSignText reads levelCosts[level + 1], which is why it is called only below level
            // 3.
            SetSignText();
            if (playerInside)
            {
                gameController.BuildKey.SetActive(true);
                gameController.TrainKey.SetActive(false);
                bSign.SetTitle(signTitle, signText2);
            }
        }

        if (!startGame)
        {
            gameController.Play_Built();
        }
    }

    public void SetSignText()
    {
        // Level 0 gives "Healer Tent " with no level; level 2 gives "Healer Tent lvl. 2".
        signTitle = "Healer Tent " + (level > 0 ? "lvl. " + level : string.Empty);
        signText2 = "Upgrade <sprite=0>"
            + levelCosts[level + 1] + "\n\n";
    }

}
