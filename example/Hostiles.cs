using System.Collections.Generic;
using UnityEngine;

/// <summary>The hostile prefabs that the wave cycle spawns: enemies, bosses and their projectiles, and the coin they drop.
/// Every hostile's root holds its script, the Animator with its clip events, a kinematic body, the trigger circle
/// (its reach, sized by the script from range), its sprite, sound and blood particles; a "BoxEnemy" child box (with
/// its own body, so its contacts stay its own) is what a healing boss's area finds.</summary>
public static class Hostiles
{
    private static GameObject coin;
    private static EnemyController[] enemies;

    /// <summary>Every enemy type, in the order of its typeId: skeleton, ghoul, maggot, orc, wolf rider, troll.</summary>
    public static EnemyController[] Enemies()
    {
        if (enemies != null && enemies[0].gameObject != null)
        {
            return enemies;
        }
        // name, health, damage, speed, range (reach), hitRate, YPos (ground line)
        var types = new (string name, float hp, float dmg, float speed, float range, float hitRate, float y)[]
        {
            ("skeleton", 20f, 2f, 1f, 0.7f, 0.3f, 0.67f),
            ("ghoul", 26f, 3f, 1.2f, 0.7f, 0.3f, 0.67f),
            ("maggot", 14f, 2f, 1.5f, 0.6f, 0.25f, 0.55f),
            ("orc", 40f, 5f, 0.9f, 0.8f, 0.35f, 0.72f),
            ("wolf_rider", 32f, 4f, 2f, 0.8f, 0.3f, 0.75f),
            ("troll", 75f, 9f, 0.7f, 1f, 0.4f, 0.85f),
        };
        enemies = new EnemyController[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            EnemyController e = Hostile<EnemyController>("enemy_" + types[i].name, "Enemy", types[i].hp, types[i].dmg, types[i].speed, types[i].range, types[i].y);
            e.typeId = i + 1;
            e.hitRate = types[i].hitRate;
            // Attack clip (while "hit"): the blow lands mid-swing. Death clip (while "hurt"): the coin drops
            // before KillEnemy's own DestroyGameObject at 1.3 s.
            e.anim.AddEvent("hit", 1f, 0.5f, "MakeDamage");
            e.anim.AddEvent("hurt", 2f, 0.6f, "DropCoin");
            enemies[i] = e;
        }
        return enemies;
    }

    /// <summary>The coin an enemy drops (EnemyController.coin): touched by the hero it flies to the "CoinGainObject".</summary>
    public static GameObject Coin()
    {
        if (coin != null)
        {
            return coin;
        }
        coin = Build.Prefab("coin");
        Build.Renderer(coin, "coin");
        Build.Body(coin);
        Build.Circle(coin, 0.2f);
        CoinController c = coin.AddComponent<CoinController>();
        c.aud = Build.Audio(coin);
        c.aud.clip = Build.Clip("coin_sound");
        return coin;
    }

