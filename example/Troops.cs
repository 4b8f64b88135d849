using UnityEngine;

/// <summary>The friendly prefabs that the scripts instantiate: troops, villagers, arrows and effects.
/// Animator parameters the clip events hang on: "attacking" (MakeDamage, ShootArrow, PlayBalistaReload),
/// "die" (DieSound, the warrior's SetVikingCnt; the bool Soldier.KillSoldier is to set), the state "appear"
/// (PlayAppearSound, once at spawn), "repair" (FarmerController.Repair), "healing" (HealerController.PlayHealSound),
/// "hit" (Arrow.PlayHitSound, or PlayPierceSound for the ballista bolt).</summary>
public static class Troops
{
    /// <summary>A clip that does not loop: its event fires once while the condition holds.</summary>
    private const float Once = 10000f;

    /// <summary>Infantry levels 1 to 4 and, as level 5, the summoned warrior (GAMEController.soldierTypes; level 1 is
    /// BarracksController.soldiersPrefab). Troops' defences stay below 2 / 1.3: the weakest enemy's blow still hurts
    /// them with the armory's full bonus (x1.3).</summary>
    public static InfantryController[] Infantry()
    {
        InfantryController[] types = new InfantryController[5];
        for (int i = 0; i < 4; i++)
        {
            types[i] = Foot("infantry_lvl" + (i + 1), i + 1, 20f + 10f * i, 3f + 1.5f * i, 0.5f * i, 1.6f);
        }
        types[4] = Viking();
        return types;
    }

    /// <summary>The summoned warrior (GAMEController.viking): a level 5 foot soldier that appears with a sound
    /// and gives its summon back (SetVikingCnt) when it dies.</summary>
    private static InfantryController Viking()
    {
        InfantryController viking = Foot("viking", 5, 80f, 10f, 1.5f, 1.8f);
        Animator anim = viking.GetComponent<Animator>();
        anim.state = "appear";
        anim.AddEvent("appear", Once, 0.05f, "PlayAppearSound");
        anim.AddEvent("die", Once, 0.1f, "SetVikingCnt");
        return viking;
    }

    /// <summary>Archer levels 1 to 3; the third is the ballista (GAMEController.archerTypes, ArcheryController.archer,
    /// BalistaFactController.balista).</summary>
    public static ArcherController[] Archers()
    {
        ArcherController[] types = new ArcherController[3];
        for (int i = 0; i < 3; i++)
        {
            bool ballista = i == 2;
            GameObject go = Unit(ballista ? "balista" : "archer_lvl" + (i + 1), ballista ? 1.6f : 0.6f, 1.2f, ballista ? -0.5f : 0.2f);
            ArcherController a = go.AddComponent<ArcherController>();
            Stats(a, i + 1, ballista ? 40f : 14f + 5f * i, ballista ? 12f : 3f + 1.5f * i, 0.5f * i, ballista ? 1.2f : 1.6f);
            a.range = ballista ? 9f : 6f + i;
            a.arrowSpeed = ballista ? 15 : 12 + i;
            a.arrowObj = Build.Obj("arrow_point", go, 0.3f, ballista ? -0.4f : 0.35f);
            a.arrow = ballista ? Bolt() : Arrow();
            a.aud2 = Build.Audio(go);
            a.aud2.clip = Build.Clip("balista_rotate");
            a.aud2.loop = true;
            a.walkDust = go.transform.Find("walk_dust").gameObject;
            a.callSounds = Build.Clips("archer_call", 3);
            a.dieSounds = Build.Clips(ballista ? "balista_break" : "archer_die", 2);
            a.fightSounds = Build.Clips("archer_fight", 3);
            a.hurtSounds = Build.Clips("archer_hurt", 3);
            a.shootArrow = Build.Clip(ballista ? "balista_shoot" : "bow_shoot");
            Animator anim = go.GetComponent<Animator>();
            anim.AddEvent("attacking", 1f, 0.5f, "ShootArrow");
            anim.AddEvent("attacking", 1f, 0.45f, "MakeDamage");
            anim.AddEvent("die", Once, 0.05f, "DieSound");
            if (ballista)
            {
                anim.AddEvent("attacking", 1f, 0.8f, "PlayBalistaReload");
                a.wheel1 = Wheel(go, -0.6f);
                a.wheel2 = Wheel(go, 0.6f);
            }
            types[i] = a;
        }
        return types;
    }

