/*
 * Controls an upgradable wall with six states in walls, from unbuilt level 0 up to level 5. Build
 * presses inside its trigger pay the next level's cost and start a timed build that ends in
 * SetWall. SetWall sets the sprite and collider, scales the level's health by the game
 * controller's wall multiplier, and configures the child ObjectHealth. Other callers use
 * ChangeSprite, the collider toggles and WallDamaged to show damage, with smoke and a sound.
 * SetWallHP multiplies both maximum and current health by a factor.
 */
using UnityEngine;

public class WallController : MonoBehaviour
{
    private bool playerInside;
    public int typeId = 2;
    public int cost = 20;
    public int level = 0;
    public bool damaged;
    public float health;
    private SpriteRenderer spriteRenderer;
    public bool upgrading = false;
    private Wall wall;
    public int spriteNum;
    public Sprite[] wallSprites;
    public Sprite[] damage1Sprites;
    public Sprite[] damage2Sprites;
    public Sprite[] damage3Sprites;
    public GAMEController gameController;

    private bool maxed = false;
    public float buildTime = 5;

    public ObjectHealth objHealth;
    private GameObject healthbar;
    private BoxCollider2D wallBoxCollider;

    public GameObject upgradeAnim;
    private GameObject upgAnim;

    public int wallNum;

    public BuildingsSign bSign;
    public string signTitle;
    string signText2;

    AudioSource aud;
    public AudioClip[] sounds;

    public GameObject damageSmoke;
    ParticleSystem smokeParticle;

    private BuildingShadow shadows;

    /// <summary>
    /// The index equals the level. Level 0 has zero health and uses sprite 5; the built levels use
    /// sprites 0 to 4.
    /// </summary>
    public Wall[] walls = new Wall[]
    {
            new Wall(0,0,0,5, false, 5),
            new Wall(1,8,  800,5, false, 0),
            new Wall(2,9,  1200,6, false, 1),
            new Wall(3,10, 2000,7, false, 2),
            new Wall(4,11, 3100,8, false, 3),
            new Wall(5,12, 4500,10, false, 4),
    };

    // Start is called before the first frame update
    void Awake()
    {
        // Awake reads gameController, so that field must already be assigned when the object
        // wakes.
        objHealth = GetComponentInChildren<ObjectHealth>();
        objHealth.repairSp = gameController.moreRepairPoints;

        // Takes the first BoxCollider2D on this object or its children; the collider methods
        // toggle this one.
        wallBoxCollider = GetComponentInChildren<BoxCollider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        SetSignText();
        aud = GetComponent<AudioSource>();
        smokeParticle = damageSmoke.GetComponent<ParticleSystem>();
        shadows = GetComponentInChildren<BuildingShadow>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (gameController.player.pControls.Build.WasPressed && playerInside && !maxed && !gameController.player.paused)
        {
            // Example: at level 2 the next cost is 10, so 10 coins pays and leaves 0.
            if (!upgrading && gameController.coins - walls[level + 1].cost >= 0)
            {
                gameController.PayCoins(walls[level + 1].cost);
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
                bSign.SetTitle("Wall", "  MAXED");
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
        level++;
        upgAnim = Instantiate(upgradeAnim, transform.position, transform.rotation);
        upgrading = true;
        Invoke("Upgrade", buildTime);
    }

    private void Upgrade()
    {
        // -1 tells SetWall to use full health.
        SetWall(level, -1, false);
        // AchievChecker
        try
        {
            Steamworks.SteamUserStats.SetStat("buildings", 1);
            Steamworks.SteamUserStats.StoreStats();
            // This sits inside the try, so an exception from the Steam calls also skips this
            // check.
            gameController.CheckLvl5WallandTower();
        }
        catch { }
    }

    public void ChangeSprite(Sprite sprite)
    {
        spriteRenderer.sprite = sprite;
    }

    /// <summary>
    /// Any nonzero damage also triggers the smoke and the damage sound.
    /// </summary>
    public void ChangeSprite(Sprite sprite, float damage)
    {
        spriteRenderer.sprite = sprite;
        if (damage != 0)
        {
            WallDamaged();
        }
    }

    public void DisableCollider()
    {
        wallBoxCollider.enabled = false;
    }

    public void EnableCollider()
    {
        wallBoxCollider.enabled = true;
    }

    /// <summary>
    /// hp is the health to restore, or -1 for full health. startGame true skips the build sound and
    /// keeps the normal repair rate.
    /// </summary>
    public void SetWall(int lvl, float hp, bool startGame)
    {
        level = lvl;
        wallBoxCollider.enabled = true;
        wall = walls[lvl];

        cost = wall.cost;
        spriteNum = wall.spriteNum;

        spriteRenderer.sprite = wallSprites[spriteNum];
        shadows.ShowShadow(level);
        health = wall.health;
        health *= gameController.moreWallHP;
        // Scale per health point. Example: 800 health with a 1.5 multiplier gives 1200, and 0.45 /
        // 1200 = 0.000375, so full health maps to 0.45.
        objHealth.scalePerHealth = 0.45f / health;
        objHealth.repairSp = gameController.moreRepairPoints;
        if (!startGame)
        {
            // Right after a build, repair speed is ten times the game controller's rate.
            objHealth.repairSp *= 10f;
        }
        if (hp == -1)
        {
            objHealth.health = health;
            objHealth.SetHealth(0);
            objHealth.wallDamageLevel = 0; // not damaged
        }
        else
        {
            // Saved health above the new maximum is capped; for example, 1500 on a 1200 wall
            // becomes 1200.
            if (hp > health)
            {
                hp = health;
            }
            objHealth.health = hp;
            objHealth.SetHealth(0);
        }
        buildTime = wall.buildTime;
        upgrading = false;
        Destroy(upgAnim);
        // Level 5 is the top, so SetSignText, which reads the next entry, is skipped.
        if (lvl == 5)
        {
            maxed = true;
            if (playerInside)
            {
                gameController.BuildKey.SetActive(false);
                gameController.TrainKey.SetActive(false);
                bSign.SetTitle("Wall", "  MAXED");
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
        if (!startGame)
        {
            gameController.Play_Built();
        }
    }

    public void SetWallHP(float bonusHP)
    {
        // Both values scale together, so the health fraction is kept. Example: factor 1.2 turns
        // 1000 of 1200 into 1200 of 1440.
        health *= bonusHP;
        objHealth.health *= bonusHP;
    }

    public void SetSignText()
    {
        signTitle = "WALL " + (level > 0 ? "lvl. " + level : string.Empty);
        // At level 0 this gives "WALL " and "Upgrade <sprite=0>8".
        signText2 = "Upgrade <sprite=0>" + walls[level + 1].cost + "\n\n";
    }

    public void PlaySound(int index)
    {
        aud.PlayOneShot(sounds[index]);
    }

    public void WallDamaged()
    {
        damageSmoke.SetActive(true);
        // Plays sounds[2], so the array needs at least three clips.
        PlaySound(2);
        // Each hit schedules its own HideSmokeObj call 2.1 seconds later; earlier pending calls
        // are not cancelled.
        Invoke("HideSmokeObj", 2.1f);
    }

    public void HideSmokeObj()
    {
        damageSmoke.SetActive(false);
    }

}
