using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class WaveTests : Play
{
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
        Assert.Equal(25f + 4f, game.coins);
        Assert.True(File.Exists(Path.Combine(dataDir, "autosave1.dat")));
        int dropped = Object.FindObjectsOfType<CoinController>().Count(c => c.transform.position.x < 0f);
        Assert.True(dropped > 0);
        Do("hold A 24", "wait 3");
        Assert.Equal(29f + 5f * dropped, game.coins);
    }

    [Fact]
    public void AtZeroLifeTheSlotRollsBackToItsCheckpointAndTheGameIsOver()
    {
        GAMEController game = Level();
        game.waveC.waveId = 10;
        game.SaveData();
        game.waveC.waveId = 13;
        game.SaveData();
        game.health = 60f;
        Vector3 scale = game.lifeSpr.transform.localScale;
        Object.Instantiate(game.waveC.enemies[0], new Vector3(69f, 0f, 0f), Quaternion.identity);
        Engine.Run(3f);
        Assert.True(game.lifeSpr.transform.localScale.x < scale.x);
        RunUntil(() => SceneManager.GetActiveScene().name == "GameOver", 120f);

        Assert.Equal("GameOver", SceneManager.GetActiveScene().name);
        using FileStream file = File.OpenRead(Path.Combine(dataDir, "autosave1.dat"));
#pragma warning disable SYSLIB0011
        GameData saved = (GameData)new BinaryFormatter().Deserialize(file);
#pragma warning restore SYSLIB0011
        Assert.Equal(10, saved.wave);
        Assert.Equal(1000f, saved.life);
    }

    [Fact]
    public void BetweenWavesVillagersRepairADamagedWall()
    {
        GAMEController game = Level();
        Defend(game, 0, 1, 2, 3);
        game.houses[0].SetHouse(1, -1, false);
        Assert.Single(game.villagers);
        game.walls[1].objHealth.SetHealth(300f);
        float damaged = game.walls[1].objHealth.health;
        Do("press K");
        RunUntil(() => game.betweenWaves, 90f);
        Engine.Run(20f);

        Assert.True(game.walls[1].objHealth.health > damaged);
    }
}
