/*
 * A boss enemy marches toward emperorPos while hit is 0 and locks onto the first target it
 * touches: a building front, a soldier, the emperor or a dog. OnTriggerEnter2D records which
 * target through hit, PerformAttack rolls the attack and its damage, and MakeDamage then delivers
 * that damage, mostly through Invoke calls by method name. Fire and poison floors set flags that
 * FixedUpdate turns into timed damage, and arrows hurt the boss. The blow that brings health to
 * zero leads through KillEnemy, which stops the rain that Awake started.
 */
using UnityEngine;

public class BossWarriorController : EnemyController
{
    /// <summary>
    /// Holds the PerformAttack roll, 1 to 10. Rolls above 3 choose attack1.
    /// </summary>
    private int randomAttack;
    /// <summary>
    /// Holds the Time.time of the last floor tick, one timer shared by the poison and fire checks.
    /// </summary>
    private float lastFloorTick;
    public GameObject walkingDust;
    /// <summary>
    /// Comes from the same GameObject and plays only on the killing blow.
    /// </summary>
    ParticleSystem green_blood;

    public override void Awake()
    {
        base.Awake();
        aud = GetComponent<AudioSource>();
        // The rain begins when the boss is created and ends in KillEnemy.
        gameController.StartRain();
        mCollider = GetComponent<CircleCollider2D>();
        // The trigger radius is range while the boss can engage. After a fight, MakeDamage sets it
        // to 0 and RestoreRange sets it back.
        mCollider.radius = range;
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
        green_blood = GetComponent<ParticleSystem>();
    }

    public void Start()
    {
        anim.SetBool("moving", true);
        walkingDust.SetActive(true);
        // Sets the delay in seconds before each blow that MakeDamage schedules.
        hitRate = 0.3f;
    }

