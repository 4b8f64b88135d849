using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>The level scenes: the kingdom with its buildings, hero, HUD and the prefabs the scripts instantiate.
/// A side view along x on the ground line y 0.78: enemies come from both ends toward the emperor (x 71.71), two
/// walls with a tower behind each guard either side, houses 1-3 on the left (their villagers repair the left
/// walls), houses 4-6 on the right.</summary>
public static class LevelScene
{
    // walls[0..3] and towers[0..3]: outer left, inner left, inner right, outer right (GAMEController repairs
    // walls[1] before walls[0] and walls[2] before walls[3]); each tower stands behind its wall.
    private static readonly float[] WallX = { -25f, -12f, 128f, 142f };
    private static readonly float[] TowerX = { -21f, -8f, 124f, 138f };
    private static readonly float[] HouseX = { -3f, 25f, 44f, 84f, 108f, 115f };
    private const float EmperorX = 71.71f;   // EnemyController walks to it

    private static string season;                       // sprite prefix: "" or "winter_"
    private static List<MonoBehaviour> needController;  // scripts whose gameController is set once it exists
    private static GameObject upgradeEffect;

    public static void Level()
    {
        Kingdom(false);
    }

    /// <summary>The same kingdom in winter: winter sprites and light snow falling from the start.</summary>
    public static void LevelWinter()
    {
        Kingdom(true);
    }

