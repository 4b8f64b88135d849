/*
 * Drives each boss wave from start to finish against live game objects. BossWave loads the level,
 * raises the walls, sets the wave counter to just before boss i's wave and starts it, then stores
 * the boss in a field. Until steps frames and fells every other enemy, so the boss faces the
 * defences alone and the kills field counts what it felled. The theory checks music, weather and
 * each boss's special attack, then kills the boss and waits for the wave to close. The facts cover
 * a dog kill, target choice beside a corpse, the golem's ice, and the tutorial pages that Shows
 * checks and dismisses.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The boss waves with their weather and music, and the tutorials.</summary>
public class BossTests : Play
{
    /// <summary>
    /// Set by BossWave. Until skips it when felling, so Until never damages the boss.
    /// </summary>
    private EnemyController boss;
    /// <summary>
    /// Accumulates across the whole test. The necromancer check adds it to enemyCnt, so enemies
    /// already felled still count toward the total.
    /// </summary>
    private int kills;

    /// <summary>Runs frames until `done`; meanwhile the wave's other enemies fall as they come, every half second (as towers
    /// would shoot them), counted in kills.</summary>
    private bool Until(Func<bool> done, float seconds)
    {
        // Runs seconds * 60 steps, so 90 seconds gives 5400 steps. It returns false only when the
        // steps run out, which the callers turn into a failed Assert.True.
        for (int f = 0; f < seconds * 60f; f++)
        {
            Engine.Step();
            if (done())
            {
                return true;
            }
            // Felling runs on steps 0, 30, 60 and so on. The health > 0 filter keeps an enemy
            // already at zero from being counted twice.
            if (f % 30 > 0)
            {
                continue;
            }
            foreach (EnemyController e in UnityEngine.Object.FindObjectsOfType<EnemyController>().Where(e => e != boss && e.health > 0f))
            {
                e.TakeDamage(e.health);
                kills++;
            }
        }
        return false;
    }

    /// <summary>The level (with its walls at the top level) with boss i's wave next, started with the skip key and fast-forwarded.</summary>
    private GAMEController BossWave(int i, string name, int wallLevel = 5)
    {
        GAMEController game = Level();
        foreach (WallController wall in game.walls)
        {
            wall.SetWall(wallLevel, -1f, true);
        }
        // Boss i's wave follows 10 * i + 9. Boss 3, the warrior, gets waveId 39, and the theory's
        // last check expects 40 once it dies.
        game.waveC.waveId = 10 * i + 9;
        // The first K starts the wave and the second turns on fast-forward, as
        // SkipStartsTheWaveThenKTogglesFastForward checks.
        Do("press K", "press K");
        // Single fails the test unless exactly one boss_ object exists right after the start.
        // Instantiate's (Clone) suffix is part of the expected name.
        boss = UnityEngine.Object.FindObjectsOfType<EnemyController>().Single(e => e.name.StartsWith("boss_"));
        Assert.Equal("boss_" + name + "(Clone)", boss.name);
        return game;
    }

    private static int Clones(string name)
    {
        // Counts spawned BossDamageObject2 instances by name, using the (Clone) suffix Unity gives
        // instantiated copies.
        return UnityEngine.Object.FindObjectsOfType<BossDamageObject2>().Count(o => o.name == name + "(Clone)");
    }

    // blow: the least wall damage of one heavy swing (or of the warlock's spell on the wall).
    [Theory]
    [InlineData(0, "tree", false, 0f)]
    [InlineData(1, "death_knight", true, 60f)]
    [InlineData(2, "bandit", true, 45f)]
    [InlineData(3, "warrior", true, 48f)]
    [InlineData(4, "minotaur", false, 70f)]
    [InlineData(5, "cyclop", false, 45f)]
    [InlineData(6, "golem", false, 0f)]
    [InlineData(7, "archer", true, 0f)]
    [InlineData(8, "necromancer", true, 0f)]
    [InlineData(9, "warlock", true, 45f)]
    public void EachBossComesOnItsWaveUsesItsSpecialAttackAtTheWallsAndItsDeathEndsTheWave(int i, string name, bool rain, float blow)
    {
        GAMEController game = BossWave(i, name);
        // Bosses 0 to 4 play music4 and bosses 5 to 9 play music5. Exactly one of rain and snow
        // must be running.
        Assert.Equal(i < 5 ? "music4" : "music5", game.waveC.music.GetComponent<AudioSource>().clip.name);
        ParticleSystem weather = rain ? game.rain.rainParticles : game.snow2.snowParticles;
        Assert.True(weather.isPlaying);
        Assert.False((rain ? game.snow2.snowParticles : game.rain.rainParticles).isPlaying);

        // Waits for hit == 1. The 100 damage then drops the boss below full health, so the tree's
        // healing can show as a rise.
        Assert.True(Until(() => boss.hit == 1, 90f));
        boss.TakeDamage(100f);
        float health = boss.health, wall = boss.objHealth.health, heaviest = 0f;
        // Only the archer boss has a TrippleArrow child. For the others this is null and never
        // read.
        Transform triple = boss.GetComponentInChildren<TrippleArrow>()?.transform;
        Func<bool> special = i switch
        {
            0 => () => boss.health > health,
            6 => () => Clones("snow_rock") > 0,
            7 => () => Clones("boss_falling_arrow") >= 3 && Math.Abs(Math.Abs(triple.position.x - boss.transform.position.x) - 7.5f) < 0.01f,
            8 => () => game.waveC.enemyCnt + kills > game.waveC.waveId + 3,
            _ => () =>
            {
                // Called once per step, so the drop since the last step is one blow's wall damage.
                // heaviest keeps the largest drop; for the minotaur, 70 must land in a single
                // step.
                heaviest = Math.Max(heaviest, wall - boss.objHealth.health);
                wall = boss.objHealth.health;
                return heaviest >= blow;
            },
        };
        Assert.True(Until(special, 60f));

        // For the warlock (i == 9), health rises again within 8 seconds while the wave stays open,
        // so it must be killed a second time.
        boss.TakeDamage(boss.health);
        if (i == 9)
        {
            Assert.True(Until(() => boss.health > 0f, 8f));
            Assert.False(game.betweenWaves);
            boss.TakeDamage(boss.health);
        }
        // The wave closes within 200 seconds, the counter reaches 10 * i + 10 and the weather
        // stops. Unity's == null turns true once the boss object is destroyed.
        Assert.True(Until(() => game.betweenWaves, 200f));
        Assert.Equal(10 * i + 10, game.waveC.waveId);
        Assert.Equal(0, game.waveC.enemyCnt);
        Assert.False(weather.isPlaying);
        Assert.True(Until(() => boss == null, 5f));
    }

    [Fact]
    public void ADogsKillingBiteOnABossThatCountsItsDeathInTakeDamageEndsTheWave()
    {
        // No walls: the minotaur walks up to the dog by the emperor.
        GAMEController game = BossWave(4, "minotaur", 0);
        game.UnlockDog();
        // Leaves 5 health so a single bite can finish the boss. The fightDog check ties the death
        // to the dog.
        boss.TakeDamage(boss.health - 5f);
        Assert.True(Until(() => boss.health <= 0f, 200f));
        Assert.Equal(game.dog, boss.fightDog);
        Assert.True(Until(() => game.betweenWaves, 30f));
    }

    [Fact]
    public void ABossThatTouchesAFallenGladiatorStillStopsForTheLiveSoldierBesideIt()
    {
        GAMEController game = BossWave(3, "warrior");
        // Half a unit from the boss toward the emperor, where both the corpse and the live soldier
        // are placed.
        float x = boss.transform.position.x + Math.Sign(boss.emperorPos.x - boss.transform.position.x) * 0.5f;
        // A fallen gladiator's box stays up while its body lies there (a second).
        Soldier fallen = game.arena.CreateGladiatorOnStart();
        fallen.transform.position = new Vector3(x, fallen.transform.position.y, 0f);
        fallen.TakeDamage(999f);
        Do("wait 0.1");
        // The live soldier stands at the same x as the corpse, so the boss has to pass over the
        // corpse's box to pick the soldier.
        game.SetSoldier(0, x, 0, 2, 0f);
        Do("wait 0.2");
        Assert.Equal(2, boss.hit);
        Assert.Equal(game.infantries[0], boss.fightSoldier);
    }

    [Fact]
    public void TheGolemKeepsItsIceAfterTheIceBreaksAWall()
    {
        GAMEController game = BossWave(6, "golem", 1);
        BossDamageObject2 ice = ((BossGolemController)boss).ice;
        // The wait ends either when the ice is destroyed or when two walls reach zero. The assert
        // below requires that it ended on the walls.
        Assert.True(Until(() => ice == null || game.walls.Count(w => w.GetComponentInChildren<ObjectHealth>().health <= 0f) == 2, 150f));
        Assert.True(ice != null);
    }

    [Fact]
    public void ATutorialShowsWhenTheArcheryIsMaxedTheBarracksReachesLevel2OrASpellIsFirstUnlocked()
    {
        // Archery at level 2 and barracks at level 1, so one E at each brings the upgrade whose
        // tutorial is expected.
        GAMEController game = Level();
        game.coins = 100;
        game.archery.SetArchery(2, true);
        game.barracks.SetBarracks(1, true);
        Transform hero = game.player.transform;
        hero.position = new Vector3(game.archery.transform.position.x, hero.position.y, 0f);
        Do("wait 0.2", "press E", "wait 10");
        Shows(game, 5);
        hero.position = new Vector3(game.barracks.transform.position.x, hero.position.y, 0f);
        Do("wait 0.2", "press E", "wait 8");
        Shows(game, 6);
        game.UnlockArrowRain();
        Do("wait 5");
        Shows(game, 7);
        // A second arrow-rain unlock shows no page, because only a spell's first unlock opens one.
        game.UnlockArrowRain();
        Do("wait 5");
        Assert.False(game.tutorialC.gameObject.activeSelf);
        game.UnlockViking();
        Do("wait 5");
        Shows(game, 8);
        game.UnlockEagles();
        Do("wait 5");
        Shows(game, 9);
    }

    /// <summary>The tutorial shows that page alone and pauses the game; Escape closes it and time runs again.</summary>
    private void Shows(GAMEController game, int page)
    {
        TutorialsController tutorials = game.tutorialC;
        Assert.True(tutorials.gameObject.activeSelf);
        // Exactly one page is active, and it is the expected one.
        Assert.Equal(new[] { page }, Enumerable.Range(0, tutorials.pages.Length).Where(p => tutorials.pages[p].activeSelf));
        Assert.Equal(0f, Time.timeScale);
        Do("press Escape");
        Assert.False(tutorials.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // The Escape that closes the tutorial must not also open the pause menu.
        Assert.False(game.pauseGame.activeSelf);
    }
}