    /// <summary>The ten bosses: tree, death knight, bandit, warrior, minotaur, cyclop, golem, archer, necromancer, warlock.</summary>
    public static GameObject[] Bosses()
    {
        // The tree swings (attack1) as soon as it meets a target and casts its heal (attack2) every 7 s.
        BossTreeController tree = Boss<BossTreeController>("tree", "Enemy", 900f, 35f, 0.7f, 1.2f, 1.2f);
        tree.anim.AddEvent("attack1", 1f, 0.5f, "MakeDamage");
        tree.anim.AddEvent("attack1", 1f, 0.45f, "ShowFireEffect");
        tree.anim.AddEvent("attack2", 1.2f, 0.8f, "HealMagic");
        Death(tree.anim);
        tree.green_blood = tree.GetComponent<ParticleSystem>();
        tree.healParticle = Build.Particles("heal_particles", tree.gameObject);
        tree.magicSound = Build.Clip("tree_heal_magic");
        tree.fireEffect = Effect("tree_fire_effect", tree.gameObject);
        GameObject area = Build.Inactive(Build.Obj("heal_area", tree.gameObject));
        Build.Body(area);
        tree.healArea = area.AddComponent<HealAreaController>();
        tree.healArea.cColl = Build.Circle(area, 6.5f);
        tree.healArea.healPoints = 40f;

        // Melee bosses (see Melee): while "hit" PerformAttack rolls the next swing, attack1/attack2 land it.
        BossDeathKnightController knight = Melee<BossDeathKnightController>("death_knight", 1000f, 0.8f, 1.3f, 1.845f);
        BossBanditController bandit = Melee<BossBanditController>("bandit", 750f, 1.1f, 1.2f, 1.2f);
        BossWarriorController warrior = Melee<BossWarriorController>("warrior", 1100f, 0.9f, 1.3f, 1.3f);
        BossMinotaurController minotaur = Melee<BossMinotaurController>("minotaur", 1300f, 0.9f, 1.4f, 1.44f);
        minotaur.anim.AddEvent("attack2", 1f, 0.45f, "ShowFireEffect");
        minotaur.fireEffect = Effect("minotaur_fire_effect", minotaur.gameObject);
        BossCyclopController cyclop = Melee<BossCyclopController>("cyclop", 1200f, 0.8f, 1.4f, 1.5f);

        // The golem's second swing shows its ice (a child damage object that the golem shows and hides), and a
        // child rains rocks on the whole map every 20 s.
        BossGolemController golem = Melee<BossGolemController>("golem", 1600f, 0.7f, 1.5f, 1.927f);
        golem.anim.AddEvent("attack1", 1f, 0.45f, "ShowSnowEffect");
        golem.snowEffect = Effect("golem_snow_effect", golem.gameObject);
        golem.ice = Projectile("golem_ice", golem.gameObject, 20f, 1.6f, 1.6f);
        golem.ice.transform.localPosition = new Vector3(1.2f, 0f, 0f);
        golem.ice.isIce = true;
        GameObject rocks = Build.Obj("snow_rocks", golem.gameObject, 0f, 10f);
        SnowRocksController src = rocks.AddComponent<SnowRocksController>();
        src.rockPrefab = Projectile("snow_rock", null, 25f, 0.6f, 0.6f);
        src.rockPrefab.isRock = true;
        src.count = 8;

        // Ranged bosses shoot from range1 ("ArcherEnemy": soldiers' archers and towers shoot them, infantry
        // does not walk up to them): the archer's ShootArrow(1) is the straight shot, ShootArrow(2) the arched one.
        BossArcherController archer = Boss<BossArcherController>("archer", "ArcherEnemy", 850f, 27f, 1f, 1f, 1.2f);
        archer.range1 = 6f;
        archer.anim.AddEvent("hit", 1.2f, 0.05f, "PerformAttack");
        archer.anim.AddEvent("attack1", 1.2f, 0.5f, "ShootArrow", 1);
        archer.anim.AddEvent("attack2", 1.2f, 0.5f, "ShootArrow", 2);
        Death(archer.anim);
        archer.arrowObj = Build.Obj("bow", archer.gameObject, 0.3f, 0f);
        archer.arrow = Projectile("boss_arrow", null, 27f, 0.8f, 0.2f);
        TrippleArrow triple = Build.Obj("tripple_arrow", archer.gameObject, 0f, 8f).AddComponent<TrippleArrow>();
        triple.tArrow = Projectile("boss_falling_arrow", null, 20f, 0.2f, 0.8f);

        // The necromancer stops at targets and summons (its own timer); only its death is a clip event.
        BossNecromancerController necro = Boss<BossNecromancerController>("necromancer", "Enemy", 900f, 0f, 0.8f, 1.2f, 1.2f);
        Death(necro.anim);
        necro.summonMagic = Effect("summon_magic", necro.gameObject);
        necro.summonEnemies = new EnemyController[] { Enemies()[1], Enemies()[2] };
        necro.colliders = new List<Collider2D>();

        // The warlock: its first death clip (KillEnemy hides its box, ReviveBoss clears "hurt" at 5 s) ends with its
        // skeleton rising: GainLife with half its health. Its second death destroys it by Invoke before that.
        BossWarlockController warlock = Boss<BossWarlockController>("warlock", "ArcherEnemy", 1000f, 45f, 0.8f, 1f, 1.2f);
        warlock.anim.AddEvent("hurt", 6f, 4.9f, "GainLife", 500f);
        warlock.range1 = 7f;
        warlock.anim.AddEvent("hit", 2.5f, 0.05f, "PerformAttack");
        warlock.anim.AddEvent("attack1", 2.5f, 0.8f, "CastSpell", 1);
        warlock.anim.AddEvent("attack2", 2.5f, 0.8f, "CastSpell", 2);
        warlock.box = warlock.transform.Find("box").gameObject;
        // Spell 0 moves onto its target (whom the warlock hurts directly); spells 1 and 2 play where they stand, on
        // the two lanes (-13.09 and 13.4 from the warlock) that its lane damage object, shown for 0.3 s, covers.
        warlock.magics = new WarlockMagics[3];
        float[] lanes = { 0f, -13.09f, 13.4f };
        for (int i = 0; i < 3; i++)
        {
            GameObject m = Build.Obj("warlock_magic" + i, warlock.gameObject, lanes[i], 0f);
            Build.Renderer(m, "warlock_magic");
            Build.Anim(m);
            Build.Audio(m);
            warlock.magics[i] = m.AddComponent<WarlockMagics>();
            warlock.magics[i].magicSounds = Build.Clips("warlock_magic_sound", 2);
        }
        warlock.bossMagicDamage = Projectile("warlock_lane_magic", warlock.gameObject, 45f, 3f, 2.4f);
        warlock.bossMagicDamage.GetComponent<BoxCollider2D>().offset = new Vector2(lanes[1], 0.3f);
        Build.Box(warlock.bossMagicDamage.gameObject, 3f, 2.4f, lanes[2], 0.3f);

        return new GameObject[] { tree.gameObject, knight.gameObject, bandit.gameObject, warrior.gameObject, minotaur.gameObject,
            cyclop.gameObject, golem.gameObject, archer.gameObject, necro.gameObject, warlock.gameObject };
    }

