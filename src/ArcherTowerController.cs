/*
 * Runs one upgradeable defense tower with six level rows, a player trigger zone that shows key
 * prompts and a sign, and a timed upgrade. When the player stands inside and presses Build,
 * LateUpdate pays the next row's cost and UpgradeBuilding raises level at once. After buildTime,
 * Upgrade calls SetTower, which copies that row into the controller's fields, the gun, the sprite,
 * the shadows, the floors and the sign. SetTower can also be called directly with startGame true
 * to set a level without the built sound. Coins, key prompts and sounds are shared through
 * gameController.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Steamworks;

/// <summary>
/// One row of the tower upgrade table. cost is the price of reaching this level. The constructor
/// does not set towerSprites.
/// </summary>
[System.Serializable]
public class ArcherTower
{
    public int level;
    public int cost = 20;
    public int arrowType;
    public int damage = 5;
    public float fireRate = 0.8f;
    public float range = 8f;
    public float buildTime = 5f;
    public bool upgrading;
    public int spriteNum;
    public float gunX;
    public float gunY;
    public Sprite[] towerSprites;

    public ArcherTower(int level_id, int build_cost, int arrow_type, int t_damage, float fire_rate, float t_range, float build_time, bool is_upgrading, int spriteN, float gun_x, float gun_y)
    {
        level = level_id;
        cost = build_cost;
        arrowType = arrow_type;
        damage = t_damage;
        fireRate = fire_rate;
        range = t_range;
        buildTime = build_time;
        upgrading = is_upgrading;
        spriteNum = spriteN;
        gunX = gun_x;
        gunY = gun_y;
    }
}
public class ArcherTowerController : MonoBehaviour
{

    public int typeId = 1;

    /// <summary>
    /// SetTower overwrites these fields from the current row, all but cost and towerSprites; cost
    /// is never read here, since prices come from towers[level + 1].cost.
    /// </summary>
    public int level;
    public int cost = 20;
    public int arrowType;
    public float damage = 5;
    public float fireRate = 3f;
    public float range = 8f;
    public float buildTime = 5f;
    public bool upgrading;
    public int spriteNum;
    public float gunX;
    public float gunY;
    public Sprite[] towerSprites;

    /// <summary>
    /// The row index equals the level. Row 0 is the unbuilt state. Reaching level n costs the cost
    /// of row n: 8 coins from 0 to 1, 15 from 4 to 5.
    /// </summary>
    public ArcherTower[] towers = new ArcherTower[]
    {
        new ArcherTower(0, 0, 0, 0, 3f, 8f, 5f, false, 0, 0f, 0f),
        new ArcherTower(1, 8, 0, 6, 3f, 8f, 5f, false, 1, -0.48f, 3.14f),
        new ArcherTower(2, 9, 0, 8, 2.8f, 8.5f, 6f, false, 2, 0.00f, 2.40f),
        new ArcherTower(3, 10, 0, 10, 2.6f, 8.8f, 7f, false, 3, 0.09f, 3.09f),
        new ArcherTower(4, 12, 0, 12, 2.5f, 9.2f, 8f, false, 4, 0.06f, 3.51f),
        new ArcherTower(5, 15, 0, 15, 2.5f, 9.5f, 9f, false, 5, -0.03f, 4.30f)
    };

    bool playerInside;
    SpriteRenderer spriteRenderer;
    ArcherTower tower;
    public GAMEController gameController;
    bool maxed;
    public Gun gun;
    public GameObject upgradeAnim;
    GameObject upgAnim;
    public BuildingsSign bSign;
    public string signTitle;
    string signText2;
    AudioSource aud;
    public AudioClip[] sounds;

    public GameObject[] towerFloors;
    private BuildingShadow shadows;

    private void Awake()
    {
        gun = GetComponentInChildren<Gun>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        aud = GetComponent<AudioSource>();
        shadows = GetComponentInChildren<BuildingShadow>();
        SetSignText();
    }

    private void LateUpdate()
    {
        if(gameController.player.pControls.Build.WasPressed && playerInside && !maxed && !gameController.player.paused)
        {
            // The next row is read only when no upgrade is running: maxed is set once level 5 is
            // reached, so level + 1 never goes past row 5.
            if (!upgrading && (gameController.coins - towers[level + 1].cost >= 0))
            {
                // With 10 coins at level 1, row 2 costs 9: 10 - 9 = 1 >= 0, so 9 coins are paid
                // and 1 remains.
                gameController.PayCoins(towers[level + 1].cost);
                gameController.PlayBuildingUpgrade();
                UpgradeBuilding();
            }
            else
            {
                // This sound also plays when Build is pressed during a running upgrade, because
                // upgrading is checked in the same condition as the coins.
                gameController.PlayNoMoneySound();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            // The maxed branch does not set playerInside, so LateUpdate never reacts and the
            // sprite is not tinted.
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
                bSign.SetTitle("Defense Tower", "  MAXED");
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (!collision.CompareTag("Player")) return;
        gameController.BuildKey.SetActive(false);
        gameController.TrainKey.SetActive(false);
        // The sign and both key prompts belong to gameController, so leaving this zone hides them
        // whatever set them.
        bSign.SetTitle("", "");
        spriteRenderer.color = Color.white;
        playerInside = false;
    }

    private void UpgradeBuilding()
    {
        // level rises before the build delay, so during the upgrade it already names the row being
        // built, while the sign keeps its old text until SetTower runs.
        level++;
        upgrading = true;
        upgAnim = Instantiate(upgradeAnim, transform.position, transform.rotation);
        // The delay is the buildTime that SetTower copied from the previous row: going from level
        // 1 to 2 waits 5 s (row 1), not the 6 s of row 2.
        Invoke("Upgrade", buildTime);
    }

    private void Upgrade()
    {
        SetTower(level, false);
        // The empty catch ignores exceptions from these calls; if a Steam call throws,
        // CheckLvl5WallandTower is skipped.
        try
        {
            SteamUserStats.SetStat("buildings", 1);
            SteamUserStats.StoreStats();
            gameController.CheckLvl5WallandTower();
        }
        catch { }
    }

    public void SetTower(int lvl, bool startGame)
    {
        tower = towers[lvl];
        level = lvl;
        arrowType = tower.arrowType;
        // The row's base damage is multiplied by the global tower multiplier, e.g. row 3's 10 ×
        // 1.5 = 15.
        damage = towers[lvl].damage * gameController.moreTowerDamage;
        fireRate = tower.fireRate;
        range = tower.range;
        buildTime = tower.buildTime;
        upgrading = false;
        spriteNum = tower.spriteNum;
        shadows.ShowShadow(level);
        gunX = tower.gunX;
        gunY = tower.gunY;
        gun.transform.localPosition = new Vector3(gunX, gunY, 0f);
        // The gun's trigger circle uses the row range as its radius.
        gun.GetComponent<CircleCollider2D>().radius = tower.range;
        Destroy(upgAnim);
        spriteRenderer.sprite = towerSprites[spriteNum];

        // No case handles level 0, so at level 0 the sign text and the floors stay as they were.
        switch (lvl)
        {
            case 1:
            case 2:
                SetSignText();
                if (playerInside)
                {
                    gameController.BuildKey.SetActive(true);
                    gameController.TrainKey.SetActive(false);
                    bSign.SetTitle(signTitle, signText2);
                }
                break;
            case 3:
                SetSignText();
                if (playerInside)
                {
                    gameController.BuildKey.SetActive(true);
                    gameController.TrainKey.SetActive(false);
                    bSign.SetTitle(signTitle, signText2);
                }
                ShowTowerFloor(0);
                break;
            case 4:
                SetSignText();
                if (playerInside)
                {
                    gameController.BuildKey.SetActive(true);
                    gameController.TrainKey.SetActive(false);
                    bSign.SetTitle(signTitle, signText2);
                }
                ShowTowerFloor(1);
                break;
            case 5:
                // SetSignText is not called here because it reads towers[level + 1], and the table
                // has no row 6.
                maxed = true;
                if (playerInside)
                {
                    gameController.BuildKey.SetActive(false);
                    gameController.TrainKey.SetActive(false);
                    bSign.SetTitle("Defense Tower", "  MAXED");
                }
                ShowTowerFloor(2);
                break;
        }

        // startGame true skips the built sound.
        if (!startGame) gameController.Play_Built();
    }

    public void SetBonusDamage(float bonusDamage)
    {
        // Uses the given multiplier in place of moreTowerDamage; the next SetTower call recomputes
        // damage from moreTowerDamage.
        damage = towers[level].damage * bonusDamage;
    }

    public void SetSignText()
    {
        // At level 0 the title is "Defense Tower " with no level part; at level 2 it is "Defense
        // Tower lvl. 2".
        signTitle = "Defense Tower " + (level > 0 ? "lvl. " + level : "");
        // Needs level <= 4 so that row level + 1 exists; Awake calls this with the level set in
        // the inspector.
        signText2 = "Upgrade <sprite=0>" + towers[level + 1].cost + "\n\n";
    }

    public void PlaySound(int index)
    {
        aud.PlayOneShot(sounds[index]);
    }

    public void ShowTowerFloor(int index)
    {
        // All three floors are hidden first so that only one shows; towerFloors needs three
        // entries and index must be 0 to 2.
        towerFloors[0].SetActive(false);
        towerFloors[1].SetActive(false);
        towerFloors[2].SetActive(false);
        towerFloors[index].SetActive(true);
    }
}
