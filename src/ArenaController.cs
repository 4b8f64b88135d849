/*
 * Runs an arena that is locked until wave 45. Before that wave, Start shows one of five
 * construction sprites chosen by the wave and turns on smoke, and entering the zone shows a
 * BUILDING sign. From wave 45 on, the player can buy the two paid upgrades, with SetArena applying
 * each new level after buildTime. CreateGladiators, given a wave of 45 or more, plays the far
 * gladiator animation and spawns one gladiator per arena level onto the field a few seconds later.
 * Coins, key prompts, the sign and the gladiator list are shared through gameController.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Steamworks;

/// <summary>
/// One row of the arena table. The constructor does not set typeId or arenaSprites.
/// </summary>
[System.Serializable]
public class Arena
{
    public int level;
    public int cost = 20;
    public int typeId = 15;
    public float buildTime = 5f;
    public bool upgrading;
    public int spriteNum;
    public Sprite[] arenaSprites;

    public Arena(int level_id, int build_cost, float build_time, bool is_upgrading, int spriteN)
    {
        level = level_id;
        cost = build_cost;
        buildTime = build_time;
        upgrading = is_upgrading;
        spriteNum = spriteN;
    }
}
public class ArenaController : MonoBehaviour
{
    public int typeId = 15;

    public int level;
    public int cost = 20;
    public float buildTime = 5f;
    public bool upgrading;
    public int spriteNum;
    public Sprite[] arenaSprites;
    public Sprite[] buildSprites;
    public bool constructed;


    /// <summary>
    /// The index equals the level. Rows 0 and 1 both cost 0 and use sprite 0; the paid upgrades go
    /// from level 1 to 2 for 9 coins and from 2 to 3 for 10.
    /// </summary>
    Arena[] arenas = new Arena[]
    {
        new Arena(0, 0, 7f, false, 0),
        new Arena(1, 0, 7f, false, 0),
        new Arena(2, 9, 7f, false, 1),
        new Arena(3, 10, 7f, false, 2)
    };

    bool playerInside;
    SpriteRenderer spriteRenderer;
    Arena arena;
    public GameObject upgradeAnim;
    GameObject upgAnim;
    public GAMEController gameController;
    bool maxed;
    public GameObject smoke;
    public BuildingsSign bSign;
    public string signTitle;
    string signText2;
    public GladiatorController[] gladPrefabs;
    AudioSource aud;
    Animator anim;
    public GameObject[] gladiatorsFar;
    public GameObject arenaRock;
    SpriteRenderer arenaRockSR;


    private void Awake()
    {
        aud = GetComponent<AudioSource>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
        arenaRockSR = arenaRock.GetComponent<SpriteRenderer>();
        SetSignText();
    }

    void Start()
    {
        // Waves below 8 use buildSprites[0], 8–17 use [1], 18–27 use [2], 28–37 use [3] and 38–44
        // use [4]; wave 20, for example, gives buildSprites[2].
        if (gameController.waveC.waveId < 45)
        {
            if (gameController.waveC.waveId < 8)
            {
                ArenaChangeSprite(buildSprites[0]);
            }
            else if (gameController.waveC.waveId < 18)
            {
                ArenaChangeSprite(buildSprites[1]);
            }
            else if (gameController.waveC.waveId < 28)
            {
                ArenaChangeSprite(buildSprites[2]);
            }
            else if(gameController.waveC.waveId < 38)
            {
                ArenaChangeSprite(buildSprites[3]);
            }
            else
            {
                ArenaChangeSprite(buildSprites[4]);
            }
            smoke.SetActive(true);
            // Sets level to 0 and arena to row 0 for any wave below 45, so CreateGladiators always
            // finds arena set.
            level = 0;
            arena = arenas[0];
        }
    }
    private void LateUpdate()
    {
        if(gameController.player.pControls.Build.WasPressed && playerInside && !maxed && !gameController.player.paused)
        {
            // Before wave 45, pressing Build only plays the no-money sound.
            if (!upgrading && (gameController.coins - arenas[level + 1].cost >= 0) && gameController.waveC.waveId >= 45)
            {
                gameController.PayCoins(arenas[level + 1].cost);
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
                // At level 0, playerInside stays false and nothing is tinted, so Build cannot act
                // until level is at least 1.
                if (level<1)
                {
                    gameController.BuildKey.SetActive(false);
                    gameController.TrainKey.SetActive(false);
                    bSign.SetTitle("Arena", "  BUILDING...");
                }
                else
                {
                    gameController.BuildKey.SetActive(true);
                    gameController.TrainKey.SetActive(false);
                    spriteRenderer.color = new Color(0.909f, 1f, 0.24f);
                    // The rock sprite is tinted together with the main sprite and reset on exit.
                    arenaRockSR.color = new Color(0.909f, 1f, 0.24f);
                    playerInside = true;
                    bSign.SetTitle(signTitle, signText2);
                }
            }
            else
            {
                gameController.BuildKey.SetActive(false);
                gameController.TrainKey.SetActive(false);
                bSign.SetTitle("Arena", "  MAXED");
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (!collision.CompareTag("Player")) return;
        gameController.BuildKey.SetActive(false);
        gameController.TrainKey.SetActive(false);
        bSign.SetTitle("", "");
        spriteRenderer.color = Color.white;
        arenaRockSR.color = Color.white;
        playerInside = false;
    }

    private void UpgradeBuilding()
    {
        level++;
        upgAnim = Instantiate(upgradeAnim, transform.position, transform.rotation);
        upgrading = true;
        // Every row's buildTime is 7 s, so each upgrade takes 7 s.
        Invoke("Upgrade", buildTime);
    }

    private void Upgrade()
    {
        SetArena(level, false);
    }

    public void SetArena(int lvl, bool startGame)
    {
        level = lvl;
        arena = arenas[lvl];
        if (level > 0) smoke.SetActive(false);
        if (!startGame)
        {
            gameController.Play_Built();
        }
        else if (gameController.waveC.waveId >= 45 && level == 0)
        {
            // A level 0 restored at wave 45 or later becomes level 1 while arena stays row 0. Both
            // rows use sprite 0, and CreateGladiators treats arena.level 0 like level 1.
            level = 1;
            smoke.SetActive(false);
        }
        buildTime = arena.buildTime;
        upgrading = false;
        spriteNum = arena.spriteNum;
        spriteRenderer.sprite = arenaSprites[spriteNum];
        Destroy(upgAnim);

        // Checks lvl, the argument, so the promotion above never sets maxed.
        if (lvl == 3)
        {
            maxed = true;
            if (playerInside)
            {
                gameController.BuildKey.SetActive(false);
                gameController.TrainKey.SetActive(false);
                bSign.SetTitle("Arena", "  MAXED");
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
        signTitle = "Arena " + (level > 0 ? "lvl. " + level : "");
        // Needs level <= 2; at level 1 the sign reads "Upgrade <sprite=0>9".
        signText2 = "Upgrade <sprite=0>" + arenas[level + 1].cost + "\n\n";
    }

    public void ArenaChangeSprite(Sprite spr)
    {
        spriteRenderer.sprite = spr;
    }

    /// <summary>
    /// Spawns one gladiator per arena.level, at about 5, 6.5 and 8 s. Nothing happens before wave
    /// 45. arena must already be set by SetArena or, before wave 45, by Start.
    /// </summary>
    public void CreateGladiators(int waveId)
    {
        if (waveId >= 45)
        {
            if (arena.level == 3)
            {
                GladiatorsFarByLevel(3);
                Invoke("CreateGladiatorOnField", Random.Range(4.5f, 5.5f));
                Invoke("CreateGladiatorOnField", Random.Range(6f, 7f));
                Invoke("CreateGladiatorOnField", Random.Range(7.5f, 8.5f));
            }
            else if (arena.level == 2)
            {
                GladiatorsFarByLevel(2);
                Invoke("CreateGladiatorOnField", Random.Range(4.5f, 5.5f));
                Invoke("CreateGladiatorOnField", Random.Range(6f, 7f));
            }
            else if (arena.level == 1)
            {
                GladiatorsFarByLevel(1);
                Invoke("CreateGladiatorOnField", Random.Range(4.5f, 5.5f));
            }
            else
            {
                // This case covers arena.level 0. It sets level to 1 but leaves arena at row 0.
                level = 1;
                GladiatorsFarByLevel(1);
                Invoke("CreateGladiatorOnField", Random.Range(4.5f, 5.5f));
            }
        }
    }

    public void CreateGladiatorOnField()
    {
        // Random.Range with int bounds excludes its upper bound, so gladPrefabs[0], [1] or [2] is
        // picked; the spawn point is fixed and not tied to the arena's position.
        GladiatorController gladiator = Instantiate(gladPrefabs[Random.Range(0, 3)], new Vector2(11.34f, 1.43f), transform.rotation);
        aud.Play();
        // Field gladiators get the global HP multiplier, the soldier bonuses and a sound;
        // CreateGladiatorOnStart skips all three.
        gladiator.health = gladiator.baseHealth * gameController.moreSoldiersHP;
        gladiator.SetSoldierBonuses();
        gameController.AddGladiator(gladiator);
    }

    public GladiatorController CreateGladiatorOnStart()
    {
        GladiatorController gladiator = Instantiate(gladPrefabs[Random.Range(0, 3)], new Vector2(11.34f, 1.43f), transform.rotation);
        gameController.AddGladiator(gladiator);
        return gladiator;
    }

    public void GladiatorsFarByLevel(int lvl)
    {
        gladiatorsFar[0].SetActive(false);
        gladiatorsFar[1].SetActive(false);
        gladiatorsFar[2].SetActive(false);
        anim.SetBool("createGladiator", true);
        // HideFarGladiatorsAnim clears the flag after 3.5 s, before the first field spawn at 4.5 s
        // or later.
        Invoke("HideFarGladiatorsAnim", 3.5f);
        // Shows the first lvl far gladiators, e.g. lvl 2 shows entries 0 and 1; lvl must be 0 to
        // 3.
        for (int i = 1; i <= lvl; i++)
        {
            gladiatorsFar[i - 1].SetActive(true);
        }
    }

    private void HideFarGladiatorsAnim()
    {
        anim.SetBool("createGladiator", false);
    }
}