    /// <summary>A melee boss: PerformAttack rolls the swing while "hit", both swings land MakeDamage.</summary>
    private static T Melee<T>(string name, float hp, float speed, float range, float y) where T : EnemyController, new()
    {
        T b = Boss<T>(name, "Enemy", hp, 30f, speed, range, y);
        b.anim.AddEvent("hit", 1f, 0.05f, "PerformAttack");
        b.anim.AddEvent("attack1", 1f, 0.5f, "MakeDamage");
        b.anim.AddEvent("attack2", 1f, 0.5f, "MakeDamage");
        Death(b.anim);
        return b;
    }

    /// <summary>A boss's death clip (while "hurt"): it drops a coin, and at its end the boss is removed.</summary>
    private static void Death(Animator anim)
    {
        anim.AddEvent("hurt", 3f, 0.6f, "DropCoin");
        anim.AddEvent("hurt", 3f, 2f, "DestroyGameObject");
    }

    private static T Boss<T>(string name, string tag, float hp, float dmg, float speed, float range, float y) where T : EnemyController, new()
    {
        T b = Hostile<T>("boss_" + name, tag, hp, dmg, speed, range, y);
        b.hitRate = 0.35f;
        // The bosses' own walk dust; the base field is the same object (the necromancer reads both).
        b.GetType().GetField("walkingDust").SetValue(b, b.walkDust);
        return b;
    }

    /// <summary>The root every hostile shares (see the class summary).</summary>
    private static T Hostile<T>(string name, string tag, float hp, float dmg, float speed, float range, float y) where T : EnemyController, new()
    {
        GameObject go = Build.Prefab(name);
        go.tag = tag;
        go.layer = Build.EnemyLayer;
        go.transform.localPosition = new Vector3(0f, y, 0f);
        Build.Renderer(go, name);
        Build.Body(go);
        // Centred at the body's height, where the towers and kid archers aim (y 1.62).
        Build.Circle(go, range, 0f, 0.5f);
        go.AddComponent<ParticleSystem>();
        T e = go.AddComponent<T>();
        e.anim = Build.Anim(go);
        e.aud = Build.Audio(go);
        e.health = hp;
        e.maxHealth = hp;
        e.damage = dmg;
        e.speed = speed;
        e.range = range;
        e.YPos = y;
        e.coin = Coin();
        e.fightSounds = Build.Clips(name + "_fight", 13);
        e.victorySounds = Build.Clips(name + "_victory", 2);
        e.dieSounds = Build.Clips(name + "_die", 2);
        e.hurtSounds = Build.Clips(name + "_hurt", 2);
        e.walkDust = Effect("walk_dust", go);
        GameObject box = Build.Obj("box", go, 0f, 0f);
        box.tag = "BoxEnemy";
        Build.Body(box);
        Build.Box(box, 0.6f, 1f);
        return e;
    }

    /// <summary>An effect child, hidden until its script shows it.</summary>
    private static GameObject Effect(string name, GameObject parent)
    {
        GameObject go = Build.Inactive(Build.Obj(name, parent));
        Build.Renderer(go, name);
        return go;
    }

    /// <summary>A boss damage object: a loose projectile prefab (parent null: it flies by its body and removes itself
    /// after 2.3 s or 2.5 s after its hit clip) or a hidden child that its boss shows (no rb field, so a hit never
    /// re-parents it, and never destroyed on start; it must stay clear of the "ground", whose HitGround reads rb).</summary>
    private static BossDamageObject2 Projectile(string name, GameObject parent, float damage, float w, float h)
    {
        GameObject go = parent == null ? Build.Prefab(name) : Build.Inactive(Build.Obj(name, parent));
        go.layer = Build.EnemyLayer;
        Build.Renderer(go, name);
        Build.Audio(go);
        Animator anim = Build.Anim(go);
        Rigidbody2D rb = Build.Body(go);
        Build.Box(go, w, h);
        BossDamageObject2 p = go.AddComponent<BossDamageObject2>();
        p.damage = damage;
        p.sounds = Build.Clips(name + "_sound", 2);
        p.particle = Build.Particles(name + "_trail", go);
        if (parent == null)
        {
            p.rb = rb;
            anim.AddEvent("hit", 1f, 0.3f, "DestroyWithDelay");
        }
        else
        {
            p.notDestroyOnStart = true;
        }
        return p;
    }
}