    private static void Kingdom(bool winter)
    {
        season = winter ? "winter_" : "";
        needController = new List<MonoBehaviour>();
        upgradeEffect = Troops.UpgradeEffect();
        InfantryController[] infantry = Troops.Infantry();
        ArcherController[] archers = Troops.Archers();
        Arrow arrow = Troops.Arrow();

        GameObject ground = Build.Obj("Ground", null, 70f, 0f);
        ground.tag = "ground";
        Build.Box(ground, 300f, 0.4f);
        Build.Obj("finish_level", null, 200f, 0f);

        // The hero, with the build and train keys shown above his head.
        GameObject heroObj = Build.Obj("Hero", null, 67f, 0.8f);
        heroObj.tag = "Player";
        heroObj.layer = Build.PlayerLayer;
        Build.Renderer(heroObj, "hero");
        Build.Anim(heroObj);
        Build.Audio(heroObj);
        Build.Body(heroObj);
        Build.Circle(heroObj, 0.4f);
        PlayerControl hero = heroObj.AddComponent<PlayerControl>();
        hero.spear = Troops.Spear();
        GameObject buildKey = Icon("BuildKey", heroObj, -0.4f, 2.4f, "key_E");
        GameObject trainKey = Icon("TrainKey", heroObj, 0.4f, 2.4f, "key_T");

        GameObject cam = Build.Obj("Main Camera", null, 67f, 3f);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        CameraFollow follow = cam.AddComponent<CameraFollow>();
        follow.minXAndY = new Vector2(-35f, 3f);
        follow.maxXAndY = new Vector2(195f, 3f);
        cam.AddComponent<CameraAspect>();
        // Where a picked-up coin flies (up and left) to be paid: a strip above the screen.
        GameObject coinGain = Build.Obj("CoinGainObject", cam, -8f, 7f);
        coinGain.tag = "CoinGainObject";
        Build.Box(coinGain, 30f, 4f);

        Build.Obj("SteamStats").AddComponent<SteamStatsAndAchievements>();
        WaveController waveC = Build.Obj("WaveController").AddComponent<WaveController>();
        GameObject music = Build.Obj("BGMusic");
        Build.Audio(music).loop = true;
        waveC.music = music.AddComponent<BGMusicController>();
        waveC.music.musics = Build.Clips("music", 6);
        waveC.enemies = Hostiles.Enemies();
        waveC.bosses = Hostiles.Bosses();

        // Weather: rain for the boss waves, light snow (falling all along in winter) and the heavy snow of the bosses.
        RainController rain = Weather<RainController>("Rain");
        rain.rainParticles = rain.GetComponentInChildren<ParticleSystem>();
        rain.rainSound = rain.GetComponent<AudioSource>();
        SnowController snow1 = Weather<SnowController>("Snow");
        SnowController snow2 = Weather<SnowController>("HeavySnow");
        foreach (SnowController s in new[] { snow1, snow2 })
        {
            s.snowParticles = s.GetComponentInChildren<ParticleSystem>();
            s.snowSound = s.GetComponent<AudioSource>();
        }
        snow1.gameObject.SetActive(winter);
        snow1.snowParticles.isPlaying = winter;

        // Spells. Their clip calls SetEmission while shown; the clip is as long as the event time plus the
        // hiding delay, so each showing gets its event at the same time after it appears.
        GameObject rainObj = Build.Inactive(Build.Obj("ArrowRain", null, 0f, 14.5f));
        ArrowRain arrowRain = rainObj.AddComponent<ArrowRain>();
        Build.Audio(rainObj).clip = Build.Clip("arrow_rain_sound");
        arrowRain.ps1 = Build.Particles("ArrowRainParticles", rainObj);
        arrowRain.damageObj = Build.Inactive(Build.Obj("ArrowRainDamage", rainObj, 0f, -13.5f));
        arrowRain.damageObj.tag = "ArrowRainDamage";
        Build.Box(arrowRain.damageObj, 8f, 3f);
        Spell(rainObj, 2f, 3f);
        GameObject eaglesObj = Build.Inactive(Build.Obj("Eagles", null, 70f, 6f));
        EaglesController eagles = eaglesObj.AddComponent<EaglesController>();
        Build.Audio(eaglesObj).clip = Build.Clip("eagles_sound");
        eagles.ps1 = Build.Particles("Eagles1", eaglesObj);
        eagles.ps2 = Build.Particles("Eagles2", eaglesObj);
        eagles.ps3 = Build.Particles("EaglesSmoke1", eaglesObj);
        eagles.ps4 = Build.Particles("EaglesSmoke2", eaglesObj);
        Spell(eaglesObj, 2f, 4f);
        hero.eagles = eagles;

        // Buildings (their Awake must come before GAMEController's, whose LoadData sets their levels).
        List<WallController> walls = new List<WallController>();
        List<ArcherTowerController> towers = new List<ArcherTowerController>();
        for (int i = 0; i < 4; i++)
        {
            WallController w = Building<WallController>("Wall" + (i + 1), WallX[i], 1.5f, "wall_lvl0", 6);
            w.tag = "BuildingFront";
            w.wallNum = i + 1;
            w.wallSprites = Sprites("wall", 5, 1).Append(Build.Spr(season + "wall_lvl0")).ToArray();
            w.damage1Sprites = Sprites("wall_damage1", 5, 1);
            w.damage2Sprites = Sprites("wall_damage2", 5, 1);
            w.damage3Sprites = Sprites("wall_damage3", 5, 1);
            w.sounds = new[] { Build.Clip("wall_hit"), Build.Clip("wall_destroyed"), Build.Clip("wall_damaged") };
            w.damageSmoke = Smoke(w, 0f, 1.5f);
            // The front the enemies stop at and hit: ObjectHealth (the health bar) is its child.
            GameObject front = Build.Obj(w.name + "Front", w.gameObject);
            front.tag = "BuildingFrontBox";
            Build.Box(front, 1f, 3f, 0f, 1.5f);
            GameObject bar = Build.Obj(w.name + "Health", front, 0f, 3.5f);
            Build.Renderer(bar, "wall_health_bar");
            bar.AddComponent<ObjectHealth>().parent = w.gameObject;
            walls.Add(w);

            ArcherTowerController t = Building<ArcherTowerController>("Tower" + (i + 1), TowerX[i], 1.5f, "tower_lvl0", 6);
            t.towerSprites = Sprites("tower", 6);
            t.sounds = new[] { Build.Clip("tower_shot") };
            GameObject gun = Build.Obj(t.name + "Gun", t.gameObject);
            Build.Circle(gun, 8f);
            t.gun = gun.AddComponent<Gun>();
            t.gun.arrows = new[] { arrow };
            t.towerFloors = new GameObject[3];
            for (int f = 0; f < 3; f++)
            {
                t.towerFloors[f] = Build.Inactive(Icon(t.name + "Floor" + (f + 3), t.gameObject, 0f, 3f, season + "tower_floor" + (f + 3)));
                t.towerFloors[f].AddComponent<TowerFloor>();
            }
            towers.Add(t);
        }

        List<HouseController> houses = new List<HouseController>();
        FarmerController[] villagers = Troops.Villagers();
        for (int i = 0; i < 6; i++)
        {
            HouseController h = Building<HouseController>("House" + (i + 1), HouseX[i], 3f, "house_lvl0", 3);
            h.houseNum = i + 1;
            h.housesSprites = Sprites("house", 3);
            h.villagers = villagers;
            houses.Add(h);
        }

        HealerHouseController healerTent = Building<HealerHouseController>("HealerTent", 4f, 3f, "healer_tent_lvl0", 4);
        healerTent.tentSprites = Sprites("healer_tent", 4);
        healerTent.healer = Troops.Healer();

        ArenaController arena = Building<ArenaController>("Arena", 11.34f, 5f, "arena_building0", 0);
        arena.arenaSprites = Sprites("arena", 3, 1);
        arena.buildSprites = Build.Sprs(season + "arena_building", 5);
        arena.smoke = Smoke(arena, 0f, 2f);
        arena.gladPrefabs = Troops.Gladiators();
        arena.gladiatorsFar = Enumerable.Range(1, 3).Select(g => Build.Inactive(Icon("ArenaGladiator" + g, arena.gameObject, g - 2f, 2f, "gladiator_far"))).ToArray();
        arena.arenaRock = Icon("ArenaRock", arena.gameObject, 0f, 0.5f, season + "arena_rock");
        arena.GetComponent<AudioSource>().clip = Build.Clip("gladiator_horn");
        Build.Anim(arena.gameObject);

        BarracksController barracks = Building<BarracksController>("Barracks", 18.64f, 3f, "barracks_lvl0", 4);
        barracks.barracksSprites = Sprites("barracks", 4);
        barracks.soldiersPrefab = infantry[0];
        barracks.GetComponent<AudioSource>().clip = Build.Clip("soldier_trained");

        ArcheryController archery = Building<ArcheryController>("Archery", 31f, 3f, "archery_lvl0", 4);
        archery.archerySprites = Sprites("archery", 4);
        archery.archer = archers[0];
        archery.GetComponent<AudioSource>().clip = Build.Clip("archer_trained");

        MillController mill = Building<MillController>("Mill", 50f, 3f, "mill_lvl0", 4);
        mill.millSprites = Sprites("mill", 4);
        mill.fan = Build.Inactive(Icon("MillFan", mill.gameObject, 0f, 2.5f, season + "mill_fan"));

        WoodcutterController woodcutter = Building<WoodcutterController>("Woodcutter", 56f, 3f, "woodcutter_lvl0", 2);
        woodcutter.wCutterSprites = Sprites("woodcutter", 2);

        StoneMineController stoneMine = Building<StoneMineController>("StoneMine", 62f, 3f, "stone_mine_lvl0", 2);
        stoneMine.sMineSprites = Sprites("stone_mine", 2);

        BlacksmithController blacksmith = Building<BlacksmithController>("Blacksmith", 78f, 3f, "blacksmith_lvl0", 4);
        blacksmith.bSmithSprites = Sprites("blacksmith", 4);
        blacksmith.smoke = Smoke(blacksmith, 0.5f, 3f);

        // ArmoryController moves its smoke to x 88.92 / 90.1, the armory's chimneys.
        ArmoryController armory = Building<ArmoryController>("Armory", 89f, 3f, "armory_lvl0", 4);
        armory.armorySprites = Sprites("armory", 4);
        armory.smoke = Smoke(armory, 0f, 3.1f);

        BalistaFactController balistaFact = Building<BalistaFactController>("BalistaFactory", 101f, 3f, "balista_factory_lvl0", 2);
        balistaFact.balistaFactSprites = Sprites("balista_factory", 2);
        balistaFact.balista = archers[2];
        balistaFact.GetComponent<AudioSource>().clip = Build.Clip("balista_built");

        // The emperor: enemies that reach him hit him (tag "Emperor"); up to three kid archers on his balcony.
        EmperorController emperor = Building<EmperorController>("Emperor", EmperorX, 2.5f, "emperor", 0);
        emperor.tag = "Emperor";
        Build.Anim(emperor.gameObject);
        emperor.sounds = Build.Clips("emperor_hurt", 2);
        emperor.Kidsounds = new[] { Build.Clip("kid_archer_bought") };
        emperor.kids = new GameObject[3];
        for (int k = 0; k < 3; k++)
        {
            GameObject kid = Build.Inactive(Icon("KidArcher" + (k + 1), emperor.gameObject, k * 0.8f - 0.8f, 2.3f, "kid_archer"));
            KidArcher ka = kid.AddComponent<KidArcher>();
            ka.arrowObj = Build.Obj("KidArrowPoint" + (k + 1), kid, 0.3f, 0.2f);
            ka.rock = arrow;
            ka.range = 9f;
            ka.shootTime = 0.1f;
            Build.Circle(kid, 9f);
            Build.Audio(kid).clip = Build.Clip("kid_shot");
            Build.Anim(kid).AddEvent("attack", 1f, 0.5f, "ShootArrow");
            emperor.kids[k] = kid;
        }

        // The dog: unlocked from the bonus wheel (LoadData and UnlockDog activate it).
        GameObject dogObj = Build.Obj("Dog", null, 69f, 0.765f);
        Build.Renderer(dogObj, "dog");
        Build.Body(dogObj);
        Build.Audio(dogObj);
        Build.Anim(dogObj).AddEvent("attack", 0.8f, 0.4f, "MakeDamage");
        DogController dog = dogObj.AddComponent<DogController>();
        dog.sounds = new[] { Build.Clip("dog_run"), Build.Clip("dog_bite"), Build.Clip("dog_die"), Build.Clip("dog_hurt") };
        dog.radar = Build.Obj("DogRadar", dogObj);
        Build.Circle(dog.radar, 10f);
        GameObject dogBox = Build.Obj("DogBox", dogObj);
        dogBox.tag = "BoxDog";
        Build.Box(dogBox, 0.8f, 0.6f);
        Build.Inactive(dogObj);

        // The HUD.
        GameObject hud = Build.Obj("HUD");
        GameObject gold = Icon("Gold", hud, -8f, 4.5f, "coin_icon");
        TextMeshProUGUI goldText = Build.Tmp("GoldText", gold, "x 25");
        Build.Anim(goldText.gameObject);
        TextMeshProUGUI waveText = Build.Tmp("WaveText", hud);
        Build.Anim(waveText.gameObject);
        GameObject lifeObj = Build.Obj("EmperorHealth", hud);
        emperor.healthObj = lifeObj;
        Build.Anim(lifeObj);
        GameObject lifeBar = Icon("LifeBar", lifeObj, 0f, 0f, "life_bar");
        GameObject encKey = Icon("EncyclopediaKey", hud, 8f, 4.5f, "key_I");
        GameObject skipObj = Build.Obj("SkipWave", hud);
        Build.Tmp("SkipWaveText", skipObj, "Skip wave");
        GameObject skipKey = Icon("SkipKey", skipObj, 0f, 0f, "key_K");
        GameObject fastForward = Build.Inactive(Build.Obj("FastForward", hud));
        Build.Anim(fastForward);
        GameObject ffKey = Icon("FastForwardKey", fastForward, 0f, 0f, "key_K");
        GameObject ffIcon = Icon("FastForwardIcon", fastForward, 0.6f, 0f, "speed_normal");
        GameObject[] disabledMagics = new[] { "ArrowRain", "Viking", "Eagles" }.Select(m => Icon(m + "Disabled", hud, 0f, -4f, "magic_disabled")).ToArray();
        GameObject saveAnim = Build.Inactive(Icon("SaveIcon", hud, 8f, -4.5f, "saving"));
        GameObject wheel = Build.Inactive(Icon("Wheel", hud, 0f, 0f, "bonus_wheel"));

        // The bonus panel: a cover over each bonus not yet won, a light on each one won.
        GameObject bonusObj = Build.Obj("BonusMenu", hud);
        BonusMenu bonusMenu = bonusObj.AddComponent<BonusMenu>();
        bonusMenu.covers = new[] { "Attack", "HP", "Defense", "Tower", "Wall", "Repair", "Speed", "WaveTime", "Dog" }
            .Select(b => Icon(b + "Cover", bonusObj, 0f, 0f, "bonus_cover")).ToArray();
        bonusMenu.lights = new[] { "Eagles", "Viking", "ArrowRain", "Attack", "HP", "Defense", "Tower", "Wall", "Repair", "Speed", "WaveTime", "Dog" }
            .Select(b => Build.Inactive(Icon(b + "Light", bonusObj, 0f, 0f, "bonus_light"))).ToArray();

        // Popups: pause, encyclopedia, tutorials (each closes itself and ends the pause).
        EventSystem.current = Build.Obj("EventSystem").AddComponent<EventSystem>();
        GameObject pauseObj = Build.Obj("PauseMenu", hud);
        Build.Renderer(pauseObj, "pause_panel");
        Build.Audio(pauseObj);
        PauseGame pause = pauseObj.AddComponent<PauseGame>();
        pause.sounds = new[] { Build.Clip("menu_highlight"), Build.Clip("menu_click") };
        pause.inputs = hero;
        pause.resumeBtn = Build.Button("Resume", pauseObj, pause.CancelPopup);
        Build.Button("QuitToMenu", pauseObj, pause.QuitGametoMenu);
        needController.Add(pause);
        Build.Inactive(pauseObj);

        GameObject encObj = Build.Obj("Encyclopedia", hud);
        Build.Audio(encObj);
        EncyclopediaController enc = encObj.AddComponent<EncyclopediaController>();
        enc.sounds = new[] { Build.Clip("book_close"), Build.Clip("page_turn"), Build.Clip("tab_highlight") };
        enc.inputs = hero;
        string[] tabs = { "Soldiers", "Buildings", "Defence", "Info", "Start" };
        enc.pages = tabs.Select(p => Icon("Page" + p, encObj, 0f, 0f, "encyclopedia_" + p.ToLower())).ToList();
        for (int p = 0; p < 4; p++)
        {
            int page = p;
            Build.Button("Tab" + tabs[p], encObj, () => enc.SetPage(page));
        }
        Build.Button("CloseEncyclopedia", encObj, enc.CancelPopUp);
        needController.Add(enc);
        Build.Inactive(encObj);

        GameObject tutObj = Build.Obj("Tutorials", hud);
        TutorialsController tutorials = tutObj.AddComponent<TutorialsController>();
        tutorials.pages = Enumerable.Range(0, 10).Select(p => Icon("Tutorial" + p, tutObj, 0f, 0f, "tutorial" + p)).ToArray();
        tutorials.inputs = hero;
        Build.Button("CloseTutorial", tutObj, tutorials.CloseTutorial);
        needController.Add(tutorials);
        Build.Inactive(tutObj);

        // The game controller last: its Awake loads the save into everything above.
        GameObject gcObj = Build.Obj("GameController");
        GAMEController gc = gcObj.AddComponent<GAMEController>();
        gc.globalSounds = Build.Audio(gcObj);
        gc.globalSoundsArr = new[] { "coin_gain", "rain_loop", "built", "upgrade", "no_money", "speed_toggle" }.Select(Build.Clip).ToArray();
        gc.player = hero;
        gc.waveC = waveC;
        gc.rain = rain;
        gc.snow1 = snow1;
        gc.snow2 = snow2;
        gc.windMat = new Material { name = "wind" };
        gc.saveAnim = saveAnim;
        gc.lifeSpr = lifeBar;
        gc.pauseGame = pauseObj;
        gc.encyclopedia = encObj;
        gc.tutorialC = tutorials;
        gc.wheel = wheel;
        gc.bonusMenu = bonusMenu;
        gc.dog = dog;
        gc.arrowRainObj = arrowRain;
        gc.disabledMagicsIcons = disabledMagics;
        gc.goldText = goldText;
        gc.goldTextObj = gold;
        gc.waveText = waveText;
        gc.spearText = Build.Tmp("SpearText", hud, "1");
        gc.farmersText = Build.Tmp("FarmersText", hud, "0");
        gc.soldiersText = Build.Tmp("SoldiersText", hud, "0");
        gc.archersText = Build.Tmp("ArchersText", hud, "0/0");
        gc.incomeText = Build.Tmp("IncomeText", hud, "+4");
        gc.moreSoldiersAttackText = Build.Tmp("AttackBonusText", bonusObj);
        gc.moreSoldiersHPText = Build.Tmp("HPBonusText", bonusObj);
        gc.moreSoldiersDefenseText = Build.Tmp("DefenseBonusText", bonusObj);
        gc.moreTowerDamageText = Build.Tmp("TowerBonusText", bonusObj);
        gc.moreWallHPText = Build.Tmp("WallBonusText", bonusObj);
        gc.moreRepairPointsText = Build.Tmp("RepairBonusText", bonusObj);
        gc.moreHeroSpeedText = Build.Tmp("SpeedBonusText", bonusObj);
        gc.moreWaveTimeText = Build.Tmp("WaveTimeBonusText", bonusObj);
        gc.moreDogText = Build.Tmp("DogBonusText", bonusObj);
        gc.BuildKey = buildKey;
        gc.TrainKey = trainKey;
        gc.EncyclopediaKey = encKey;
        gc.SkipKey = skipKey;
        gc.skipObj = skipObj;
        gc.aKey1 = Build.Inactive(Icon("JoyAKey", hud, 0f, 0f, "joy_A"));
        gc.bKey1 = Build.Inactive(Icon("JoyBKey", hud, 0f, 0f, "joy_B"));
        gc.fastForwardObj = fastForward;
        gc.fastForwardKey = ffKey;
        gc.fastForwardIcon = ffIcon;
        gc.speedIcons = new[] { Build.Spr("speed_normal"), Build.Spr("speed_fast") };
        gc.keyboardBtnsSprites = new[] { "I", "E", "T", "K" }.Select(k => Build.Spr("key_" + k)).ToArray();
        gc.joyBtnsSprites = new[] { "DPadDown", "A", "Y", "LB" }.Select(k => Build.Spr("joy_" + k)).ToArray();
        gc.soldierTypes = infantry;
        gc.archerTypes = archers;
        gc.viking = infantry[4];
        gc.kidArchers = 1;   // the kid archer a new game starts with, as LoadData makes a saved 0 into 1
        gc.villagers = new List<FarmerController>();
        gc.walls = walls;
        gc.towers = towers;
        gc.houses = houses;
        gc.farm = mill;
        gc.woodcuttery = woodcutter;
        gc.stoneMine = stoneMine;
        gc.blacksmith = blacksmith;
        gc.armory = armory;
        gc.barracks = barracks;
        gc.archery = archery;
        gc.catapultFact = balistaFact;
        gc.healerHouse = healerTent;
        gc.arena = arena;
        foreach (MonoBehaviour mb in needController)
        {
            Set(mb, "gameController", gc);
        }
    }