    void FixedUpdate()
    {
        // Any engaged target leaves hit nonzero and freezes the boss here, whatever its speed.
        if (hit == 0)
        {
            // Each step moves at most speed times the step time toward emperorPos and never
            // overshoots.
            rb.MovePosition(Vector3.MoveTowards(transform.position, emperorPos, speed * Time.deltaTime));
        }
        // Poison is checked first and resets lastFloorTick, so with both poison and fire set only the 1
        // point poison tick lands, never the 1.5 fire tick.
        if (poisoned && Time.time > 1.1f + lastFloorTick)
        {
            TakeDamage(1);
            lastFloorTick = Time.time;
        }
        // Deals 1.5 damage once more than 1.1 s has passed since the last tick. For example, a
        // tick at 3.0 allows the next one after 4.1.
        if (onfire && Time.time > 1.1f + lastFloorTick)
        {
            TakeDamage(1.5f);
            lastFloorTick = Time.time;
        }
    }
    //frente del edificio
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("BuildingFrontBox"))
        {
            // The building's health lives under the front box, and a building at health 0 is
            // ignored.
            objHealth = col.GetComponentInChildren<ObjectHealth>();
            if (objHealth.health > 0)
            {
                speed = 0;
                // Faces the building before attacking.
                FlipControl(objHealth.transform.position.x);
                anim.SetBool("moving", false);
                Invoke("HideWalkDust", 0.2f);
                anim.SetBool("hit", true);
                hit = 1;
            }
        }
        // Only one soldier is fought at a time. Further soldier contacts are ignored while
        // fightSoldier is held and alive.
        if (col.CompareTag("BoxSoldier") && (fightSoldier == null || fightSoldier.health <= 0))
        {
            // The box belongs to the soldier, so the Soldier is found by searching upward.
            fightSoldier = col.GetComponentInParent<Soldier>();
            if (fightSoldier.health > 0)
            {
                FlipControl(fightSoldier.transform.position.x);
                speed = 0;
                anim.SetBool("moving", false);
                Invoke("HideWalkDust", 0.2f);
                anim.SetBool("hit", true);
                hit = 2;
            }
        }
        // A dog is only engaged while no living soldier is held.
        if (col.CompareTag("BoxDog") && (fightSoldier == null || fightSoldier.health <= 0))
        {
            fightDog = col.GetComponentInParent<DogController>();
            // The dog must be alive by both its dead flag and its health.
            if (!fightDog.dead && fightDog.health > 0)
            {
                FlipControl(fightDog.transform.position.x);
                speed = 0;
                anim.SetBool("moving", false);
                Invoke("HideWalkDust", 0.2f);
                anim.SetBool("hit", true);
                hit = 4;
            }
        }
        if (col.CompareTag("Emperor"))
        {
            // Stored for CheckAndAttackEmperor. Speed is not zeroed here because hit 3 already
            // stops movement.
            emperor = col.GetComponent<EmperorController>();
            anim.SetBool("moving", false);
            Invoke("HideWalkDust", 0.2f);
            anim.SetBool("hit", true);
            hit = 3;
        }
        if (col.CompareTag("FireFloor"))
        {
            // Only flags the boss; the damage is dealt in FixedUpdate.
            ColorOrange();
        }
        if (col.CompareTag("IceFloor"))
        {
            // Scales the current speed by 0.7 each time the boss enters, so two entries leave 49%
            // of it.
            ColorBlue();
        }
        if (col.CompareTag("PoisonFloor"))
        {
            ColorGreen();
        }
        if (col.CompareTag("Arrow"))
        {
           
            Arrow arrow = col.gameObject.GetComponent<Arrow>();
            // The hurt sound is skipped while another clip plays, so sounds do not pile up.
            if (!aud.isPlaying)
            {
                aud.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
            }

            // With no pierce left, the arrow sticks to a living boss. It is made kinematic, nudged
            // 0.2 along z, parented to the boss, halted, and destroyed after 0.5 s.
            if (arrow.pierceEnemies <= 0)
            {
                if (health > 0)
                {
                    col.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                    if (arrow.hasHitAnimation)
                    {
                        arrow.PlayHitAnimation();
                    }
                    col.transform.Translate(0.2f * Vector3.forward);
                    col.transform.parent = transform;
                    col.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
                    TakeDamage(arrow.damage);
                    Destroy(col.gameObject, 0.5f);
                }
            }
            else
            {
                // Counts above 1000 lose one and deal damage without sticking. Counts from 1 to
                // 1000 deal nothing here.
                if (arrow.pierceEnemies > 1000) //valores para apuntar y no destruir flecha
                {
                    arrow.pierceEnemies -= 1;
                    TakeDamage(arrow.damage);
                }
            }
        }
        if (col.CompareTag("ArrowRainDamage") && health > 0)
        {
            // Both bounds shift by arrowRainUnlocked, 4 apart.
            randomRainDamage = Random.Range(4 + gameController.arrowRainUnlocked, 8 + gameController.arrowRainUnlocked);
            TakeDamage(randomRainDamage);
        }

    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("BuildingFront"))
        {
            // Clearing hit lets the boss move again.
            hit = 0;
        }
        // Leaving any of the three floors clears both flags and resets speed through ReturnColor.
        if (col.CompareTag("IceFloor") || col.CompareTag("PoisonFloor") || col.CompareTag("FireFloor"))
        {
            poisoned = false;
            onfire = false;
            ReturnColor();
        }
    }

    void ReturnColor()
    {
        // While frozen the boss keeps 70% of mspeed; otherwise it gets full mspeed.
        if (freezed)
        {
            speed = mspeed * 0.7f;
        }
        else
        {
            speed = mspeed;
        }
    }

    /// <summary>
    /// flipLeft tracks the facing, and the x scale flips only when the target lies on the other
    /// side.
    /// </summary>
    void FlipControl(float x)
    {
        if (transform.position.x < x)
        {
            if (flipLeft)
            {
                transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
            }
            flipLeft = false;
        }
        else
        {
            if (!flipLeft)
            {
                transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
            }
            flipLeft = true;
        }
    }

    /// <summary>
    /// Walks the boss toward the emperor again at full speed, but leaves hit unchanged.
    /// </summary>
    void StopHitting()
    {
        FlipControl(emperorPos.x);
        anim.SetBool("hit", false);
        anim.SetBool("attack1", false);
        anim.SetBool("attack2", false);
        anim.SetBool("moving", true);
        walkingDust.SetActive(true);
        speed = mspeed;
    }

    void DestroyGameObject()
    {
        Destroy(gameObject);
    }

    public void MakeDamage()
    {
        if (hit == 1)
        {
            // False from SetHealth ends the building fight and resumes walking.
            if (!objHealth.SetHealth(damage))
            {
                hit = 0;
                StopHitting();
            }
        }
        else if (hit == 2)
        {
            if (fightSoldier != null && fightSoldier.health > 0)
            {
                // Checks whether this blow leaves the soldier standing. With health 40, damage 33
                // and defense 2, the result is 9, a normal blow. With health 20 and damage 48, the
                // result is -26, the finishing path.
                if ((fightSoldier.health - damage + fightSoldier.defense) > 0)
                {
                    Invoke("CheckAndAttack", hitRate);
                }
                else
                {
                    // A zero radius ignores new contacts until RestoreRange 2 s later.
                    mCollider.radius = 0;
                    if (fightSoldier.health > 0)
                    {
                        Victory();
                    }
                    // StopHit fires at 0.3 s, at the same time as this 0.3 s final blow.
                    // CheckAndAttack2 then clears fightSoldier.
                    Invoke("CheckAndAttack2", hitRate);
                    Invoke("StopHit", 0.3f);
                    Invoke("RestoreRange", 2);
                }

            }
            else
            {
                // If no living soldier is held, the boss stops and re-engages after 1 s.
                mCollider.radius = 0;
                StopHit();
                Invoke("RestoreRange", 1);
            }
        }
        else if (hit == 4)
        {
            if (fightDog != null)
            {
                if (fightDog != null && !fightDog.dead)
                {
                    Invoke("CheckAndAttackDog", hitRate);
                }
                else
                {
                    // Reached once the dog is marked dead; Victory plays only if its health is
                    // still above 0.
                    mCollider.radius = 0;
                    if (fightDog.health > 0)
                    {
                        Victory();
                    }
                    Invoke("CheckAndAttackDog", hitRate);
                    Invoke("StopHit", 0.3f);
                    Invoke("RestoreRange", 2);
                }

            }
            else
            {
                mCollider.radius = 0;
                StopHit();
                Invoke("RestoreRange", 1);
            }
        }
        else
        {
            // Every other hit value, including 3, strikes the emperor after hitRate.
            Invoke("CheckAndAttackEmperor", hitRate);
        }
    }

    public void PerformAttack()
    {
        // Acts only while the hit animator flag is on.
        if (anim.GetBool("hit"))
        {
            anim.SetBool("moving", false);
            Invoke("HideWalkDust", 0.2f);
            randomAttack = Random.Range(1, 11);
            speed = 0;
            // Random.Range with integers excludes 11, so 70% of rolls give 33 damage (attack1) and
            // 30% give 48 (attack2).
            if (randomAttack > 3)
            {
                damage = 33f;
                anim.SetBool("attack2", false);
                anim.SetBool("attack1", true);
            }
            else
            {
                damage = 48f;
                anim.SetBool("attack1", false);
                anim.SetBool("attack2", true);
            }
        }

    }

    /// <summary>
    /// Damage is ignored at health 0, and a killing blow sets health to exactly 0. For example,
    /// health 5 hit for 8 ends at 0. Exceptions are caught and dropped.
    /// </summary>
    public override void TakeDamage(float dmg)
    {
        try
        {
            if (health > 0)
            {
                if (health - dmg > 0)
                {
                    health -= dmg;
                }
                else
                {
                    health = 0;
                    speed = 0;
                    damage = 0;
                    green_blood.Play();
                    KillEnemy();
                }
            }
        }
        catch
        {
        }

    }

    /// <summary>
    /// Stops the rain, zeroes the boss's stats, plays a death sound, sets the animator to hurt and
    /// then calls waveC. Exceptions are caught and dropped.
    /// </summary>
    public override void KillEnemy()
    {
        try
        {
            gameController.StopRain();
            speed = 0;
            damage = 0;
            health = 0;
            aud.PlayOneShot(dieSounds[Random.Range(0, dieSounds.Length)]);
            anim.SetBool("attack1", false);
            anim.SetBool("attack2", false);
            anim.SetBool("moving", false);
            Invoke("HideWalkDust", 0.2f);
            anim.SetBool("hit", false);
            anim.SetBool("hurt", true);
            waveC.DestroyEnemy();
        }
        catch
        {
        }

    }

    /// <summary>
    /// Resumes walking and reopens the trigger.
    /// </summary>
    public void RestoreRange()
    {
        StopHitting();
        mCollider.radius = range;
    }

    /// <summary>
    /// Deactivates every child, including arrows that stuck to the boss.
    /// </summary>
    void RemoveArrows()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    void CheckAndAttack()
    {
        aud.PlayOneShot(fightSounds[Random.Range(0, fightSounds.Length)]);
        // Uses damage as it stands when the Invoke fires.
        fightSoldier.TakeDamage(damage);
    }

    void CheckAndAttack2()
    {
        try
        {
            aud.PlayOneShot(fightSounds[Random.Range(0, fightSounds.Length)]);
            fightSoldier.TakeDamage(damage);
            // Clearing fightSoldier lets another soldier be engaged.
            fightSoldier = null;
        }
        catch
        {
        }

    }
    void CheckAndAttackEmperor()
    {
        emperor.MakeEmperorDamage(damage);
    }
    void CheckAndAttackDog()
    {
        aud.PlayOneShot(fightSounds[Random.Range(0, fightSounds.Length)]);
        fightDog.TakeDamage(damage);
    }

    void Victory()
    {
        aud.PlayOneShot(victorySounds[Random.Range(0, victorySounds.Length)]);
    }

    /// <summary>
    /// Clears the attack flags and hit, so movement resumes at the current speed.
    /// </summary>
    void StopHit()
    {
        anim.SetBool("attack1", false);
        anim.SetBool("attack2", false);
        anim.SetBool("hit", false);
        hit = 0;
    }

    public void ColorOrange()
    {
        onfire = true;
    }

    public void ColorBlue()
    {
        speed = speed * 0.7f;
    }

    public void ColorGreen()
    {
        poisoned = true;
    }

    public void HideWalkDust()
    {
        walkingDust.SetActive(false);
    }

}
