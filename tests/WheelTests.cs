/*
 * Checks the bonus wheel, soldier bonuses, Steam stats and achievements, and the unlockable dog on
 * a loaded level. Bonuses snapshots fifteen values so that a spin's effect shows up as the single
 * index that changed. Steam state is read through the static SteamUserStats collections, which the
 * test expects to outlast a new Level() and Program.Start().
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WheelTests : Play
{
    /// <summary>
    /// The array order fixes the bit index used for each outcome when spins are counted.
    /// </summary>
    private static float[] Bonuses(GAMEController g)
    {
        return new[] { g.moreSoldiersHP, g.moreSoldiersAttack, g.moreSoldiersDef, g.spearsWithBonus, g.moreCoinsNextWave,
            g.moreRepairPoints, g.moreTowerDamage, g.morePlayerSpeed, g.moreWallHP, g.moreWaveTime, g.dogUnlocked,
            g.arrowRainUnlocked, g.vikingsUnlocked, g.eaglesUnlocked, g.skullCnt };
    }

    [Fact]
    public void TheWheelComesAtTheFifthWaveAndEachSpinGrantsOneOutcome()
    {
        GAMEController game = Level();
        game.waveC.waveId = 4;
        foreach (int i in new[] { 0, 1, 2, 3 })
        {
            game.walls[i].SetWall(1, -1, true);
            game.towers[i].SetTower(3, true);
        }
        Do("press K");
        for (int t = 0; t < 120 && !game.betweenWaves; t++)
        {
            Engine.Run(1f);
        }
        // Starting from wave 4, pressing K plays the fifth wave, and the wheel appears when that
        // wave ends.
        Assert.True(game.wheel.activeSelf);

        int kinds = 0;
        for (int spin = 0; spin < 12; spin++)
        {
            // The wheel is reactivated for every spin, because each spin hides it.
            game.wheel.SetActive(true);
            float[] before = Bonuses(game);
            Do("press E", "wait 5");
            Assert.False(game.wheel.activeSelf);
            // An outcome can open a tutorial, and Escape closes it so the next spin gets the
            // input.
            if (game.tutorialC.gameObject.activeSelf)
            {
                Do("press Escape");
            }
            float[] after = Bonuses(game);
            Assert.Single(Enumerable.Range(0, before.Length), i => before[i] != after[i]);
            // Sets one bit for each changed index. The dog, at index 10, sets bit 1024.
            kinds |= 1 << Enumerable.Range(0, before.Length).First(i => before[i] != after[i]);
        }
        // Twelve spins must produce more than three different outcomes.
        Assert.True(System.Numerics.BitOperations.PopCount((uint)kinds) > 3);
    }

    [Fact]
    public void AttackAndDefenceBonusesApplyToSoldiersAndUnlockTheirAchievementsAt30Percent()
    {
        GAMEController game = Level();
        game.SetSoldier(0, 60f, 0, 2, 0f);
        Soldier soldier = game.infantries[0];
        for (int i = 0; i < 3; i++)
        {
            game.SetMoreSoldierAttack(0.1f);
        }
        // Three 0.1 steps give 1.3 times the base damage, compared to three decimals. A base of 10
        // gives 13.
        Assert.Equal(soldier.baseDamage * 1.3f, soldier.damage, 3);
        Assert.Equal("30%", game.moreSoldiersAttackText.text);
        Assert.True(game.bonusMenu.lights[3].activeSelf);
        Assert.Contains("attack_30", Steamworks.SteamUserStats.achievements);
        Assert.DoesNotContain("defense_30", Steamworks.SteamUserStats.achievements);
        // A single 0.3 step reaches the defence threshold at once.
        game.SetMoreSoldierDefense(0.3f);
        Assert.Contains("defense_30", Steamworks.SteamUserStats.achievements);
    }

    [Fact]
    public void SteamKeepsStatsAndAchievementsForTheNextRunAndTheCountsGoOnAcrossLoads()
    {
        GAMEController game = Level();
        game.GainCoins(10, false);
        game.SetMoreSoldierAttack(0.3f);
        Level().GainCoins(5, false);
        // The income stat adds up across level loads: 10 + 5 = 15.
        Assert.Equal(15, Steamworks.SteamUserStats.stats["income"]);
        Program.Start();
        Assert.Equal(15, Steamworks.SteamUserStats.stats["income"]);
        Assert.Contains("attack_30", Steamworks.SteamUserStats.achievements);
        Level().GainCoins(1, false);
        Assert.Equal(16, Steamworks.SteamUserStats.stats["income"]);
    }

    [Fact]
    public void TheUnlockedDogFightsEnemiesAndRevivesEachWave()
    {
        GAMEController game = Level();
        Assert.False(game.dog.gameObject.activeSelf);
        game.UnlockDog();
        Assert.True(game.dog.gameObject.activeSelf);
        EnemyController enemy = Object.Instantiate(game.waveC.enemies[0], new Vector3(game.dog.transform.position.x + 3f, 0f, 0f), Quaternion.identity);
        // Zeroing both speeds keeps the enemy 3 units from the dog, so any damage comes from the
        // dog.
        enemy.mspeed = enemy.speed = 0f;
        float health = enemy.health;
        Engine.Run(5f);
        Assert.True(enemy.health < health);

        game.dog.TakeDamage(1000f);
        Engine.Run(1f);
        Assert.True(game.dog.dead);
        Do("press K");
        // Starting a wave brings the dead dog back.
        Assert.False(game.dog.dead);
    }
}
