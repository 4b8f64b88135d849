using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BuildingTests : Play
{
    [Fact]
    public void EveryBuildingBuildsAndUpgradesFromTheStartWithItsEffect()
    {
        GAMEController game = Level();
        game.SetMoreWallHP(0.5f);
        game.SetMoreTowerAttack(0.2f);
        game.GainCoins(300, false);
        MonoBehaviour[] buildings = { game.walls[0], game.towers[0], game.houses[0], game.farm, game.woodcuttery, game.stoneMine,
            game.blacksmith, game.armory, game.healerHouse, game.barracks, game.archery, game.catapultFact };

        // Built: each pays and shows the upgrade effect, then after its build time stands at level 1.
        // A second press while the build runs buys nothing, also where it is the last level.
        foreach (MonoBehaviour b in buildings)
        {
            Enter(game, b);
            Do("press E", "press E");
        }
        Assert.Equal(buildings.Length, Regex.Matches(Do("show"), "sprite upgrade_effect").Count);
        Do("wait 7.5");
        Assert.DoesNotContain("upgrade_effect", Do("show"));
        foreach (MonoBehaviour b in buildings)
        {
            Assert.Equal(1, LevelOf(b));
            Assert.EndsWith("_lvl1", b.GetComponent<SpriteRenderer>().sprite.name);
            Assert.True(b.GetComponentInChildren<BuildingShadow>().shadows[1].activeSelf);
        }

        // Upgraded: on entering, the sign shows the new level (or MAXED where there is no next one).
        foreach (MonoBehaviour b in buildings)
        {
            Enter(game, b);
            BuildingsSign sign = b.GetComponentInChildren<BuildingsSign>();
            Assert.Contains(LastLevel(b) == 1 ? "MAXED" : "lvl. 1", sign.title.text + sign.title2.text);
            Do("press E", "press E");
        }
        Do("wait 7");
        Assert.True(game.tutorialC.gameObject.activeSelf);   // the barracks' level 2 shows its tutorial
        Do("click CloseTutorial", "wait 1.5");
        Assert.All(buildings, b => Assert.Equal(LastLevel(b) == 1 ? 1 : 2, LevelOf(b)));
        Assert.Equal(1800f, game.walls[0].objHealth.health);   // 1200 x moreWallHP 1.5
        Assert.Equal(9.6f, game.towers[0].damage, 3);            // 8 x moreTowerDamage 1.2
        Assert.Equal("2", game.farmersText.text);
        Assert.Equal(2, game.villagers.Count);
        Assert.Equal("20%", game.moreSoldiersHPText.text);
        Assert.Equal("3", game.spearText.text);
        Assert.Equal("+8", game.incomeText.text);
        Assert.Equal("20%", game.moreSoldiersAttackText.text);
        Assert.Equal("20%", game.moreSoldiersDefenseText.text);
        Assert.True(game.armory.smoke.activeSelf);
        Assert.Equal(2, Object.FindObjectsOfType<HealerController>().Length);
        Assert.Equal(2, game.barracksLvl);
        Assert.Equal(2, game.archRangeLvl);
        Assert.Equal("0/5", game.archersText.text);
        Enter(game, game.houses[0]);
        Assert.Contains("MAXED", game.houses[0].bSign.title2.text);

        // The emperor: a new game has one kid archer; each press buys another at once, three at most.
        EmperorController emperor = Find<EmperorController>();
        Assert.Single(emperor.kids, k => k.activeSelf);
        Enter(game, emperor);
        Do("press E", "press E", "press E");
        Assert.All(emperor.kids, k => Assert.True(k.activeSelf));
        Assert.Equal(3, game.kidArchers);
        Enter(game, game.houses[0]);
        Enter(game, emperor);
        Assert.Contains("MAXED", emperor.bSign.title2.text);

        // 325 gold less 198 for the buildings and 10 for the kids, plus the income the two workshops pay at once.
        Assert.Equal(121f, game.coins);
        Assert.Equal(1, Steamworks.SteamUserStats.stats["buildings"]);

        // The tower's gun shoots at an enemy in range.
        EnemyController enemy = Object.Instantiate(game.waveC.enemies[0], new Vector3(-15f, 0.67f, 0f), Quaternion.identity);
        Do("wait 2");
        Assert.Contains("tower_shot", game.towers[0].GetComponent<AudioSource>().played);
        Assert.Equal(20.64f - 9.6f, enemy.health, 3);   // a skeleton's health at normal difficulty, less one arrow

        // An enemy walking through the mill while the hero stands in it leaves him able to upgrade.
        Enter(game, game.farm);
        Object.Instantiate(game.waveC.enemies[0], new Vector3(50.5f, 0.67f, 0f), Quaternion.identity);
        Do("wait 3", "press E");
        Assert.Equal(109f, game.coins);
    }

    [Fact]
    public void TheArenaIsABuildingSiteUntilWave45ThenUpgradesToMaxed()
    {
        GAMEController game = Level();
        Enter(game, game.arena);
        Do("press E", "wait 8");
        Assert.Equal("  BUILDING...", game.arena.bSign.title2.text);
        Assert.Equal(0, game.arena.level);
        Assert.Equal(25f, game.coins);

        // From wave 45 the saved game opens with the arena built; then it upgrades like the others.
        game.waveC.waveId = 45;
        game.SaveData();
        game = Level();
        game.GainCoins(20, false);
        Assert.Equal(1, game.arena.level);
        Enter(game, game.arena);
        Assert.Equal("Arena lvl. 1", game.arena.bSign.title.text);
        Do("press E", "wait 7.5", "press E", "press E", "wait 7.5");
        Assert.Equal(3, game.arena.level);
        Assert.Equal("arena_lvl3", game.arena.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("  MAXED", game.arena.bSign.title2.text);
        Assert.Equal(26f, game.coins);
    }

    [Fact]
    public void HousesUpgradedToLevel2GiveAVillagerEachUpToEight()
    {
        GAMEController game = Level();
        game.GainCoins(100, false);
        foreach (HouseController h in game.houses)
        {
            Enter(game, h);
            Do("press E");
        }
        Do("wait 5.5");
        for (int i = 0; i < 3; i++)
        {
            Enter(game, game.houses[i]);
            Do("press E", "wait 5.5");
        }
        Assert.Equal(8, game.villagers.Count);
    }

    [Fact]
    public void WithoutEnoughGoldPressingEChangesNothingAndPlaysTheNoMoneySound()
    {
        GAMEController game = Level();
        game.coins = 5;
        Enter(game, game.farm);
        Do("press E", "wait 7");
        Assert.Equal(0, game.farm.level);
        Assert.Equal(5f, game.coins);
        Assert.Equal(1f, game.moreSoldiersHP);
        Assert.DoesNotContain("upgrade_effect", Do("show"));
        Assert.Contains("no_money", game.globalSounds.played);
    }

    private void Enter(GAMEController game, Component building)
    {
        Transform hero = game.player.transform;
        hero.position = new Vector3(building.transform.position.x, hero.position.y, 0f);
        Do("wait 0.1");
    }

    private static int LevelOf(MonoBehaviour b)
    {
        return (int)b.GetType().GetField("level").GetValue(b);
    }

    private static int LastLevel(MonoBehaviour b)
    {
        return b is WoodcutterController || b is StoneMineController || b is BalistaFactController ? 1 : 2;
    }
}