    /// <summary>The three gladiators (ArenaController.gladPrefabs).</summary>
    public static GladiatorController[] Gladiators()
    {
        GladiatorController[] types = new GladiatorController[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject go = Unit("gladiator" + (i + 1), 0.6f, 1.2f, 0.2f);
            GladiatorController g = go.AddComponent<GladiatorController>();
            Stats(g, i + 1, 40f + 10f * i, 6f + i, 0.5f + 0.5f * i, 1.7f);
            g.range = 0.9f;
            g.hitRate = 0.1f;
            g.box = go.transform.Find("BoxSoldier").gameObject;
            g.walkDust = go.transform.Find("walk_dust").gameObject;
            g.callSounds = Build.Clips("gladiator_call", 3);
            g.dieSounds = Build.Clips("gladiator_die", 2);
            g.victorySounds = Build.Clips("gladiator_victory", 2);
            g.fightSounds = Build.Clips("gladiator_fight", 3);
            g.hurtSounds = Build.Clips("gladiator_hurt", 3);
            g.appearSound = Build.Clip("gladiator_appear");
            Animator anim = go.GetComponent<Animator>();
            anim.state = "appear";
            anim.AddEvent("appear", Once, 0.05f, "PlayAppearSound");
            anim.AddEvent("attacking", 0.8f, 0.4f, "MakeDamage");
            anim.AddEvent("die", Once, 0.05f, "DieSound");
            types[i] = g;
        }
        return types;
    }

    /// <summary>HealerHouseController.healer.</summary>
    public static Rigidbody2D Healer()
    {
        GameObject go = Walker("healer");
        Build.Box(go, 0.6f, 1.2f);
        go.AddComponent<HealerController>().sounds = Build.Clips("healer_sound", 3);
        go.GetComponent<Animator>().AddEvent("healing", 1f, 0.5f, "PlayHealSound");
        return go.GetComponent<Rigidbody2D>();
    }

    /// <summary>HouseController.villagers: three looks (CreateVillager picks one of three).</summary>
    public static FarmerController[] Villagers()
    {
        FarmerController[] types = new FarmerController[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject go = Walker("villager" + (i + 1));
            Build.Box(go, 0.6f, 1.2f);
            FarmerController f = go.AddComponent<FarmerController>();
            f.walkDust = Build.Inactive(Build.Particles("walk_dust", go).gameObject);
            go.GetComponent<Animator>().AddEvent("repair", 1f, 0.5f, "Repair");
            types[i] = f;
        }
        return types;
    }

    /// <summary>The friendly arrow (ArcherController.arrow, Gun.arrows, KidArcher.rock, with look "rock"): it sticks
    /// in the enemy it hits.</summary>
    public static Arrow Arrow(string look = "arrow")
    {
        return Missile(look, 0.5f, 0.1f, 0, "PlayHitSound", Once);
    }

    /// <summary>The hero's spear: an Arrow with isSpear, which sticks and counts spear kills.</summary>
    public static Arrow Spear()
    {
        Arrow spear = Missile("spear", 1.2f, 0.15f, 0, "PlayHitSound", Once);
        spear.damage = 30f;
        spear.isSpear = true;
        return spear;
    }

    /// <summary>The building upgrade effect (upgradeAnim of every building).</summary>
    public static GameObject UpgradeEffect()
    {
        GameObject go = Build.Prefab("upgrade_effect");
        Build.Renderer(go, "upgrade_effect");
        Build.Anim(go).state = "build";
        Build.Particles("upgrade_dust", go);
        return go;
    }

