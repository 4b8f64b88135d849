/*
 * Checks troops through the Play helpers. Buildings train troops from gold and villagers, N and M
 * recall troops, and soldiers, archers, the healer and the dog choose and fight targets.
 * TakeDamage also keeps its defence rule. Enter moves the hero onto a building so its key works,
 * and Spawn places a wave enemy prefab at a chosen x. Tests read the lists and counters on
 * GAMEController, the count texts and the sounds recorded as played.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TroopTests : Play
{
    [Fact]
    public void EachTrainingBuildingTurnsGoldAndAVillagerIntoItsTroop()
    {
        GAMEController game = Level();
        // 25 starting gold plus 100 gives 125, the base of the final coin check.
        game.GainCoins(100, false);
        game.barracks.SetBarracks(1, true);
        game.archery.SetArchery(1, true);
        game.catapultFact.SetBalistaFact(1, true);
        Enter(game, game.houses[1]);
        // Two house upgrades, 5.5 seconds each to finish.
        Do("press E", "wait 5.5", "press E", "wait 5.5");
        Assert.Equal(2, game.villagers.Count);   // a house gives a villager at each level

        // Barracks and archery send a villager to be trained; the factory builds a ballista; the tent's level brings a healer.
        foreach (Component b in new Component[] { game.barracks, game.archery, game.catapultFact })
        {
            Enter(game, b);
            Do("press T");
        }
        Enter(game, game.healerHouse);
        Do("press E", "wait 12");
        Assert.Single(game.infantries);
        Assert.Equal("1", game.soldiersText.text);
        // The archers list holds levels 1 and 3, and its text reads 1/3.
        Assert.Equal(new[] { 1, 3 }, game.archers.Select(a => a.level).OrderBy(l => l));
        Assert.Equal("1/3", game.archersText.text);
        Assert.Equal(1, game.balistasCnt);
        // Both villagers were used by the barracks and the archery; the ballista took none.
        Assert.Empty(game.villagers);
        Assert.Empty(Object.FindObjectsOfType<FarmerController>());
        Assert.Single(Object.FindObjectsOfType<HealerController>());
        // Six paid actions (two house upgrades, three trainings and the tent upgrade) cost 39 in
        // all, leaving 86.
        Assert.Equal(125f - 20f - 2f - 3f - 6f - 8f, game.coins);
    }

    [Fact]
    public void WithoutGoldOrAVillagerNothingIsTrainedAndTheNoMoneySoundPlays()
    {
        GAMEController game = Level();
        game.barracks.SetBarracks(1, true);
        game.archery.SetArchery(1, true);
        game.catapultFact.SetBalistaFact(1, true);
        Enter(game, game.barracks);   // gold, but no villager
        Do("press T");
        // Without a villager the barracks takes nothing from the 25 gold.
        Assert.Equal(25f, game.coins);

        // SetHouse gives exactly one villager here. It is kept because every training below fails.
        game.houses[1].SetHouse(1, -1, false);   // a villager, but no gold
        game.coins = 1f;
        foreach (Component b in new Component[] { game.barracks, game.archery, game.catapultFact })
        {
            Enter(game, b);
            Do("press T");
        }
        Do("wait 10");
        Assert.Empty(game.infantries);
        Assert.Empty(game.archers);
        Assert.Single(game.villagers);
        Assert.Equal(1f, game.coins);
        // Four refusals: the barracks without a villager, then the three buildings without gold.
        Assert.Equal(4, game.globalSounds.played.Count(s => s == "no_money"));
    }

    [Fact]
    public void NAndMCallTheInfantryAndTheArchersToTheHero()
    {
        GAMEController game = Level();
        game.SetSoldier(0, 60f, 0, 2, 0f);
        game.SetArcher(0, 75f, 0, 2, 0f);
        Soldier infantry = game.infantries[0];
        Soldier archer = game.archers[0];
        // The hero stands near x 67, so N brings the infantry from 60 into the range 66 to 68 and
        // leaves the archer at 75 until M.
        Do("press N", "wait 6");
        Assert.InRange(infantry.transform.position.x, 66f, 68f);
        Assert.Equal(2, infantry.action);
        Assert.Equal(75f, archer.transform.position.x);
        Do("press M", "wait 6");
        Assert.InRange(archer.transform.position.x, 66f, 68f);
        Assert.Equal(2, archer.action);
    }

    [Fact]
    public void SoldiersFightEnemiesArchersShootThemAndTheDeadLeaveTheCounts()
    {
        GAMEController game = Level();
        game.SetSoldier(0, 20f, 0, 2, 0f);
        game.SetArcher(0, 55f, 0, 2, 0f);
        Soldier infantry = game.infantries[0];
        // A skeleton marching on the foot soldier, another into the archer's range.
        EnemyController skeleton = Spawn(game, 0, 10f);
        EnemyController target = Spawn(game, 0, 47f);
        float full = target.health;
        // After 3 seconds the archer at 55 has hit the skeleton at 47.
        Do("wait 3");
        Assert.True(target.health < full);
        Assert.Contains("bow_shoot", game.archers[0].GetComponent<AudioSource>().played);
        Do("wait 12");
        Assert.Equal(0f, skeleton.health);
        // Health strictly between 1 and max minus 1 means the soldier was struck but survived.
        Assert.InRange(infantry.health, 1f, infantry.maxHealth - 1f);   // both sides struck
        Assert.Equal("1", game.soldiersText.text);

        // A troll is too strong for a lone foot soldier.
        Spawn(game, 5, 10f);
        Do("wait 20");
        Assert.Empty(game.infantries);
        Assert.Equal("0", game.soldiersText.text);
        // Unity's == null turns true once the dead soldier's object is destroyed.
        Assert.True(infantry == null);
    }

    [Fact]
    public void AHealerWalksToAWoundedSoldierAndHealsItFull()
    {
        GAMEController game = Level();
        game.healerHouse.SetHealerHouse(1, true);
        game.SetSoldier(0, 10f, 0, 2, 0f);
        Soldier infantry = game.infantries[0];
        infantry.TakeDamage(15f);
        Do("wait 70");
        // 70 seconds lets the healer walk from its house to x 10 and restore the 15 lost points.
        // It must end within 1.5 of the soldier.
        Assert.Equal(infantry.maxHealth, infantry.health);
        Assert.InRange(Find<HealerController>().transform.position.x, 8.5f, 11.5f);
    }

    [Fact]
    public void AnEnemyPassesOverAFallenSoldierToTheLiveOneBehindIt()
    {
        GAMEController game = Level();
        GladiatorController fallen = Object.Instantiate(game.arena.gladPrefabs[0], new Vector3(20f, 0.78f, 0f), Quaternion.identity);
        fallen.TakeDamage(1000f);
        game.SetSoldier(0, 20.4f, 0, 2, 0f);
        // The skeleton at 18.95 reaches the corpse at 20 before the live soldier at 20.4.
        EnemyController skeleton = Spawn(game, 0, 18.95f);
        Do("wait 1.5");
        Assert.Same(game.infantries[0], skeleton.fightSoldier);
    }

    [Fact]
    public void BlowsNoLargerThanDefenseLeaveTroopsAsTheyAreAndArrowsCarryTheAttackBonus()
    {
        GAMEController game = Level();
        game.SetMoreSoldierAttack(0.5f);
        game.SetArcher(1, 55f, 0, 2, 0f);
        game.SetSoldier(1, 20f, 0, 2, 0f);
        ArcherController archer = (ArcherController)game.archers[0];
        // The arrow's damage equals the archer's, so the 0.5 attack bonus reaches the arrow.
        Assert.Equal(archer.damage, archer.arrow.damage);
        GladiatorController gladiator = Object.Instantiate(game.arena.gladPrefabs[0], new Vector3(30f, 0.78f, 0f), Quaternion.identity);
        foreach (Soldier s in new Soldier[] { archer, game.infantries[0], gladiator })
        {
            // The 10 blow comes first, so the health after the zero blow is compared against a
            // wounded value.
            s.TakeDamage(10f);
            float wounded = s.health;
            s.TakeDamage(0f);   // the blow of an enemy killed before it landed
            Assert.Equal(wounded, s.health);
        }
    }

    [Fact]
    public void TheDogDropsATargetThatDiesAndTakesTheNextLiveEnemy()
    {
        GAMEController game = Level();
        game.UnlockDog();
        DogController dog = game.dog;
        EnemyController first = Spawn(game, 0, dog.transform.position.x + 8f);
        first.mspeed = first.speed = 0f;
        Do("wait 0.5");
        // action 1 while the dog runs at the frozen enemy 8 units ahead. Once that target dies,
        // the dog returns to action 0.
        Assert.Equal(1, dog.action);
        first.TakeDamage(100f);   // killed by another hand while the dog runs to it
        Do("wait 3");
        Assert.Equal(0, dog.action);

        // A corpse in the radar is not held: the live enemy that comes after it is taken.
        Spawn(game, 0, dog.transform.position.x - 3f).TakeDamage(100f);
        // One step between the corpse and the live enemy puts the corpse in the radar first.
        Engine.Step();
        EnemyController next = Spawn(game, 0, dog.transform.position.x - 4f);
        Do("wait 0.5");
        Assert.Same(next, dog.fightEnemy);
    }

    private static EnemyController Spawn(GAMEController game, int type, float x)
    {
        EnemyController e = game.waveC.enemies[type];
        // Keeps the prefab's own height and rotation; only x is chosen.
        return Object.Instantiate(e, new Vector3(x, e.transform.position.y, 0f), e.transform.rotation);
    }

    private void Enter(GAMEController game, Component building)
    {
        Transform hero = game.player.transform;
        hero.position = new Vector3(building.transform.position.x, hero.position.y, 0f);
        // 0.1 seconds lets the building's trigger register the hero before a key is pressed.
        Do("wait 0.1");
    }
}