    /// <summary>The shape every building shares: its sprite, an audio source, a trigger box the hero walks into
    /// (3 high from the ground), a sign above it, the upgrade effect and, if it has levels, a BuildingShadow child
    /// with one shadow (tag "shadow") per level, all hidden until a level is set (ShowShadow hides only the
    /// previous one, so a save loaded at level 3 would leave shadow 0 shown).</summary>
    private static T Building<T>(string name, float x, float width, string sprite, int shadows) where T : MonoBehaviour, new()
    {
        GameObject go = Build.Obj(name, null, x, 0f);
        go.layer = Build.BuildingLayer;
        Build.Renderer(go, season + sprite);
        Build.Audio(go);
        if (typeof(T) == typeof(WallController))
        {
            // A wall disables its first box when broken: the front box, so its own trigger is round.
            Build.Circle(go, 1.5f, 0f, 1.5f);
        }
        else
        {
            Build.Box(go, width, 3f, 0f, 1.5f);
        }
        if (shadows > 0)
        {
            GameObject holder = Build.Obj(name + "Shadows", go);
            holder.AddComponent<BuildingShadow>().shadows = Enumerable.Range(0, shadows).Select(i =>
            {
                GameObject s = Icon(name + "Shadow" + i, holder, 0f, 0.3f, season + "shadow");
                s.tag = "shadow";
                Build.Box(s, width, 0.6f);
                return Build.Inactive(s);
            }).ToArray();
        }
        T c = go.AddComponent<T>();
        GameObject signObj = Build.Obj(name + "Sign", go, 0f, 4f);
        BuildingsSign sign = signObj.AddComponent<BuildingsSign>();
        sign.title = Build.Tmp(name + "Title", signObj);
        sign.title2 = Build.Tmp(name + "Info", signObj);
        Set(c, "bSign", sign);
        Set(c, "upgradeAnim", upgradeEffect);
        needController.Add(c);
        return c;
    }

