/*
 * Runs one game session. It tracks the castle's health, coins, spears and upgrade multipliers,
 * keeps live lists of infantry, archers (ballistas included), gladiators, villagers, walls, towers
 * and houses, and refreshes the HUD texts whenever these change. On Awake it reads the chosen save
 * slot from PlayerPrefs, rebuilds the whole scene from that slot's binary autosave, and then
 * settles the difficulty. SaveData writes the same state back and also keeps three rotating
 * checkpoint copies; SaveData(bool) runs on game over and rolls the autosave back to a checkpoint.
 * Other scene objects call the add/remove, pay/gain, bonus and skill methods, while UI events and
 * Invoke timers fire the wave, weather, time-scale, tutorial and achievement helpers.
 */
using Steamworks;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GAMEController : MonoBehaviour
{
    /// <summary>
    /// Save slot number. Awake overwrites it from the PlayerPrefs key "saveFileId", and every
    /// autosave and checkpoint file name is built from it, e.g. slot 2 gives autosave2.dat,
    /// autosave2_1.dat and so on.
    /// </summary>
    public int saveFileNum = 1;
    /// <summary>
    /// Castle health. The life sprite's x scale is 90 * health / maxHealth, so 500 of 1000 gives
    /// 45. The game-over rollback restores health to maxHealth.
    /// </summary>
    public float health = 1000;
    private float maxHealth = 1000;
    public float coins = 25;
    /// <summary>
    /// spears is the count left in the current wave. spearsWithBonus is the refill value that
    /// UpdateWave copies into spears and that is saved as bonusSpears.
    /// </summary>
    public int spears = 1, spearsWithBonus = 1;
    /// <summary>
    /// Income added per wave, shown as "+N" in incomeText. A saved value of 0 is loaded as 6.
    /// </summary>
    public int moreCoinsNextWave = 4;
    /// <summary>
    /// Multipliers where 1 means no bonus. The HUD shows them as round(m * 100 - 100) percent, so
    /// 1.25 is shown as "25%".
    /// </summary>
    public float moreSoldiersAttack = 1, moreSoldiersDef = 1, moreSoldiersHP = 1;
    public float moreTowerDamage = 1;
    public float moreWallHP = 1;
    public float moreRepairPoints = 1;
    /// <summary>
    /// Live unit lists, handed out by reference through the getters. The archers list also holds
    /// ballistas (level 3), which the archer counter leaves out.
    /// </summary>
    public List<Soldier> infantries = new List<Soldier>();
    public List<Soldier> archers = new List<Soldier>();
    public List<Soldier> gladiators = new List<Soldier>();
    /// <summary>
    /// SaveData and LoadData index these lists directly, so they need at least four walls, four
    /// towers and six houses. Walls 0-1 form the left side and walls 2-3 the right side for repair
    /// calls.
    /// </summary>
    public List<WallController> walls = new List<WallController>();
    public List<ArcherTowerController> towers = new List<ArcherTowerController>();
    public List<HouseController> houses = new List<HouseController>();

    public SteamStatsAndAchievements m_StatsAndAchievements;

    /// <summary>
    /// First wave at which each magic is usable. LoadData re-enables an icon only when this is at
    /// or below the current wave, so the default 1000 keeps the icon disabled; each Unlock method
    /// sets it to 0.
    /// </summary>
    public int arrowRainActiveWave = 1000;
    public int vikingActiveWave = 1000;
    public int eaglesActiveWave = 1000;

    /// <summary>
    /// Last GameData built by SaveData or SaveData(bool). LoadData uses its own local instead of
    /// this field.
    /// </summary>
    private GameData data;

    /// <summary>
    /// playTime is the total played time read from the save. startTime marks the session start, so
    /// each save adds the time elapsed since then.
    /// </summary>
    private TimeSpan playTime;
    private DateTime startTime;

    private FileStream fileCheckpoint1;
    private FileStream fileCheckpoint2;
    private FileStream fileCheckpoint3;

    /// <summary>
    /// Difficulty level. 0 means neither the save nor the menu set it, and Awake then falls back to
    /// 2.
    /// </summary>
    public int difficulty;
    private DifficultyController diffController;

    public PlayerControl player;
    public WaveController waveC;

    public GameObject saveAnim;

    public RainController rain;

    public SnowController snow1;
    public SnowController snow2;

    public GameObject lifeSpr;
    public int stones;
    public int barracksLvl;
    public int archRangeLvl;

    public bool betweenWaves = true;

    private Animator goldTxtAnim;

    public GameObject pauseGame;

    public TutorialsController tutorialC;

    #region Texts
    public TextMeshProUGUI goldText;
    public GameObject goldTextObj;
    public TextMeshProUGUI spearText;

    public TextMeshProUGUI waveText;
    public TextMeshProUGUI farmersText;
    public TextMeshProUGUI soldiersText;
    public TextMeshProUGUI archersText;
    public TextMeshProUGUI incomeText;

    public TextMeshProUGUI moreSoldiersHPText;
    public TextMeshProUGUI moreSoldiersAttackText;
    public TextMeshProUGUI moreSoldiersDefenseText;
    public TextMeshProUGUI moreTowerDamageText;
    public TextMeshProUGUI moreWallHPText;
    public TextMeshProUGUI moreDogText;
    public TextMeshProUGUI moreRepairPointsText;
    public TextMeshProUGUI moreWaveTimeText;
    public TextMeshProUGUI moreHeroSpeedText;
    #endregion

    public GameObject EncyclopediaKey;
    public GameObject BuildKey;
    public GameObject TrainKey;
    public GameObject SkipKey;
    public GameObject aKey1;
    public GameObject bKey1;

    public SpriteRenderer encKeySR;
    public SpriteRenderer buildKeySR;
    public SpriteRenderer trainKeySR;
    public SpriteRenderer skipKeySR;

    public GameObject skipObj;

    public GameObject fastForwardObj;

    private Animator fastForwardAnim;

    public GameObject fastForwardKey;
    public SpriteRenderer fastForwardSR;

    public GameObject fastForwardIcon;
    public SpriteRenderer fastForwardIconSR;

    public Sprite[] joyBtnsSprites;
    public Sprite[] keyboardBtnsSprites;

    public GameObject[] disabledMagicsIcons;

    public GameObject wheel;

    /// <summary>
    /// Counts recursive SaveData attempts after an exception. It caps one save at three tries.
    /// </summary>
    int saveRetry = 0;

    /// <summary>
    /// Extra wave seconds, raised by 10 per purchase. morePlayerSpeed counts hero speed steps, each
    /// shown as 10%.
    /// </summary>
    public int moreWaveTime = 0;
    public float morePlayerSpeed = 0;
    int timeLeft;
    public BonusMenu bonusMenu;

    public DogController dog;

    public InfantryController[] soldierTypes;
    public ArcherController[] archerTypes;
    /// <summary>
    /// Filled with FindObjectsOfType during SaveData, so it holds every farmer in the scene and not
    /// just the villagers list.
    /// </summary>
    FarmerController[] farmers;

    /// <summary>
    /// Incremented only by AddBalista.
    /// </summary>
    public int balistasCnt = 0;

    /// <summary>
    /// Incremented by WheelNoLuck and stored in the save as skull_cnt.
    /// </summary>
    public int skullCnt = 0;

    public MillController farm;
    public WoodcutterController woodcuttery;
    public StoneMineController stoneMine;
    public BlacksmithController blacksmith;
    public ArmoryController armory;
    public BarracksController barracks;
    public ArcheryController archery;
    public BalistaFactController catapultFact;
    public HealerHouseController healerHouse;
    public ArenaController arena;

    public GameObject encyclopedia;

    public ArrowRain arrowRainObj;

    /// <summary>
    /// Unlock levels for the dog and the three magics. Any value above 0 counts as unlocked, and
    /// higher values mean further upgrades.
    /// </summary>
    public int dogUnlocked;
    public int arrowRainUnlocked;
    public int vikingsUnlocked;
    public int eaglesUnlocked;

    public InfantryController viking;
    /// <summary>
    /// Stored in the save. LoadData re-enables the viking icon only while this is below 3.
    /// </summary>
    public int vikingsCount = 0;

    /// <summary>
    /// Scratch lists that CheckifAnyWallDamaged clears and rebuilds on every call.
    /// </summary>
    private List<WallController> damagedWallsLeft = new List<WallController>();
    private List<WallController> damagedWallsRight = new List<WallController>();

    /// <summary>
    /// Kept in step by AddVillager and RemoveVillager. CreateVillagers stops adding once this
    /// reaches 8.
    /// </summary>
    public List<FarmerController> villagers;
    private bool wallDamaged = false;

    private EmperorController emperor;

    public AudioSource globalSounds;
    public AudioClip[] globalSoundsArr;

    /// <summary>
    /// One more than the highest wave saved so far. SaveData(bool) uses its last digit to pick the
    /// checkpoint to roll back to.
    /// </summary>
    private int waveReached;
    /// <summary>
    /// A saved value of 0 is loaded as 1.
    /// </summary>
    public int kidArchers = 0;

    public Sprite[] speedIcons;
    public int villagerGoToTrainArcher = 0;

    public Material windMat;

    private void Awake()
    {
        try
        {
            // Any failure during this lookup is swallowed, so the rest of Awake still runs.
            m_StatsAndAchievements = FindObjectOfType<SteamStatsAndAchievements>();
        }
        catch { }
        // Set ten seconds in the past, so the first save of a session already counts ten extra
        // seconds of play.
        startTime = DateTime.Now.AddSeconds(-10);
        // Read before LoadData because LoadData builds the file path from this field.
        saveFileNum = PlayerPrefs.GetInt("saveFileId");
        LoadData(saveFileNum);
        // A DifficultyController left over from the previous scene carries the difficulty chosen
        // there. A positive value overrides what LoadData restored, and the object is destroyed
        // once read. With no controller, the loaded value stays.
        diffController = FindObjectOfType<DifficultyController>();
        if (diffController == null)
        {

        }
        else
        {
            if (diffController.GetDifficulty() > 0)
            {
                difficulty = diffController.GetDifficulty();
            }
            Destroy(diffController.gameObject);
        }
        if (difficulty == 0)
        {
            difficulty = 2; //normal
        }
        // Rescales the health bar to the health that LoadData restored.
        GainHealth();
        // The HUD texts are set after LoadData so that they show the restored coins, income and
        // spears.
        goldText.text = "x " + coins;
        goldText.text = "x " + coins;
        incomeText.text = "+" + moreCoinsNextWave;
        waveText.text = string.Empty;
        spearText.text = string.Empty + spearsWithBonus;
        spears = spearsWithBonus;
        // The components cached here are needed later by PlayMoneyGainSound, PlayNoMoneySound and
        // the fast-forward methods, so those must not run before Awake.
        goldTxtAnim = goldText.GetComponent<Animator>();
        encKeySR = EncyclopediaKey.GetComponent<SpriteRenderer>();
        buildKeySR = BuildKey.GetComponent<SpriteRenderer>();
        trainKeySR = TrainKey.GetComponent<SpriteRenderer>();
        skipKeySR = SkipKey.GetComponent<SpriteRenderer>();
        fastForwardSR = fastForwardKey.GetComponent<SpriteRenderer>();
        fastForwardIconSR = fastForwardIcon.GetComponent<SpriteRenderer>();
        // The build and train key prompts start hidden.
        BuildKey.SetActive(false);
        TrainKey.SetActive(false);
        fastForwardAnim = fastForwardObj.GetComponent<Animator>();
        emperor = FindObjectOfType<EmperorController>();
        saveRetry = 0;
        try
        {
            // Resets the wind tint alpha to the light value 0.2; StartHeavySnow raises it to 0.5.
            // Steam stat errors are swallowed.
            windMat.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.2f));
            SteamUserStats.SetStat("soldiers_alive", 0);
            SteamUserStats.StoreStats();
        }
        catch { }
    }

    #region Array_methods
    /// <summary>
    /// Returns the live list, so changes made by callers affect this controller.
    /// </summary>
    public List<Soldier> GetInfantries()
    {
        return infantries;
    }

    public Soldier GetInfantry(int index)
    {
        return infantries[index];
    }

    /// <summary>
    /// Refreshes the soldier counter text on every add.
    /// </summary>
    public void AddInfantry(Soldier infantry)
    {
        infantries.Add(infantry);
        soldiersText.text = string.Empty + infantries.Count;
    }

    public void RemoveInfantry(Soldier infantry)
    {
        infantries.Remove(infantry);
        soldiersText.text = string.Empty + infantries.Count;
    }

    public void AddGladiator(Soldier gladiator)
    {
        gladiators.Add(gladiator);
    }

    public void RemoveGladiator(Soldier gladiator)
    {
        gladiators.Remove(gladiator);
    }

    public List<Soldier> GetArchers()
    {
        return archers;
    }

    public Soldier GetArcher(int index)
    {
        return archers[index];
    }

    /// <summary>
    /// Only levels 1 and 2 are counted, so ballistas (level 3) that share the list don't use up
    /// archery capacity. With 3 archers and 1 ballista the text reads "3/max".
    /// </summary>
    public void AddArcher(ArcherController archer)
    {
        archers.Add(archer);
        int archerCount = archers.Count(item => item.level <= 2); //slucaj da kraj nastane u potez poziva konstruktor, a onda se vec doda balista u Archers, ali ne treba povecat slobodna im
        archersText.text = string.Empty + archerCount + "/" + archery.maxArchers;
    }

    /// <summary>
    /// Uses the same level ≤ 2 rule as the HUD counter.
    /// </summary>
    public int CountArchersOnly()
    {
        return archers.Count(item => item.level <= 2); //slucaj da kraj nastane u potez poziva konstruktor, a onda se vec doda balista u Archers, ali ne treba povecat slobodna im
    }

    /// <summary>
    /// Adds the ballista to archers and counts it without touching the archer counter text.
    /// </summary>
    public void AddBalista(ArcherController archer)
    {
        archers.Add(archer);
        balistasCnt++;
    }

    /// <summary>
    /// Recomputes the counter with the same level rule after removal.
    /// </summary>
    public void RemoveArcher(Soldier archer)
    {
        archers.Remove(archer);
        int archerCount = archers.Count(item => item.level <= 2);
        archersText.text = string.Empty + archerCount + "/" + archery.maxArchers;
    }

    #endregion
    #region Mechanics
    /// <summary>
    /// Returns the first wounded unit it finds: infantry first, then archers below level 3, then
    /// gladiators, or null if none is wounded. Each foreach casts elements to its concrete type, so
    /// an element of another Soldier subtype would throw InvalidCastException.
    /// </summary>
    public Soldier SearchWoundedSoldier()
    {
        foreach (InfantryController soldier in infantries)
        {
            if (soldier.health < soldier.maxHealth)
            {
                return soldier;
            }
        }
        foreach (ArcherController archer in archers)
        {
            if (archer.health < archer.maxHealth && (archer.level < 3))
            {
                return archer;
            }
        }
        foreach (GladiatorController gladiator in gladiators)
        {
            if (gladiator.health < gladiator.maxHealth)
            {
                return gladiator;
            }
        }
        return null;
    }

    /// <summary>
    /// Each house whose farmerBorn wave has arrived adds a villager while fewer than 8 exist. A
    /// level-2 house first adds an extra one if fewer than 7 exist, so with 6 villagers such a
    /// house tries to create two.
    /// </summary>
    public void CreateVillagers()
    {
        for (int i = 0; i < houses.Count; i++)
        {
            if (((houses[i].farmerBorn <= waveC.waveId)) && (villagers.Count < 8))
            {
                if (houses[i].level == 2 && villagers.Count < 7)
                {
                    houses[i].CreateVillager(false, true);
                }
                houses[i].CreateVillager(true, true);
            }
        }
    }

    /// <summary>
    /// Starts a wave. It shows the "Wave N" banner animation, refills spears to the bonus count,
    /// refreshes the gold text, clears betweenWaves and revives the dog if it is unlocked.
    /// </summary>
    public void UpdateWave(int waveId)
    {
        waveText.text = "Wave " + waveId;
        waveText.GetComponent<Animator>().Play("WaveTextEffect");
        spears = spearsWithBonus;
        spearText.text = string.Empty + spears;
        goldText.text = "x " + coins;
        betweenWaves = false;
        if (dogUnlocked > 0)
        {
            dog.ReviveDog();
        }
    }

    /// <summary>
    /// Only refreshes the spear counter; spears is not changed here.
    /// </summary>
    public void ThrowSpear()
    {
        spearText.text = string.Empty + spears;
    }

    /// <summary>
    /// Used by SetSoldier and SetArcher. It deducts the amount and refreshes the gold text.
    /// </summary>
    public void PayCoins(int paid)
    {
        coins -= paid;
        goldText.text = "x " + coins;
    }

    /// <summary>
    /// Plays clip 0, adds the gold, refreshes the text, pulses it with TextSizeUp and sends the
    /// amount to the income stat. A stat failure is swallowed.
    /// </summary>
    public void GainCoins(int gold, bool effect)
    {
        globalSounds.clip = globalSoundsArr[0];
        globalSounds.Play();

        coins += gold;
        goldText.text = "x " + coins;
        PlayMoneyGainSound();
        try
        {
            SteamStatsAndAchievements.instance.statIncome(gold);
        }
        catch { }
    }

    public void SaveData()
    {
        // Declared outside the try so the catch block can close a half-written file.
        FileStream file = null;
        try
        {
            // Shows the save indicator; HideObject hides it 2.5 seconds later, whatever the
            // outcome.
            saveAnim.SetActive(true);
            BinaryFormatter bf = new BinaryFormatter();
            // Overwrites the slot's main autosave, e.g. persistentDataPath/autosave2.dat for slot
            // 2.
            file = File.Create(Application.persistentDataPath + "/autosave" + saveFileNum + ".dat");

            // Starts from a fresh GameData supplied by SerializedData. Its playedTime is added in
            // further down.
            data = new SerializedData().GetSerializedObject();
            data.musicInd = waveC.playMusicInd;
            data.musicWaves = waveC.playMusicWaves;
            // Fixed indices: fewer than four walls or towers, or six houses, throw here and take
            // the retry path.
            data.walllvl1 = walls[0].level;
            data.wallhp1 = walls[0].objHealth.health;

            data.walllvl2 = walls[1].level;
            data.wallhp2 = walls[1].objHealth.health;

            data.walllvl3 = walls[2].level;
            data.wallhp3 = walls[2].objHealth.health;

            data.walllvl4 = walls[3].level;
            data.wallhp4 = walls[3].objHealth.health;

            data.towerlvl1 = towers[0].level;
            data.towerlvl2 = towers[1].level;
            data.towerlvl3 = towers[2].level;
            data.towerlvl4 = towers[3].level;

            data.blacksmithlvl = blacksmith.level;
            data.armorylvl1 = armory.level;
            data.stoneMinelvl = stoneMine.level;
            data.woodCutterylvl = woodcuttery.level;
            data.farmlvl = farm.level;
            data.arenalvl = arena.level;

            data.house1lvl = houses[0].level;
            data.house2lvl = houses[1].level;
            data.house3lvl = houses[2].level;
            data.house4lvl = houses[3].level;
            data.house5lvl = houses[4].level;
            data.house6lvl = houses[5].level;

            data.house1vilWave = houses[0].farmerBorn;
            data.house2vilWave = houses[1].farmerBorn;
            data.house3vilWave = houses[2].farmerBorn;
            data.house4vilWave = houses[3].farmerBorn;
            data.house5vilWave = houses[4].farmerBorn;
            data.house6vilWave = houses[5].farmerBorn;

            data.barackslvl = barracks.level;
            data.archerylvl = archery.level;
            data.catapultFactlvl = catapultFact.level;
            data.healerHouselvl = healerHouse.level;
            // The healer house level is written a second time as the healer count.
            data.healers = healerHouse.level;

            #region Arrays
            data.villagers = string.Empty;
            data.villagersActions = string.Empty;

            // Every farmer in the scene writes its fromHouse and goTrain into two parallel comma
            // lists, e.g. "1,4,6" and "0,1,0". LoadData pairs them by index.
            farmers = FindObjectsOfType<FarmerController>();

            if (farmers != null)
            {
                for (int i = 0; i < farmers.Length; i++)
                {
                    data.villagers += farmers[i].fromHouse;
                    data.villagersActions += farmers[i].goTrain;
                    if (i < (farmers.Length - 1))
                    {
                        data.villagers += ",";
                        data.villagersActions += ",";
                    }
                }
            }

            data.soldiersLevel = string.Empty;
            data.soldiersPosX = string.Empty;
            data.soldiersHP = string.Empty;
            data.soldiersAction = string.Empty;

            // Only non-null infantry with health above 0 are written. A separator is added only if
            // a later valid entry follows, so there is no trailing comma and all four lists keep
            // the same length. For [A alive, B dead, C alive] the result is "levelA,levelC".
            for (int i = 0; i <infantries.Count; i++)
            {
                if ((infantries[i] != null) && (infantries[i].health > 0))
                {
                    data.soldiersLevel += infantries[i].level;
                    // InvariantCulture always writes '.' as the decimal mark, so a decimal comma
                    // can't clash with the list separator. LoadData parses with the same culture.
                    data.soldiersPosX += infantries[i].transform.position.x.ToString(CultureInfo.InvariantCulture);
                    data.soldiersHP += infantries[i].health.ToString(CultureInfo.InvariantCulture);
                     // Action 1 is written as 2. SetSoldier pairs action 1 with a destination, and
                     // the destination is not saved.
                     if (infantries[i].action == 1)
                    {
                        data.soldiersAction += 2;
                    }
                    else
                    {
                        data.soldiersAction += infantries[i].action;
                    }

                    if (infantries.Skip(i + 1).Any(s => (s != null) && (s.health > 0)))
                    {
                        data.soldiersLevel += ",";
                        data.soldiersPosX += ",";
                        data.soldiersHP += ",";
                        data.soldiersAction += ",";
                    }
                }
            }

            // Gladiators use the same live-only, no-trailing-comma scheme, but only position and
            // health are stored.
            data.gladiatorsPosX = string.Empty;
            data.gladiatorsHP = string.Empty;
            for (int i = 0; i < gladiators.Count; i++)
            {
                if ((gladiators[i] != null) && (gladiators[i].health > 0))
                {
                    data.gladiatorsPosX += gladiators[i].transform.position.x.ToString(CultureInfo.InvariantCulture);
                    data.gladiatorsHP += gladiators[i].health.ToString(CultureInfo.InvariantCulture);

                    if (gladiators.Skip(i + 1).Any(s => (s != null) && (s.health > 0)))
                    {
                        data.gladiatorsPosX += ",";
                        data.gladiatorsHP += ",";
                    }
                }
            }
            data.vikingsCnt = vikingsCount;
            data.archersLevel = string.Empty;
            data.archersPosX = string.Empty;
            data.archersHP = string.Empty;
            data.archersAction = string.Empty;

            // Walks the archers list, so ballistas are included. Each entry also appends its
            // balistaPos, keeping that list parallel to the others.
            for (int i = 0; i < archers.Count; i++)
            {
                if ((archers[i] != null) && (archers[i].health > 0))
                {
                    data.archersLevel += archers[i].level;
                    data.archersPosX += archers[i].transform.position.x.ToString(CultureInfo.InvariantCulture);
                    data.archersHP += archers[i].health.ToString(CultureInfo.InvariantCulture);
                    data.archersAction += archers[i].action;
                    data.balistaPos += archers[i].balistaPos;

                    if (archers.Skip(i + 1).Any(s => (s != null) && (s.health > 0)))
                    {
                        data.archersLevel += ",";
                        data.archersPosX += ",";
                        data.archersHP += ",";
                        data.archersAction += ",";
                        data.balistaPos += ",";
                    }
                }
            }
            #endregion
            // Bonuses are stored as they are; LoadData turns zeros back into defaults.
            data.bonusSoldiersHP = moreSoldiersHP;
            data.bonusSoldiersDamage = moreSoldiersAttack;
            data.bonusSoldiersDefense = moreSoldiersDef;
            data.bonusSpears = spearsWithBonus;
            data.repairPoints = moreRepairPoints;
            data.bonusTowerDamage = moreTowerDamage;
            data.bonusWallHP = moreWallHP;
            data.bonusHeroSpeed = morePlayerSpeed;
            data.bonusDog = dogUnlocked;
            data.skillArrowRain = arrowRainUnlocked;
            data.skillViking = vikingsUnlocked;
            data.skillEagles = eaglesUnlocked;
            data.bonusWaveTime = moreWaveTime;
            data.arrowRainWave = arrowRainActiveWave;
            data.vikingWave = vikingActiveWave;
            data.eaglesWave = eaglesActiveWave;
            data.life = health;
            data.coins = coins;
            data.diffic = difficulty;
            data.bonusCoinsNextWave = moreCoinsNextWave;
            data.wave = waveC.waveId;
            data.kids = kidArchers;
            data.skull_cnt = skullCnt;
            // waveReached only grows. Saving at wave 7 with waveReached 7 sets it to 8; saving at
            // wave 5 leaves it at 8.
            if (waveC.waveId >= waveReached)
            {
                waveReached = waveC.waveId + 1;
            }
            data.waveReached = waveReached;
            // Total = time loaded at start + playedTime of the fresh object + time since
            // startTime. startTime is not moved here, so every save in a session counts from the
            // session start. Loading 1 h and saving 20 min later stores about 1 h 20 min 10 s.
            data.playedTime = playTime + data.playedTime + DateTime.Now.Subtract(startTime);
            data.lastSaveTime = DateTime.Now;
            bf.Serialize(file, data);

            //save checkpoint file

            if ((waveC.waveId % 10) == 0)
            {
                // Checkpoints rotate by the wave's last digit: 0 writes _1, 3 writes _2 and 6
                // writes _3, so wave 13 overwrites autosaveN_2.dat. Other digits write no
                // checkpoint.
                fileCheckpoint1 = File.Create(Application.persistentDataPath + "/autosave" + saveFileNum + "_1.dat");
                bf.Serialize(fileCheckpoint1, data);
                fileCheckpoint1.Close();
            }
            else if ((waveC.waveId % 10) == 3)
            {
                fileCheckpoint2 = File.Create(Application.persistentDataPath + "/autosave" + saveFileNum + "_2.dat");
                bf.Serialize(fileCheckpoint2, data);
                fileCheckpoint2.Close();
            }
            else if ((waveC.waveId % 10) == 6)
            {
                fileCheckpoint3 = File.Create(Application.persistentDataPath + "/autosave" + saveFileNum + "_3.dat");
                bf.Serialize(fileCheckpoint3, data);
                fileCheckpoint3.Close();
            }
            // On success the main file is closed only here; on failure the catch block closes it.
            file.Close();
        }
        catch (Exception e)
        {
            // On an exception the file is closed and SaveData calls itself while saveRetry is
            // below 3. After the third failure the counter resets to 0. Each nested call schedules
            // its own HideObject.
            if (file != null)
            {
                file.Close();
            }
            saveRetry++;
            if (saveRetry < 3)
            {
                SaveData();
            }
            else
            {
                saveRetry = 0;
            }
            Debug.Log("ERROR: " + e.Message);
        }
        // Invoked by name, so renaming HideObject breaks this call silently.
        Invoke("HideObject", 2.5f);
    }

    /// <summary>
    /// Game-over save. Once waveReached is above 5, it overwrites the main autosave with a
    /// checkpoint chosen by waveReached % 10: 3-5 loads _1, 6-8 loads _2, and 9, 0, 1 or 2 loads
    /// _3. waveReached is kept and life is set to maxHealth. For waveReached 14 the wave-10
    /// checkpoint _1 is used. If that checkpoint file is missing, the fresh GameData is written
    /// instead. At 5 or below nothing is written.
    /// </summary>
    public void SaveData(bool gameOver)
    {
        try
        {
            saveAnim.SetActive(true);
            if (waveReached > 5)
            {
                BinaryFormatter bf = new BinaryFormatter();
                data = new SerializedData().GetSerializedObject();
                if (waveReached % 10 >= 3 && waveReached % 10 <= 5)
                {
                    if (saveFileNum > 0 && File.Exists(Application.persistentDataPath + "/autosave" + saveFileNum + "_1.dat"))
                    {
                        using (FileStream checkpointFile = File.Open(Application.persistentDataPath + "/autosave" + saveFileNum + "_1.dat", FileMode.Open))
                        {
                            data = (GameData)bf.Deserialize(checkpointFile);
                        }
                        data.waveReached = waveReached;
                        data.life = maxHealth;
                    }
                }
                else if (saveFileNum > 0 && (waveReached % 10 >= 6 && waveReached % 10 <= 8))
                {
                    if (File.Exists(Application.persistentDataPath + "/autosave" + saveFileNum + "_2.dat"))
                    {
                        using (FileStream checkpointFile = File.Open(Application.persistentDataPath + "/autosave" + saveFileNum + "_2.dat", FileMode.Open))
                        {
                            data = (GameData)bf.Deserialize(checkpointFile);
                        }
                        data.waveReached = waveReached;
                        data.life = maxHealth;
                    }
                }
                else if ((saveFileNum > 0) && File.Exists(Application.persistentDataPath + "/autosave" + saveFileNum + "_3.dat"))
                {
                    using (FileStream checkpointFile = File.Open(Application.persistentDataPath + "/autosave" + saveFileNum + "_3.dat", FileMode.Open))
                    {
                        data = (GameData)bf.Deserialize(checkpointFile);
                    }
                    data.waveReached = waveReached;
                    data.life = maxHealth;
                }
                using (FileStream file = File.Create(Application.persistentDataPath + "/autosave" + saveFileNum + ".dat"))
                {
                    bf.Serialize(file, data);
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("ERROR: " + e.Message);
        }
        Invoke("HideObject", 2.5f);
    }

    /// <summary>
    /// Restores the scene only if the main autosave exists; otherwise the inspector values stay.
    /// The path comes from saveFileNum. Any exception is logged, leaving the scene partly restored.
    /// </summary>
    public void LoadData(int saveFileId)
    {
        try
        {
            if (File.Exists(Application.persistentDataPath + "/autosave" + saveFileNum + ".dat"))
            {
                BinaryFormatter bf = new BinaryFormatter();
                GameData data;
                using (FileStream file = File.Open(Application.persistentDataPath + "/autosave" + saveFileNum + ".dat", FileMode.Open))
                {
                    data = (GameData)bf.Deserialize(file);
                }
                waveC.playMusicInd = data.musicInd;
                waveC.playMusicWaves = data.musicWaves;
                playTime = data.playedTime;
                coins = data.coins;
                health = data.life;
                difficulty = data.diffic;
                waveC.waveId = data.wave;
                waveReached = data.waveReached;
                // SetHealth(0) rescales the health bar without taking damage. If the loaded life
                // is already 0 or less, it also starts the game-over save and scene change.
                SetHealth(0);
                // A stored 0 is replaced by the neutral default: 1 for multipliers and spears, 6
                // for income.
                moreSoldiersHP = data.bonusSoldiersHP == 0 ? 1 : data.bonusSoldiersHP;
                moreSoldiersAttack = data.bonusSoldiersDamage == 0 ? 1 : data.bonusSoldiersDamage;
                moreSoldiersDef = data.bonusSoldiersDefense == 0 ? 1 : data.bonusSoldiersDefense;
                moreCoinsNextWave = data.bonusCoinsNextWave == 0 ? 6 : data.bonusCoinsNextWave;
                spearsWithBonus = data.bonusSpears == 0 ? 1 : data.bonusSpears;
                moreRepairPoints = data.repairPoints == 0 ? 1 : data.repairPoints;
                moreTowerDamage = data.bonusTowerDamage == 0 ? 1 : data.bonusTowerDamage;
                moreWallHP = data.bonusWallHP == 0 ? 1 : data.bonusWallHP;
                morePlayerSpeed = data.bonusHeroSpeed;
                dogUnlocked = data.bonusDog;
                arrowRainUnlocked = data.skillArrowRain;
                vikingsUnlocked = data.skillViking;
                eaglesUnlocked = data.skillEagles;
                moreWaveTime = data.bonusWaveTime;
                arrowRainActiveWave = data.arrowRainWave;
                vikingActiveWave = data.vikingWave;
                eaglesActiveWave = data.eaglesWave;

                // An icon's disabled cover is hidden only when the magic is unlocked and its
                // active wave has been reached. The viking icon also needs vikingsCount below 3.
                if (arrowRainUnlocked > 0 && (arrowRainActiveWave <= waveC.waveId))
                {
                    disabledMagicsIcons[0].SetActive(false);
                }
                if ((vikingsUnlocked > 0) && (vikingActiveWave <= waveC.waveId) && (vikingsCount < 3))
                {
                    disabledMagicsIcons[1].SetActive(false);
                }
                if (eaglesUnlocked > 0 && (eaglesActiveWave <= waveC.waveId))
                {
                    disabledMagicsIcons[2].SetActive(false);
                }
                // covers[8] is the dog's lock cover. The dog object is activated and brought to
                // its saved level.
                if (dogUnlocked > 0)
                {
                    bonusMenu.covers[8].SetActive(false);
                    dog.gameObject.SetActive(true);
                    dog.SetBonuses(dogUnlocked);
                    moreDogText.text = "lvl." + dogUnlocked;
                }
                else
                {
                    moreDogText.text = string.Empty;
                }
                // Each active bonus hides its lock cover and shows its percent, e.g. a wall
                // multiplier of 1.2 shows "20%". Inactive bonuses clear their text.
                if (moreWallHP > 1)
                {
                    bonusMenu.covers[4].SetActive(false);
                    moreWallHPText.text =  Math.Round(moreWallHP * 100 - 100, 0) + "%";
                }
                else
                {
                    moreWallHPText.text = string.Empty;
                }
                if (moreSoldiersAttack > 1)
                {
                    bonusMenu.covers[0].SetActive(false);
                    moreSoldiersAttackText.text = Math.Round(moreSoldiersAttack * 100 - 100, 0) + "%";
                }
                else
                {
                    moreSoldiersAttackText.text = string.Empty;
                }
                if (moreSoldiersDef > 1)
                {
                    bonusMenu.covers[2].SetActive(false);
                    moreSoldiersDefenseText.text = Math.Round(moreSoldiersDef * 100 - 100, 0) + "%";
                }
                else
                {
                    moreSoldiersDefenseText.text = string.Empty;
                }
                if (moreSoldiersHP > 1)
                {
                    bonusMenu.covers[1].SetActive(false);
                    moreSoldiersHPText.text = Math.Round(moreSoldiersHP * 100 - 100, 0) + "%";
                }
                else
                {
                    moreSoldiersHPText.text = string.Empty;
                }
                if (moreRepairPoints > 1)
                {
                    bonusMenu.covers[5].SetActive(false);
                    moreRepairPointsText.text = "+" + Math.Round(moreRepairPoints * 100 - 100, 0) + "%";
                }
                else
                {
                    moreRepairPointsText.text = string.Empty;
                }
                // The wave-time text is set only when the value is above 1 and is not cleared
                // otherwise.
                if (moreWaveTime > 1)
                {
                    bonusMenu.covers[7].SetActive(false);
                    moreWaveTimeText.text = "+ " + moreWaveTime + "s";
                }
                if (moreTowerDamage > 1)
                {
                    bonusMenu.covers[3].SetActive(false);
                    moreTowerDamageText.text = Math.Round(moreTowerDamage * 100 - 100, 0) + "%";
                }
                else
                {
                    moreTowerDamageText.text = string.Empty;
                }
                if (morePlayerSpeed > 0)
                {
                    bonusMenu.covers[6].SetActive(false);
                    // Speed steps show as steps × 10, so 2 shows "20%". The player then re-reads
                    // its bonuses.
                    moreHeroSpeedText.text = morePlayerSpeed * 10 + "%";
                    player.SetPlayerBonuses();
                }
                else
                {
                    moreHeroSpeedText.text = string.Empty;
                }
                kidArchers = data.kids == 0 ? 1 : data.kids;

                // Walls, towers and houses are restored at the fixed indices that SaveData wrote.
                walls[0].SetWall(data.walllvl1, data.wallhp1, true);
                walls[1].SetWall(data.walllvl2, data.wallhp2, true);
                walls[2].SetWall(data.walllvl3, data.wallhp3, true);
                walls[3].SetWall(data.walllvl4, data.wallhp4, true);

                towers[0].SetTower(data.towerlvl1, true);
                towers[1].SetTower(data.towerlvl2, true);
                towers[2].SetTower(data.towerlvl3, true);
                towers[3].SetTower(data.towerlvl4, true);

                blacksmith.SetBlacksmith(data.blacksmithlvl, true);
                arena.SetArena(data.arenalvl, true);
                armory.SetArmory(data.armorylvl1, true);
                stoneMine.SetStoneMine(data.stoneMinelvl, true);
                woodcuttery.SetWoodcuttery(data.woodCutterylvl, true);
                farm.SetMill(data.farmlvl, true);
                houses[0].SetHouse(data.house1lvl, data.house1vilWave, true);
                houses[1].SetHouse(data.house2lvl, data.house2vilWave, true);
                houses[2].SetHouse(data.house3lvl, data.house3vilWave, true);
                houses[3].SetHouse(data.house4lvl, data.house4vilWave, true);
                houses[4].SetHouse(data.house5lvl, data.house5vilWave, true);
                houses[5].SetHouse(data.house6lvl, data.house6vilWave, true);

                #region Arrays
                // Rebuilds the farmer lists. Action 1 spawns a first-type infantry at x 18.64,
                // action 2 a first-type archer at x 0, and anything else recreates a villager at
                // its house. fromHouse is 1-based, so house 1 maps to houses[0]. Both lists must
                // have the same length.
                if ((data.villagers != string.Empty) && (data.villagersActions != string.Empty) && (data.villagers != null) && (data.villagersActions != null))
                {
                    int[] villagersArr = data.villagers.Split(',').Select(int.Parse).ToArray();
                    int[] villagersActionsArr = data.villagersActions.Split(',').Select(int.Parse).ToArray();
                    for (int i = 0; i < villagersArr.Length; i++)
                    {
                        if (villagersActionsArr[i] == 1)
                        {
                            InfantryController soldier = Instantiate(soldierTypes[0], new Vector2(18.64f, 0.78f), transform.rotation);
                            AddInfantry(soldier);
                        }
                        else if (villagersActionsArr[i] == 2)
                        {
                            ArcherController archer = Instantiate(archerTypes[0], new Vector2(0f, 0.78f), transform.rotation);
                            AddArcher(archer);
                        }
                        else
                        {
                            houses[villagersArr[i] - 1].CreateVillager(true, true);
                        }
                    }
                }
                #endregion

                // A saved barracks level of 4 is restored as 3; other levels are restored
                // unchanged.
                if (data.barackslvl == 4)
                {
                    barracks.SetBarracks(data.barackslvl - 1, true);
                }
                else
                {
                    barracks.SetBarracks(data.barackslvl, true);
                }
                archery.SetArchery(data.archerylvl, true);
                catapultFact.SetBalistaFact(data.catapultFactlvl, true);
                healerHouse.SetHealerHouse(data.healerHouselvl, true);
                vikingsCount = data.vikingsCnt;
                #region Arrays_2
                // Saved levels are 1-based indices into soldierTypes, so "2,1" spawns
                // soldierTypes[1] and soldierTypes[0] at their saved x with y 0.78. Health is set
                // directly from the save, and a saved action 3 becomes 2.
                if (data.soldiersLevel != string.Empty && (data.soldiersPosX != string.Empty) && (data.soldiersHP != string.Empty) && (data.soldiersAction != string.Empty) && (data.soldiersLevel != null))
                {
                    int[] soldiersLevelArr = data.soldiersLevel.Split(',').Select(int.Parse).ToArray();
                    float[] soldiersPosX = data.soldiersPosX.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    float[] soldiersHP = data.soldiersHP.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    int[] soldiersActions = data.soldiersAction.Split(',').Select(int.Parse).ToArray();
                    for (int i = 0; i < soldiersLevelArr.Length; i++)
                    {
                        InfantryController soldier = Instantiate(soldierTypes[soldiersLevelArr[i] - 1], new Vector2(soldiersPosX[i], 0.78f), transform.rotation);
                        soldier.health = soldiersHP[i];
                        soldier.action = (soldiersActions[i] == 3) ? 2 : soldiersActions[i];
                        AddInfantry(soldier);
                    }
                }

                // The arena creates each gladiator, which is then given its saved health and
                // placed at y 1.43.
                if (data.gladiatorsHP != string.Empty && (data.gladiatorsPosX != string.Empty) && (data.gladiatorsHP != null) && (data.gladiatorsPosX != null))
                {
                    float[] gladiatorsHP = data.gladiatorsHP.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    float[] gladiatorsPosX = data.gladiatorsPosX.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    for (int i = 0; i < gladiatorsHP.Length; i++)
                    {
                        GladiatorController gladiator = arena.CreateGladiatorOnStart();
                        gladiator.health = gladiatorsHP[i];
                        gladiator.transform.position = new Vector2(gladiatorsPosX[i], 1.43f);
                    }
                }

                // Level-3 entries are ballistas: they spawn at y 1.72, join through AddBalista and
                // get their saved balistaPos. Other levels spawn at y 0.82 through AddArcher. The
                // parsed lists are read by the same index.
                if ((data.archersLevel != string.Empty) && (data.archersPosX != string.Empty) && (data.archersHP != string.Empty) && (data.archersAction != string.Empty) && (data.balistaPos != string.Empty) && (data.archersLevel != null))
                {
                    int[] archersLevelArr = data.archersLevel.Split(',').Select(int.Parse).ToArray();
                    float[] archersPosX = data.archersPosX.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    float[] archersHP = data.archersHP.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    int[] archersActions = data.archersAction.Split(',').Select(int.Parse).ToArray();
                    int[] positionInBalista = data.balistaPos.Split(',').Select(int.Parse).ToArray();
                    for (int i = 0; i < archersLevelArr.Length; i++)
                    {
                        ArcherController archer = Instantiate(archerTypes[archersLevelArr[i] - 1], new Vector2(archersPosX[i], archersLevelArr[i] == 3 ? 1.72f : 0.82f), transform.rotation);
                        archer.health = archersHP[i];
                        archer.action = (archersActions[i] == 3) ? 2 : archersActions[i];
                        if (archersLevelArr[i] != 3)
                        {
                            AddArcher(archer);
                        }
                        else
                        {
                            AddBalista(archer);
                            archer.balistaPos = positionInBalista[i];
                        }
                    }
                }
                #endregion

                // The income text is refreshed here because moreCoinsNextWave may have changed
                // during the load.
                skullCnt = data.skull_cnt;
                incomeText.text = "+" + moreCoinsNextWave;

                try
                {
                    // Reports infantry plus the whole archers list, ballistas included. Errors are
                    // swallowed.
                    SteamUserStats.SetStat("soldiers_alive", (infantries.Count + archers.Count)); 
                }
                catch { }
            }
        }
        catch (Exception e)
        {
            Debug.Log("ERROR: " + e.Message);
        }
    }
    #endregion

    /// <summary>
    /// Called by name through Invoke from both SaveData overloads.
    /// </summary>
    private void HideObject()
    {
        saveAnim.SetActive(false);
    }

    /// <summary>
    /// A time scale of 0 also stops Invoke timers, which run on scaled time, until the scale is
    /// raised again.
    /// </summary>
    public void ShowEncyclopedia()
    {
        encyclopedia.SetActive(true);
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Drops the arrow rain from height 14.5 above the given x.
    /// </summary>
    public void CallArrowRain(float x)
    {
        arrowRainObj.CallArrowRain(new Vector3(x, 14.5f, 0f));
    }

    //Zove se pri magiji za poziv podrske viking.
    public void CallViking(float x)
    {
        // Spawns one unit left of x. Up to x 72 the viking gets FlipControl(-500), beyond it 500,
        // so x 50 spawns at 49 with -500. Health is scaled by the HP bonus, and the counter text
        // is updated the way AddInfantry does it.
        InfantryController soldier = Instantiate(viking, new Vector2(x - 1, 0.82f), this.transform.rotation);
        if (x <= 72)
        {
            soldier.FlipControl(-500f);
        }
        else
        {
            soldier.FlipControl(500f);
        }
        soldier.health = soldier.baseHealth * moreSoldiersHP;
        infantries.Add(soldier);
        soldiersText.text = string.Empty + infantries.Count;
    }

    #region Weather
    /// <summary>
    /// Plays the current clip at once, then StartRainSound switches to clip 1 after 6 seconds.
    /// Errors are swallowed.
    /// </summary>
    public void StartRain()
    {
        try
        {
            Invoke("StartRainSound", 6f);
            globalSounds.Play();
            rain.StartRain();
        }
        catch { }
    }

    public void StopRain()
    {
        try
        {
            rain.StopRain();
        }
        catch { }
    }

    /// <summary>
    /// Raises the wind tint alpha to 0.5 during heavy snow; StopHeavySnow puts it back to 0.2.
    /// </summary>
    public void StartHeavySnow()
    {
        try
        {
            windMat.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
            snow2.StartSnow();
        }
        catch { }
    }

    public void StopHeavySnow()
    {
        try
        {
            windMat.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.2f));
            snow2.StopSnow();
        }
        catch { }
    }
    #endregion

    /// <summary>
    /// Subtracts damage. The bar is rescaled only while health is 50 or more, so below that it
    /// keeps its last width. At 0 or less the game-over rollback save runs, and GameOver loads 0.5
    /// s later through Invoke.
    /// </summary>
    public void SetHealth(float damage)
    {
        health -= damage;
        if (health >= 50)
        {
            lifeSpr.transform.localScale = new Vector3((90 * (health / maxHealth)), 90f, 90f);
        }
        if (health <= 0)
        {
            SaveData(true);
            try
            {
                Invoke("GameOver", 0.5f);
                SteamUserStats.SetStat("game_over", 1);
                SteamUserStats.StoreStats();
            }
            catch { }
        }
    }

    /// <summary>
    /// Doesn't change health; it only rescales the bar while health is at least 20.
    /// </summary>
    public void GainHealth()
    {
        if (health >= 20)
        {
            lifeSpr.transform.localScale = new Vector3((90 * (health / maxHealth)), 90f, 90f);
        }
    }
    #region Create_Soldiers
    /// <summary>
    /// Here level is a 0-based index into soldierTypes, unlike the 1-based levels in save data.
    /// Pays first, spawns at y 0.78, scales health by the HP bonus and sets speed to 0. If
    /// SetPreviousAction leaves action 1, the soldier walks to destinationX.
    /// </summary>
    public void SetSoldier(int level, float x, int pay, int action, float destinationX)
    {
        PayCoins(pay);
        InfantryController soldier = Instantiate(soldierTypes[level], new Vector2(x, 0.78f), this.transform.rotation);
        soldier.health = soldier.baseHealth * moreSoldiersHP;
        soldier.speed = 0;
        soldier.SetPreviousAction(action);
        if (soldier.action == 1)
        {
            soldier.GoToDestination2(destinationX);
        }
        AddInfantry(soldier);
    }

    /// <summary>
    /// Same flow as SetSoldier for archers, spawning at y 0.82 and joining through AddArcher.
    /// </summary>
    public void SetArcher(int level, float x, int pay, int action, float destinationX)
    {
        PayCoins(pay);
        ArcherController archer = Instantiate(archerTypes[level], new Vector2(x, 0.82f), this.transform.rotation);
        archer.health = archer.baseHealth * moreSoldiersHP;
        archer.speed = 0;
        archer.SetPreviousAction(action);
        if (archer.action == 1)
        {
            archer.GoToDestination2(destinationX);
        }
        AddArcher(archer);
    }
    #endregion

    #region FarmersMechanic

    /// <summary>
    /// Villagers from houses 1-3 each go to a random wall from the list. Random.Range with ints
    /// excludes the upper bound, so the pick is 0 to Count-1. The list must not be empty.
    /// </summary>
    public void CallLeftVillagersToRepair(List<WallController> walls)
    {
        foreach (FarmerController farmer in villagers)
        {
            if (farmer.fromHouse <= 3)
            {
                farmer.GoRepairWall(walls[UnityEngine.Random.Range(0, walls.Count)]);
            }
        }
    }

    /// <summary>
    /// Villagers from houses above 3 each go to a random wall from the given right-side list.
    /// </summary>
    public void CallRightVillagersToRepair(List<WallController> walls)
    {
        foreach (FarmerController farmer in villagers)
        {
            if (farmer.fromHouse > 3)
            {
                farmer.GoRepairWall(walls[UnityEngine.Random.Range(0, walls.Count)]);
            }
        }
    }

    /// <summary>
    /// Rebuilds both damaged lists and sends each side's villagers only if that side has a damaged,
    /// built (level &gt; 0) wall. It always returns true. wallDamaged is only ever set to true
    /// here.
    /// </summary>
    public bool CheckifAnyWallDamaged()
    {
        damagedWallsLeft.Clear();
        damagedWallsRight.Clear();
        for (int i = 1; i >= 0; i--)
        {
            if ((walls[i].level > 0) && (walls[i].damaged))
            {
                damagedWallsLeft.Add(walls[i]);
                wallDamaged = true;
            }
        }
        if (damagedWallsLeft.Count > 0)
        {
            CallLeftVillagersToRepair(damagedWallsLeft);
        }

        for (int i = 2; i < 4; i++)
        {
            if ((walls[i].level > 0) && (walls[i].damaged))
            {
                damagedWallsRight.Add(walls[i]);
                wallDamaged = true;
            }
        }

        if (damagedWallsRight.Count > 0)
        {
            CallRightVillagersToRepair(damagedWallsRight);
        }
        return true;
    }

    /// <summary>
    /// Checks wall 1 before wall 0 and returns the first built, damaged one, or null.
    /// </summary>
    public WallController CheckIfLeftWallsDamaged()
    {
        for (int i = 1; i >= 0; i--)
        {
            if ((walls[i].level > 0) && (walls[i].damaged))
            {
                return walls[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Checks wall 2 before wall 3 and returns the first built, damaged one, or null.
    /// </summary>
    public WallController CheckIfRightWallsDamaged()
    {
        for (int i = 2; i < 4; i++)
        {
            if ((walls[i].level > 0) && (walls[i].damaged))
            {
                return walls[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Keeps the farmer counter text in step with the list.
    /// </summary>
    public void AddVillager(FarmerController villager)
    {
        villagers.Add(villager);
        farmersText.text = string.Empty + villagers.Count;
    }

    public void RemoveVillager(FarmerController villager)
    {
        villagers.Remove(villager);
        farmersText.text = string.Empty + villagers.Count;
    }
    #endregion

    #region BonusPanelOptions
    /// <summary>
    /// Adds to the HP multiplier, so 1 + 0.1 shows "10%". It lights the bonus, hides its cover and
    /// pushes the new total to every infantry, archer and gladiator.
    /// </summary>
    public void SetMoreSoldierHP(float bonus)
    {
        moreSoldiersHP += bonus;
        moreSoldiersHPText.text = Math.Round(moreSoldiersHP * 100 - 100, 0) + "%";
        bonusMenu.lights[4].SetActive(true);
        bonusMenu.covers[1].SetActive(false);
        foreach (InfantryController soldier in infantries)
        {
            soldier.SetBonusHP(moreSoldiersHP);
        }
        foreach (ArcherController archer in archers)
        {
            archer.SetBonusHP(moreSoldiersHP);
        }
        foreach (GladiatorController gladiator in gladiators)
        {
            gladiator.SetBonusHP(moreSoldiersHP);
        }
    }

    /// <summary>
    /// Adds to the attack multiplier and pushes the total to every unit. The achievement fires once
    /// the total reaches 1.3, i.e. +30%.
    /// </summary>
    public void SetMoreSoldierAttack(float bonus)
    {
        moreSoldiersAttack += bonus;
        moreSoldiersAttackText.text = Math.Round(moreSoldiersAttack * 100 - 100, 0) + "%";
        bonusMenu.lights[3].SetActive(true);
        bonusMenu.covers[0].SetActive(false);

        foreach (InfantryController soldier in infantries)
        {
            soldier.SetBonusAttack(moreSoldiersAttack);
        }
        foreach (ArcherController archer in archers)
        {
            archer.SetBonusAttack(moreSoldiersAttack);
        }
        foreach (GladiatorController gladiator in gladiators)
        {
            gladiator.SetBonusAttack(moreSoldiersAttack);
        }
        if (moreSoldiersAttack >= 1.3f)
        {
            m_StatsAndAchievements.UnlockAchievement(SteamStatsAndAchievements.Achievement.attack_30);
        }
    }

    /// <summary>
    /// Same flow for defense, with its achievement at a total of 1.3.
    /// </summary>
    public void SetMoreSoldierDefense(float bonus)
    {
        moreSoldiersDef += bonus;

        moreSoldiersDefenseText.text = Math.Round(moreSoldiersDef * 100 - 100, 0) + "%";
        bonusMenu.lights[5].SetActive(true);
        bonusMenu.covers[2].SetActive(false);
        foreach (InfantryController soldier in infantries)
        {
            soldier.SetBonusDefense(moreSoldiersDef);
        }
        foreach (ArcherController archer in archers)
        {
            archer.SetBonusDefense(moreSoldiersDef);
        }
        foreach (GladiatorController gladiator in gladiators)
        {
            gladiator.SetBonusDefense(moreSoldiersDef);
        }
        if (moreSoldiersDef >= 1.3f)
        {
            m_StatsAndAchievements.UnlockAchievement(SteamStatsAndAchievements.Achievement.defense_30);
        }
    }

    /// <summary>
    /// Raises both the spears left this wave and the refill count used by later waves.
    /// </summary>
    public void SetMoreSpears(int bonus)
    {
        spears += bonus;
        spearsWithBonus += bonus;
        spearText.text = string.Empty + spears;
    }

    /// <summary>
    /// Raises the per-wave income and also pays the bonus at once through GainCoins, which plays
    /// its sound and records the stat.
    /// </summary>
    public void SetMoreWaveCoins(int bonus)
    {
        moreCoinsNextWave += bonus;
        GainCoins(bonus, false);
        incomeText.text = "+" + moreCoinsNextWave;
    }

    /// <summary>
    /// Each purchase adds 0.25. Every wall's repair speed becomes multiplier × 10, so 1.25 gives
    /// 12.5 and shows "+25%".
    /// </summary>
    public void SetMoreRepairPoints()
    {
        moreRepairPoints += 0.25f;
        bonusMenu.lights[8].SetActive(true);
        bonusMenu.covers[5].SetActive(false);
        moreRepairPointsText.text = "+" + Math.Round(moreRepairPoints * 100 - 100, 0) + "%";
        foreach (WallController wall in walls)
        {
            wall.objHealth.repairSp = moreRepairPoints * 10;
        }
    }

    /// <summary>
    /// Adds to the tower multiplier and pushes the total to every tower. Achievement errors are
    /// swallowed.
    /// </summary>
    public void SetMoreTowerAttack(float bonus)
    {
        moreTowerDamage += bonus;
        moreTowerDamageText.text = Math.Round(moreTowerDamage * 100 - 100, 0) + "%";
        bonusMenu.lights[6].SetActive(true);
        bonusMenu.covers[3].SetActive(false);
        foreach (ArcherTowerController tower in towers)
        {
            tower.SetBonusDamage(moreTowerDamage);
        }
        try
        {
            m_StatsAndAchievements.UnlockAchievement(SteamStatsAndAchievements.Achievement.attackwheel);
        }
        catch { }
    }

    /// <summary>
    /// One speed step per purchase, shown as step × 10 percent. The player then re-reads its
    /// bonuses.
    /// </summary>
    public void SetMoreHeroSpeed()
    {
        morePlayerSpeed++;
        bonusMenu.lights[9].SetActive(true);
        bonusMenu.covers[6].SetActive(false);
        moreHeroSpeedText.text = morePlayerSpeed * 10 + "%";
        player.SetPlayerBonuses();
        try
        {
            SteamUserStats.SetStat("general_speed", 1);
            SteamUserStats.StoreStats();
        }
        catch { }
    }

    /// <summary>
    /// The light and cover change only on the first purchase, while the multiplier is still 1 or
    /// less. Each wall receives 1 + this bonus, e.g. 0.2 gives SetWallHP(1.2).
    /// </summary>
    public void SetMoreWallHP(float bonus)
    {
        if (moreWallHP <= 1)
        {
            bonusMenu.lights[7].SetActive(true);
            bonusMenu.covers[4].SetActive(false);
        }
        moreWallHP += bonus;
        moreWallHPText.text = Math.Round(moreWallHP * 100 - 100, 0) + "%";
        foreach (WallController wall in walls)
        {
            wall.SetWallHP(1 + bonus);
        }
    }
    #endregion

    #region Skills
    /// <summary>
    /// The first unlock lights the bonus, hides its cover and activates the dog. Later unlocks
    /// raise the dog's level through SetBonuses. The text shows "lvl.N".
    /// </summary>
    public void UnlockDog()
    {
        dogUnlocked++;
        if (dogUnlocked == 1)
        {
            bonusMenu.lights[11].SetActive(true);
            bonusMenu.covers[8].SetActive(false);
            dog.gameObject.SetActive(true);
        }
        else
        {
            dog.SetBonuses(dogUnlocked);
        }
        moreDogText.text = "lvl." + dogUnlocked;
        try
        {
            m_StatsAndAchievements.UnlockAchievement(SteamStatsAndAchievements.Achievement.dog);
        }
        catch { }
    }

    /// <summary>
    /// The first unlock shows the tutorial 4.2 s later. The all-spells achievement fires when the
    /// other two magics are already unlocked.
    /// </summary>
    public void UnlockArrowRain()
    {
        arrowRainUnlocked++;
        arrowRainActiveWave = 0; //restartira do waveevenet
        bonusMenu.lights[2].SetActive(true);
        disabledMagicsIcons[0].SetActive(false);
        if (arrowRainUnlocked == 1)
        {
            Invoke("ShowTutorialArrowRain", 4.2f);
        }
        try
        {
            m_StatsAndAchievements.UnlockAchievement(SteamStatsAndAchievements.Achievement.arrowrain);
            if (vikingsUnlocked > 0 && (eaglesUnlocked > 0))
            {
                m_StatsAndAchievements.UnlockAchievement(SteamStatsAndAchievements.Achievement.allSpells);
            }
        }
        catch { }
    }

    /// <summary>
    /// Makes the magic usable at once. Existing level-5 infantry get +0.1 per viking level above
    /// the first on top of the global multipliers, so level 3 adds 0.2.
    /// </summary>
    public void UnlockViking()
    {
        vikingsUnlocked++;
        vikingActiveWave = 0;
        bonusMenu.lights[1].SetActive(true);
        disabledMagicsIcons[1].SetActive(false);

        foreach (InfantryController soldier in infantries)
        {
            if (soldier.level == 5 && (vikingsUnlocked > 0))
            {
                soldier.SetBonusHP(moreSoldiersHP + (vikingsUnlocked - 1) * 0.1f);
                soldier.SetBonusDefense(moreSoldiersDef + (vikingsUnlocked - 1) * 0.1f);
                soldier.SetBonusAttack(moreSoldiersAttack + (vikingsUnlocked - 1) * 0.1f);

            }
        }
        if (vikingsUnlocked == 1)
        {
            Invoke("ShowTutorialSummonWarrior", 4.2f);
        }
        try
        {
            m_StatsAndAchievements.UnlockAchievement(SteamStatsAndAchievements.Achievement.summonsoldier);
            if (arrowRainUnlocked > 0 && (eaglesUnlocked > 0))
            {
                m_StatsAndAchievements.UnlockAchievement(SteamStatsAndAchievements.Achievement.allSpells);
            }
        }
        catch { }
    }

    /// <summary>
    /// Has no achievement of its own, only the all-spells check.
    /// </summary>
    public void UnlockEagles()
    {
        eaglesUnlocked++;
        eaglesActiveWave = 0;
        bonusMenu.lights[0].SetActive(true);
        disabledMagicsIcons[2].SetActive(false);
        if (eaglesUnlocked == 1)
        {
            Invoke("ShowTutorialWrathOfGods", 4.2f);
        }
        try
        {
            if (arrowRainUnlocked > 0 && (vikingsUnlocked > 0))
            {
                m_StatsAndAchievements.UnlockAchievement(SteamStatsAndAchievements.Achievement.allSpells);
            }
        }
        catch { }
    }

    /// <summary>
    /// Each purchase adds 10 seconds; the text shows the total, e.g. "+ 20s".
    /// </summary>
    public void SetMoreWaveTime()
    {
        moreWaveTime += 10;
        bonusMenu.lights[10].SetActive(true);
        bonusMenu.covers[7].SetActive(false);
        moreWaveTimeText.text = "+ " + moreWaveTime + "s";
    }
    #endregion

    #region Sound
    public void Play_Built()
    {
        globalSounds.clip = globalSoundsArr[0];
        globalSounds.Play();
    }

    /// <summary>
    /// Called by name from StartRain 6 seconds after the rain starts.
    /// </summary>
    public void StartRainSound()
    {
        globalSounds.clip = globalSoundsArr[1];
        globalSounds.Play();
    }

    public void StopFarmersRepairing()
    {
        for (int i = 0; i < villagers.Count; i++)
        {
            villagers[i].StopRepairing();
        }
    }

    /// <summary>
    /// Plays the failure clip and shakes the gold text. PlayNoMoneySound2 plays the clip alone.
    /// </summary>
    public void PlayNoMoneySound()
    {
        globalSounds.PlayOneShot(globalSoundsArr[4]); //Default_Fail_Cash_MS_002

        goldTxtAnim.Play("NoMoneyEffect");
    }

    public void PlayNoMoneySound2()
    {
        globalSounds.PlayOneShot(globalSoundsArr[4]); //Default_Fail_Cash_MS_002
    }

    public void PlayMoneyGainSound()
    {
        goldTxtAnim.Play("TextSizeUp");
    }

    public void PlayBuildingUpgrade()
    {
        globalSounds.PlayOneShot(globalSoundsArr[3]);
    }
    #endregion

    /// <summary>
    /// Resets time to normal speed before showing the fast-forward control.
    /// </summary>
    public void ShowFastForward()
    {
        Time.timeScale = 1f;

        fastForwardObj.SetActive(true);
    }

    public void HideFastForward()
    {
        Time.timeScale = 1f;
        fastForwardObj.SetActive(false);
    }

    /// <summary>
    /// Speeds time to 1.8. ReturnTimeSpeed clears the animator flag after 1 second of scaled time,
    /// about 0.56 s of real time at this speed.
    /// </summary>
    public void SpeedTime()
    {
        fastForwardIconSR.sprite = speedIcons[1];
        fastForwardAnim.SetInteger("timeSpeed", 2);
        globalSounds.PlayOneShot(globalSoundsArr[5]);
        Invoke("ReturnTimeSpeed", 1);
        Time.timeScale = 1.8f;
    }

    /// <summary>
    /// Returns to normal speed with the same sound and animator reset as SpeedTime.
    /// </summary>
    public void NormalTime()
    {
        fastForwardIconSR.sprite = speedIcons[0];
        fastForwardAnim.SetInteger("timeSpeed", 1);
        globalSounds.PlayOneShot(globalSoundsArr[5]);
        Invoke("ReturnTimeSpeed", 1);
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Sets normal speed and the normal icon without sound or animation.
    /// </summary>
    public void NormalTime2()
    {
        fastForwardIconSR.sprite = speedIcons[0];
        Time.timeScale = 1f;
    }

    public void ReturnTimeSpeed()
    {
        fastForwardAnim.SetInteger("timeSpeed", 0);
    }

    /// <summary>
    /// These three are called by name from the Unlock methods and open tutorial pages 7, 8 and 9.
    /// </summary>
    public void ShowTutorialArrowRain()
    {
        tutorialC.gameObject.SetActive(true);
        tutorialC.ShowTutorial(7);
    }

    public void ShowTutorialSummonWarrior()
    {
        tutorialC.gameObject.SetActive(true);
        tutorialC.ShowTutorial(8);
    }

    public void ShowTutorialWrathOfGods()
    {
        tutorialC.gameObject.SetActive(true);
        tutorialC.ShowTutorial(9);
    }

    /// <summary>
    /// Counts a losing wheel spin for the save and the skull stat. Errors are swallowed.
    /// </summary>
    public void WheelNoLuck()
    {
        skullCnt++;
        try
        {
            m_StatsAndAchievements.statWheelSkulls();
        }
        catch { }
    }

    /// <summary>
    /// Ballistas count too, since they sit in the archers list.
    /// </summary>
    public void CheckSoldiersCnt()
    {
        if (infantries.Count + archers.Count >= 12)
        {
            m_StatsAndAchievements.UnlockAchievement(SteamStatsAndAchievements.Achievement.soldiers_12);
        }
    }

    /// <summary>
    /// Needs some tower and some wall at level 5; they need not be on the same side.
    /// </summary>
    public void CheckLvl5WallandTower()
    {
        bool towerOk = false;
        bool wallOk = false;
        for (int i = 0; i < towers.Count; i++)
        {
            if (towers[i].level == 5)
            {
                towerOk = true;
                break;
            }
        }
        for (int i = 0; i < walls.Count; i++)
        {
            if (walls[i].level == 5)
            {
                wallOk = true;
                break;
            }
        }
        if (towerOk && wallOk)
        {
            m_StatsAndAchievements.UnlockAchievement(SteamStatsAndAchievements.Achievement.lv5towerwall);
        }
    }

    /// <summary>
    /// Spends the heal budget in list order, infantry first and then archers (ballistas included);
    /// gladiators are not healed. With 100 points and units missing 30 and 90, the first is healed
    /// fully and the second gets the remaining 70. Healing stops once the budget runs out.
    /// </summary>
    public void HealTotalPoints(float healTotal)
    {
        float healLeft = healTotal;
        for (int i = 0; i < infantries.Count; i++)
        {
            if (infantries[i].health < infantries[i].maxHealth)
            {
                if ((infantries[i].maxHealth - infantries[i].health) < healLeft)
                {
                    healLeft -= (infantries[i].maxHealth - infantries[i].health);
                    infantries[i].health = infantries[i].maxHealth;
                }
                else
                {
                    infantries[i].health = infantries[i].health + healLeft;
                    healLeft = 0;
                    break;
                }
            }
        }

        if (healLeft > 0)
        {
            for (int i = 0; i < archers.Count; i++)
            {
                if (archers[i].health < archers[i].maxHealth)
                {
                    if ((archers[i].maxHealth - archers[i].health) < healLeft)
                    {
                        healLeft -= (archers[i].maxHealth - archers[i].health);
                        archers[i].health = archers[i].maxHealth;
                    }
                    else
                    {
                        archers[i].health = archers[i].health + healLeft;
                        healLeft = 0;
                        break;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Called by name through Invoke from SetHealth. The "GameOver" scene must be in the build
    /// settings.
    /// </summary>
    public void GameOver()
    {
        SceneManager.LoadScene("GameOver");
    }
}