    /// <summary>The ballista's bolt: it flies on through three enemies (pierceEnemies above 1000), a pierce sound at each.</summary>
    private static Arrow Bolt()
    {
        return Missile("balista_bolt", 0.9f, 0.15f, 1003, "PlayPierceSound", 0.4f);
    }

    /// <summary>A flying Arrow tagged "Arrow"; its "hit" clip sends hitEvent (the sticking arrow's clip does not loop;
    /// the bolt's does, since PlayPierceSound clears "hit" only when its sound is free).</summary>
    private static Arrow Missile(string name, float w, float h, int pierce, string hitEvent, float clipLength)
    {
        GameObject go = Build.Prefab(name);
        go.tag = "Arrow";
        Build.Renderer(go, name);
        Build.Box(go, w, h);
        Build.Audio(go).clip = Build.Clip(name + "_hit");
        Build.Anim(go).AddEvent("hit", clipLength, 0.05f, hitEvent);
        Arrow a = go.AddComponent<Arrow>();
        a.rb = Build.Body(go);
        a.damage = 3f;
        a.pierceEnemies = pierce;
        a.hasHitAnimation = true;
        return a;
    }

    /// <summary>A foot soldier of the barracks (or the summoned warrior).</summary>
    private static InfantryController Foot(string name, int level, float hp, float damage, float defense, float speed)
    {
        GameObject go = Unit(name, 0.6f, 1.2f, 0.2f);
        InfantryController s = go.AddComponent<InfantryController>();
        Stats(s, level, hp, damage, defense, speed);
        s.range = 0.9f;
        s.hitRate = 0.1f;
        s.walkDust = go.transform.Find("walk_dust").gameObject;
        s.callSounds = Build.Clips("infantry_call", 3);
        s.dieSounds = Build.Clips("infantry_die", 2);
        s.victorySounds = Build.Clips("infantry_victory", 2);
        s.fightSounds = Build.Clips("sword_hit", 3);
        s.hurtSounds = Build.Clips("infantry_hurt", 3);
        s.appearSound = Build.Clip("summon_appear");
        Animator anim = go.GetComponent<Animator>();
        anim.AddEvent("attacking", 0.8f, 0.4f, "MakeDamage");
        anim.AddEvent("die", Once, 0.05f, "DieSound");
        return s;
    }

    /// <summary>A troop: sprite, animator, sound and body on the root, whose circle is the fight range (the
    /// script sets its radius); a "BoxSoldier" child that enemies hit and stick arrows to; walking dust.</summary>
    private static GameObject Unit(string name, float w, float h, float oy)
    {
        GameObject go = Walker(name);
        Build.Circle(go, 1f);
        GameObject box = Build.Obj("BoxSoldier", go);
        box.tag = "BoxSoldier";
        Build.Box(box, w, h, 0f, oy);
        Build.Inactive(Build.Particles("walk_dust", go).gameObject);
        return go;
    }

    /// <summary>Something that walks the ground: sprite, animator, sound and a script-moved body.</summary>
    private static GameObject Walker(string name)
    {
        GameObject go = Build.Prefab(name);
        Build.Renderer(go, name);
        Build.Anim(go);
        Build.Audio(go);
        Build.Body(go);
        return go;
    }

    private static void Stats(Soldier s, int level, float hp, float damage, float defense, float speed)
    {
        s.level = level;
        s.health = s.maxHealth = s.baseHealth = hp;
        s.damage = s.baseDamage = damage;
        s.defense = s.baseDefense = defense;
        s.speed = s.rSpeed = speed;
    }

    private static GameObject Wheel(GameObject ballista, float x)
    {
        GameObject wheel = Build.Obj("wheel", ballista, x, -0.5f);
        Build.Renderer(wheel, "balista_wheel");
        return wheel;
    }
}
