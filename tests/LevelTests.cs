/*
 * Checks that SaveData writes the level's buildings, gold, bonuses and troops, and that a second
 * Level() call reads them back into a fresh controller. Also checks that a wall's trigger shows
 * the build key only while the hero stands in it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : Play
{
    [Fact]
    public void SaveDataThenANewLevelLoadsEveryValueBack()
    {
        GAMEController game = Level();
        game.walls[0].SetWall(3, 120f, true);
        game.towers[2].SetTower(2, true);
        game.houses[4].SetHouse(2, 7, true);
        game.blacksmith.SetBlacksmith(1, true);
        game.coins = 321;
        game.SetMoreSoldierHP(0.2f);
        game.SetMoreTowerAttack(0.1f);
        // Infantry are set at levels 1, 0 and 0. The middle one is then killed, so the loaded list
        // holds the other two, each one level higher: {2, 1}.
        foreach (int level in new[] { 1, 0, 0 })
        {
            game.SetSoldier(level, 60f, 0, 2, 0f);
        }
        game.SetArcher(0, 62f, 0, 2, 0f);
        // One second lets the new troops appear before they are saved.
        Engine.Run(1f);
        game.infantries[1].health = 0;   // dead, not yet removed: skipped without joining its neighbours
        game.SaveData();

        GAMEController loaded = Level();
        Assert.NotSame(game, loaded);
        Assert.Equal(3, loaded.walls[0].level);
        Assert.Equal(120f, loaded.walls[0].objHealth.health);
        Assert.Equal(2, loaded.towers[2].level);
        Assert.Equal(2, loaded.houses[4].level);
        Assert.Equal(7, loaded.houses[4].farmerBorn);
        Assert.Equal(1, loaded.blacksmith.level);
        Assert.Equal(321f, loaded.coins);
        Assert.Equal("x 321", loaded.goldText.text);
        // A 0.2 bonus loads as a multiplier of 1.2 and reads 20%.
        Assert.Equal(1.2f, loaded.moreSoldiersHP, 3);
        Assert.Equal("20%", loaded.moreSoldiersHPText.text);
        Assert.Equal(1.1f, loaded.moreTowerDamage, 3);
        Assert.Equal(new[] { 2, 1 }, loaded.infantries.Select(s => s.level));
        Assert.Equal(new[] { 1 }, loaded.archers.Select(s => s.level));
        Assert.Equal("2", loaded.soldiersText.text);
    }

    [Fact]
    public void TheHeroInAWallsTriggerShowsTheBuildKeyAndLeavingHidesIt()
    {
        GAMEController game = Level();
        Transform hero = game.player.transform;
        hero.position = new Vector3(game.walls[1].transform.position.x, hero.position.y, 0f);
        Engine.Run(0.2f);
        Assert.True(game.BuildKey.activeSelf);
        // 6 units past the wall is outside its trigger.
        hero.position = new Vector3(game.walls[1].transform.position.x + 6f, hero.position.y, 0f);
        Engine.Run(0.2f);
        Assert.False(game.BuildKey.activeSelf);
    }
}
