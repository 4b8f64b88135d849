/*
 * Runs an archery range that the player upgrades through four level rows and uses to turn
 * villagers into archers. Build works through LateUpdate, UpgradeBuilding and, after buildTime,
 * Upgrade calling SetArchery. Train takes coins and sends the first villager in
 * gameController.villagers to archeryPos, counting it in villagerGoToTrainArcher. TrainArcher
 * spawns the archer and lowers that count. maxArchersNotReached checks archers plus villagers on
 * their way against the current row's cap.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Steamworks;

[System.Serializable]
public class Archery
{
    public int level;
    public int cost = 20;
    public int trainCost = 5;
    public float buildTime = 2f;
    public bool upgrading;
    public int spriteNum;
    public Sprite[] archerySprites;
    public int maxArchers;

    public Archery(int level_id, int build_cost, int train_cost, float build_time, bool is_upgrading, int spriteN, int max_archers)
    {
        level = level_id;
        cost = build_cost;
        trainCost = train_cost;
        buildTime = build_time;
        upgrading = is_upgrading;
        spriteNum = spriteN;
        maxArchers = max_archers;
    }
}
public class ArcheryController : MonoBehaviour
{
    public int level;
    public int cost = 20;
    /// <summary>
    /// Never reassigned in this class; the rows' trainCost values only appear on the sign.
    /// </summary>
    int trainCost = 3;
    public float buildTime = 5f;
    public bool upgrading;
    public int spriteNum;
    public Sprite[] archerySprites;

    /// <summary>
    /// The index equals the level, and maxArchers is that level's archer cap, e.g. 5 at level 2.
    /// </summary>
    public Archery[] archerys = new Archery[]
    {
        new Archery(0, 0, 0, 7f, false, 0, 0),
        new Archery(1, 7, 3, 7f, false, 1, 3),
        new Archery(2, 12, 3, 9f, false, 2, 5),
        new Archery(3, 15, 3, 9f, false, 3, 8)
    };

    bool playerInside;
    Vector3 archeryPos;
    SpriteRenderer spriteRenderer;
    Archery archery;
    public GameObject upgradeAnim;
    GameObject upgAnim;
    public GAMEController gameController;
    bool maxed;
    public ArcherController archer;
    FarmerController villager;
    public BuildingsSign bSign;
    public string signTitle;
    string signText2;
    AudioSource aud;
    public int maxArchers;

    private BuildingShadow shadows;

    private void Awake()
    {
        // Villagers walk to this point: the building's x at a fixed height of 0.75.
        archeryPos = new Vector3(transform.position.x, 0.75f, 0f);
        spriteRenderer = GetComponent<SpriteRenderer>();
        SetSignText();
        aud = GetComponent<AudioSource>();
        shadows = GetComponentInChildren<BuildingShadow>();
    }

    private void LateUpdate()
    {
        if (gameController.player.pControls.Build.WasPressed && playerInside && !maxed && !gameController.player.paused)
        {
            if (!upgrading && (gameController.coins - archerys[level + 1].cost >= 0))
            {
                gameController.PayCoins(archerys[level + 1].cost);
                gameController.PlayBuildingUpgrade();
                UpgradeBuilding();
            }
            else
            {
                gameController.PlayNoMoneySound();
            }
        }
        // Training needs level > 0 and no running upgrade, but unlike Build it still works when
        // maxed.
        if (gameController.player.pControls.Train.WasPressed && playerInside && level > 0 && !upgrading && !gameController.player.paused)
        {
            // CallArcher also needs a free villager and plays the same sound when there is none.
            if ((gameController.coins - trainCost >= 0) && maxArchersNotReached())
            {
                CallArcher();
            }
            else
            {
                gameController.PlayNoMoneySound2();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            spriteRenderer.color = new Color(0.909f, 1f, 0.24f);
            playerInside = true;
            if (!maxed)
            {
                gameController.BuildKey.SetActive(true);
                if (level == 0)
                {
                    gameController.TrainKey.SetActive(false);
                }
                else if (!upgrading || level > 1)
                {
                    // During the first build, level is already 1 and upgrading is true, so neither
                    // branch changes TrainKey; from the second upgrade on, level > 1 shows it.
                    gameController.TrainKey.SetActive(true);
                }
                bSign.SetTitle(signTitle, signText2);
            }
            else
            {
                gameController.BuildKey.SetActive(false);
                // archery is set here because maxed is only set by SetArchery.
                gameController.TrainKey.SetActive(true);
                bSign.SetTitle("Archery Range", "  MAXED \nTrain <sprite=0>" + archery.trainCost);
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
        playerInside = false;
    }

    private void UpgradeBuilding()
    {
        level++;
        upgAnim = Instantiate(upgradeAnim, transform.position, transform.rotation);
        upgrading = true;
        // After SetArchery(n) the next upgrade waits row n's buildTime: 7 s from level 1 to 2, 9 s
        // from 2 to 3.
        Invoke("Upgrade", buildTime);
    }

    private void Upgrade()
    {
        SetArchery(level, false);
        if (level == 3)
        {
            gameController.tutorialC.gameObject.SetActive(true);
            gameController.tutorialC.ShowTutorial(5);
        }
        // SetArchery has already run, so an exception from these Steam calls leaves the upgrade in
        // place.
        try
        {
            SteamUserStats.SetStat("buildings", 1);
            SteamUserStats.StoreStats();
        }
        catch { }
    }

    public void SetArchery(int lvl, bool startGame)
    {
        archery = archerys[lvl];
        level = archery.level;
        buildTime = archery.buildTime;
        upgrading = false;
        spriteNum = archery.spriteNum;
        maxArchers = archery.maxArchers;
        spriteRenderer.sprite = archerySprites[spriteNum];
        shadows.ShowShadow(level);
        Destroy(upgAnim);
        if (lvl > 0)
        {
            // Shows the current archers over the new cap, e.g. "2/5" at level 2; level 0 leaves
            // the counter as it is.
            gameController.archersText.text = "" + gameController.CountArchersOnly() + "/" + archery.maxArchers;
        }

        if (lvl == 3)
        {
            maxed = true;
            if (playerInside)
            {
                gameController.BuildKey.SetActive(false);
                gameController.TrainKey.SetActive(true);
                bSign.SetTitle("Archery Range", "  MAXED \nTrain <sprite=0>" + archery.trainCost);
            }
        }
        else
        {
            SetSignText();
            if (playerInside)
            {
                bSign.SetTitle(signTitle, signText2);
                gameController.BuildKey.SetActive(true);
                gameController.TrainKey.SetActive(true);
            }
        }

        if (!startGame) gameController.Play_Built();
        // archRangeLvl is updated on every call, startGame ones included.
        gameController.archRangeLvl = level;
    }

    private void CallArcher()
    {
        // Coins are taken only when a villager is available. That villager leaves the list and
        // counts as on its way, so maxArchersNotReached includes it before it becomes an archer.
        if (gameController.villagers.Count > 0)
        {
            gameController.PayCoins(trainCost);
            villager = gameController.villagers[0];
            villager.GoTrainArcher(archeryPos);
            gameController.RemoveVillager(villager);
            gameController.villagerGoToTrainArcher++;
            gameController.PlayBuildingUpgrade();
        }
        else
        {
            gameController.PlayNoMoneySound2();
        }
    }

    public void TrainArcher()
    {
        ArcherController newArcher = Instantiate(archer, new Vector2(transform.position.x, 0.82f), transform.rotation);
        aud.Play();
        // Prefab base health times the global soldier HP multiplier, e.g. 10 × 1.2 = 12.
        newArcher.health = newArcher.baseHealth * gameController.moreSoldiersHP;
        newArcher.SetSoldierBonuses();
        // Balances the increment made in CallArcher.
        gameController.villagerGoToTrainArcher--;
        gameController.AddArcher(newArcher.GetComponent<ArcherController>());
        try
        {
            gameController.CheckSoldiersCnt();
        }
        catch { }
    }

    public void SetSignText()
    {
        signTitle = "Archery Range " + (level > 0 ? "lvl. " + level : "");
        // Needs level <= 2. The price shown is the next row's trainCost, not the trainCost field
        // that is charged; both are 3 in every row read here.
        signText2 = "Upgrade <sprite=0>" + archerys[level + 1].cost;
        if (level > 0)
        {
            signText2 = signText2 + "\nTrain <sprite=0>" + archerys[level + 1].trainCost;
        }
        else
        {
            signText2 += "\n\n";
        }
    }

    public bool maxArchersNotReached()
    {
        // archery must already be set by SetArchery. Example: cap 5 with 3 archers and 1 villager
        // on the way gives 4 < 5, so one more can be trained.
        return gameController.CountArchersOnly() + gameController.villagerGoToTrainArcher < archery.maxArchers;
    }
}