    /// <summary>The Inspector's part for the fields every building script has under the same name.</summary>
    private static void Set(MonoBehaviour mb, string field, object value)
    {
        mb.GetType().GetField(field)?.SetValue(mb, value);
    }

    /// <summary>Sprites per level: name_lvl{first}, name_lvl{first+1}, ...</summary>
    private static Sprite[] Sprites(string name, int count, int first = 0)
    {
        return Enumerable.Range(first, count).Select(i => Build.Spr(season + name + "_lvl" + i)).ToArray();
    }

    private static GameObject Icon(string name, GameObject parent, float x, float y, string sprite)
    {
        GameObject go = Build.Obj(name, parent, x, y);
        Build.Renderer(go, sprite);
        return go;
    }

    private static GameObject Smoke(Component building, float x, float y)
    {
        GameObject smoke = Build.Obj(building.name + "Smoke", building.gameObject, x, y);
        smoke.AddComponent<ParticleSystem>().isPlaying = true;
        return Build.Inactive(smoke);
    }

    /// <summary>A weather object (inactive until started) with its particles and loop sound.</summary>
    private static T Weather<T>(string name) where T : MonoBehaviour, new()
    {
        GameObject go = Build.Inactive(Build.Obj(name, null, 70f, 10f));
        AudioSource sound = Build.Audio(go);
        sound.clip = Build.Clip(name.ToLower() + "_loop");
        sound.loop = true;
        Build.Particles(name + "Particles", go);
        return go.AddComponent<T>();
    }

    /// <summary>The spell's clip: SetEmission `time` seconds after it shows, then hidden `hide` seconds later.</summary>
    private static void Spell(GameObject go, float time, float hide)
    {
        Animator anim = Build.Anim(go);
        anim.AddEvent(go.name, time + hide, time, "SetEmission");
        anim.Play(go.name);
    }
}
