using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs the waves. waveId is the current wave, enemyCnt the enemies of it still alive. Between
/// waves a countdown runs (the hero's skip key cuts it short); then the wave's enemies march in
/// from both edges of the map, with a boss every tenth wave, and when the last one dies the
/// wave's duties are done and the game is saved. After wave 59 the level turns to winter.
/// </summary>
public class WaveController : MonoBehaviour
{
    public int waveId;
    public int enemyCnt;
    public int playMusicInd;
    public int playMusicWaves;

    public EnemyController[] enemies;
    public GameObject[] bosses;
    public BGMusicController music;
    public float waveTime = 30f;
    public float spawnRate = 1.5f;
    public float leftX = -45f;
    public float rightX = 185f;
    public float healPoints = 100f;

    private GAMEController gameController;
    private float countdown;
    private int toSpawn;

    void Awake()
    {
        gameController = FindObjectOfType<GAMEController>();
    }

    void Start()
    {
        countdown = waveTime + gameController.moreWaveTime;
        music.PlayMusic(playMusicInd);
    }

    void Update()
    {
        if (gameController.betweenWaves)
        {
            countdown -= Time.deltaTime;
            if (countdown <= 0f)
            {
                StartWave();
            }
        }
    }

    /// <summary>
    /// The hero's skip key: the villagers' repairs for the time left are done at once.
    /// </summary>
    public void SkipWave()
    {
        foreach (WallController wall in gameController.walls)
        {
            if (wall.level > 0 && wall.damaged)
            {
                wall.objHealth.SetRepair((int)countdown);
            }
        }
        StartWave();
    }

    private void StartWave()
    {
        gameController.StopFarmersRepairing();
        gameController.skipObj.SetActive(false);
        waveId++;
        gameController.UpdateWave(waveId);
        gameController.ShowFastForward();
        for (int i = 0; i < 3; i++)
        {
            gameController.disabledMagicsIcons[i].SetActive(!gameController.player.SpellReady(i));
        }
        playMusicWaves++;
        if (playMusicWaves >= 3)
        {
            playMusicWaves = 0;
            playMusicInd = (playMusicInd + 1) % 4;
        }
        toSpawn = 2 + waveId;
        enemyCnt = toSpawn;
        if (waveId % 10 == 0)
        {
            enemyCnt++;
            music.PlayBossMusic(waveId);
            GameObject boss = bosses[(waveId / 10 - 1) % bosses.Length];
            Instantiate(boss, new Vector3(Random.Range(0, 2) == 0 ? leftX : rightX, boss.transform.position.y, 0f), boss.transform.rotation);
        }
        else
        {
            music.PlayMusic(playMusicInd);
        }
        InvokeRepeating("SpawnEnemy", 0f, spawnRate);
    }

    /// <summary>
    /// Later waves bring stronger kinds; the sides take turns.
    /// </summary>
    private void SpawnEnemy()
    {
        if (toSpawn <= 0)
        {
            CancelInvoke("SpawnEnemy");
            return;
        }
        toSpawn--;
        EnemyController enemy = enemies[Random.Range(0, Mathf.Min(enemies.Length, 1 + waveId / 4))];
        Instantiate(enemy, new Vector3(toSpawn % 2 == 0 ? leftX : rightX, enemy.transform.position.y, 0f), enemy.transform.rotation);
    }

    public void DestroyEnemy()
    {
        enemyCnt--;
        if (enemyCnt <= 0 && !gameController.betweenWaves)
        {
            EndWave();
        }
    }

    private void EndWave()
    {
        gameController.betweenWaves = true;
        gameController.HideFastForward();
        gameController.StopHeavySnow();
        gameController.GainCoins(gameController.moreCoinsNextWave, true);
        gameController.CreateVillagers();
        gameController.CheckifAnyWallDamaged();
        gameController.HealTotalPoints(healPoints);
        gameController.arena.CreateGladiators(waveId);
        if (waveId % 5 == 0)
        {
            gameController.wheel.SetActive(true);
        }
        gameController.SaveData();
        gameController.skipObj.SetActive(true);
        countdown = waveTime + gameController.moreWaveTime;
        if (waveId >= 59 && SceneManager.GetActiveScene().name == "Level")
        {
            // After wave 59 the world turns to winter: the cutscene leads into LevelWinter, which continues the slot.
            SceneManager.LoadScene("WinterCutscene");
        }
    }
}
