/*
 * Plays scripted wave scenarios on a freshly loaded level and checks how waves start, end, pay
 * out, save and move between scenes. Defend builds walls and towers, and RunUntil advances
 * simulated time until a condition holds. EndWave fakes the death of a wave's last enemy so that
 * end-of-wave effects can be checked without fighting. Saved reads back the autosave slot-one file
 * so that the rollback rules can be checked after losses and new saves.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class WaveTests : Play
{
    /// <summary>
    /// Calls SetWall and SetTower with the same fixed arguments on each listed side index, so that
    /// enemies meet a defended wall.
    /// </summary>
    private static void Defend(GAMEController game, params int[] sides)
    {
        foreach (int i in sides)
        {
            game.walls[i].SetWall(1, -1, true);
            game.towers[i].SetTower(1, true);
        }
    }

    private static void RunUntil(System.Func<bool> done, float seconds)
    {
        // Checks done before each one-second step and stops after at most the given number of
        // seconds. A timeout returns silently, so callers assert the condition afterwards.
        for (float t = 0f; t < seconds && !done(); t += 1f)
        {
            Engine.Run(1f);
        }
    }

    [Fact]
    public void AWaveMarchesToTheWallsDiesForCoinsAndEndsWithIncomeAndASave()
    {
        GAMEController game = Level();
        Defend(game, 0, 3);
        float full = game.walls[0].objHealth.health;
        Do("press K");
        Assert.Equal("Wave 1", game.waveText.text);
        Assert.Equal(3, game.waveC.enemyCnt);
        Engine.Run(25f);
        Assert.True(game.walls[0].objHealth.health < full);
        RunUntil(() => game.betweenWaves, 90f);

        Assert.True(game.betweenWaves);
        Assert.DoesNotContain(Object.FindObjectsOfType<EnemyController>(), e => e.health > 0);
        // The test expects exactly 29 coins when the wave ends, and the later income check builds
        // on this total.
        Assert.Equal(25f + 4f, game.coins);
        Assert.True(File.Exists(Path.Combine(dataDir, "autosave1.dat")));
        // Only coins at negative x are counted, because the scripted walk that follows collects
        // that side.
        int dropped = Object.FindObjectsOfType<CoinController>().Count(c => c.transform.position.x < 0f);
        Assert.True(dropped > 0);
        Do("hold A 24", "wait 3");
        // Each dropped coin adds 5, so 3 dropped coins give 29 + 15 = 44.
        Assert.Equal(29f + 5f * dropped, game.coins);
    }

    [Fact]
    public void AtZeroLifeTheSlotRollsBackToItsCheckpointAndTheGameIsOver()
    {
        GAMEController game = Level();
        // Two saves at waves 10 and 13 set up a checkpoint, and the later loss is expected to
        // return the slot to it.
        game.waveC.waveId = 10;
        game.SaveData();
        game.waveC.waveId = 13;
        game.SaveData();
        // Health is lowered so that the one enemy spawned at x 69 can bring life to zero within
        // the time limit.
        game.health = 60f;
        Vector3 scale = game.lifeSpr.transform.localScale;
        Object.Instantiate(game.waveC.enemies[5], new Vector3(69f, 0f, 0f), Quaternion.identity);
        Engine.Run(3f);
        // The life sprite's x scale shrinks as health falls.
        Assert.True(game.lifeSpr.transform.localScale.x < scale.x);
        RunUntil(() => SceneManager.GetActiveScene().name == "GameOver", 120f);

        Assert.Equal("GameOver", SceneManager.GetActiveScene().name);
        GameData saved = Saved();
        Assert.Equal(10, saved.wave);
        // The rollback also restores life to 1000, not the 60 held before the loss.
        Assert.Equal(1000f, saved.life);
    }

    [Fact]
    public void AfterARollbackEachSaveKeepsTheFurthestWaveSoTheNextGameOverRollsBackAgain()
    {
        GAMEController game = Level();
        foreach (int wave in new[] { 10, 13 })
        {
            game.waveC.waveId = wave;
            game.SaveData();
        }
        game.SaveData(true);   // lost in wave 14: back to wave 10
        game = Level();
        game.waveC.waveId = 11;
        game.SaveData();
        // The current wave is 11, but waveReached keeps 14, the furthest wave from before the
        // loss.
        Assert.Equal(14, Saved().waveReached);
        game = Level();
        game.SaveData(true);   // lost again in wave 12
        // Because waveReached kept 14, losing in an earlier wave still rolls back to the wave 10
        // checkpoint.
        Assert.Equal(10, Saved().wave);
    }

    [Fact]
    public void AfterWave45EndsTheArenaSendsItsGladiatorsAndTheHeroUpgradesIt()
    {
        GAMEController game = Level();
        game.waveC.waveId = 45;
        EndWave(game);
        Do("wait 6");
        // Ending wave 45 sends one gladiator while the arena is at level 1.
        Assert.Single(game.gladiators);
        Assert.Equal(1, game.arena.level);
        Transform hero = game.player.transform;
        hero.position = new Vector3(game.arena.transform.position.x, hero.position.y, 0f);
        // Pressing E while standing at the arena's x raises it to level 2. After the next wave
        // ends, three gladiators exist in total.
        Do("wait 0.1", "press E", "wait 7.5");
        Assert.Equal(2, game.arena.level);
        EndWave(game);
        Do("wait 8");
        Assert.Equal(3, Object.FindObjectsOfType<GladiatorController>().Length);
    }

    [Fact]
    public void AfterWave59InTheLevelTheWinterCutsceneLeadsIntoLevelWinterAtThatWave()
    {
        GAMEController game = Level();
        game.waveC.waveId = 59;
        EndWave(game);
        // A single engine step is enough for the cutscene scene to become active.
        Engine.Step();
        Assert.Equal("WinterCutscene", SceneManager.GetActiveScene().name);
        Do("wait 11");
        Assert.Equal("LevelWinter", SceneManager.GetActiveScene().name);
        // The winter level starts at the wave where the first level ended.
        Assert.Equal(59, Find<GAMEController>().waveC.waveId);
    }

    /// <summary>The wave's last enemy dies.</summary>
    private static void EndWave(GAMEController game)
    {
        // betweenWaves is cleared first, so the end counts as a new change into the between-waves
        // state. A count of 1 lets DestroyEnemy take it to zero.
        game.betweenWaves = false;
        game.waveC.enemyCnt = 1;
        game.waveC.DestroyEnemy();
    }

    private GameData Saved()
    {
        using FileStream file = File.OpenRead(Path.Combine(dataDir, "autosave1.dat"));
#pragma warning disable SYSLIB0011
        // Deserialises the whole file as GameData. The SYSLIB0011 warning is disabled around
        // BinaryFormatter only.
        return (GameData)new BinaryFormatter().Deserialize(file);
#pragma warning restore SYSLIB0011
    }

    [Fact]
    public void BetweenWavesVillagersRepairADamagedWall()
    {
        GAMEController game = Level();
        Defend(game, 0, 1, 2, 3);
        game.houses[0].SetHouse(1, -1, false);
        // One built house yields exactly one villager, the only one who can repair.
        Assert.Single(game.villagers);
        // Wall 1 is set to 300 so that it counts as damaged.
        game.walls[1].objHealth.SetHealth(300f);
        float damaged = game.walls[1].objHealth.health;
        Do("press K");
        RunUntil(() => game.betweenWaves, 90f);
        Engine.Run(20f);

        Assert.True(game.walls[1].objHealth.health > damaged);
    }

    [Fact]
    public void AVillagerLeavesTheWallsRepairCountWhenTheWaveStartsOrItGoesToTrain()
    {
        GAMEController game = Level();
        game.waveC.waveId = 1;
        Defend(game, 0, 1, 2, 3);
        game.barracks.SetBarracks(1, true);
        game.houses[0].SetHouse(1, -1, false);
        ObjectHealth wall = game.walls[1].objHealth;
        wall.SetHealth(300f);
        EndWave(game);
        // Ending the wave with a damaged wall sends the villager to repair it, so the count
        // becomes 1.
        Assert.Equal(1, wall.repairVillagersCnt);
        Do("press K");
        // Starting the next wave withdraws the villager, so the count drops to 0.
        Assert.Equal(0, wall.repairVillagersCnt);
        wall.SetHealth(300f);
        EndWave(game);
        Assert.Equal(1, wall.repairVillagersCnt);
        Transform hero = game.player.transform;
        hero.position = new Vector3(game.barracks.transform.position.x, hero.position.y, 0f);
        Do("wait 0.1", "press T");
        // Training at the barracks also takes the villager off the repair count.
        Assert.Equal(0, wall.repairVillagersCnt);
    }
}
