/*
 * Drives a ranged boss that walks toward the emperor position until its trigger circle meets a
 * building, soldier, dog or the emperor, then stands and shoots. The field hit records the engaged
 * target (0 walking, 1 building, 2 soldier, 3 emperor, 4 dog) and is the shared state that
 * FixedUpdate, ShootArrow and OnTriggerExit2D branch on. Animation events call PerformAttack to
 * choose an attack, then ShootArrow to spawn arrows after a delay or, once the target is gone, to
 * shrink the trigger and resume walking through RestoreRange. Floor triggers apply fire, ice and
 * poison, and player arrows or arrow rain feed TakeDamage, which ends in KillEnemy.
 */
using UnityEngine;

public class BossArcherController : EnemyController
{
    private int randomAttack;
    private float lastFloorTick;
    public GameObject arrowObj;
    public BossDamageObject2 arrow;
    TrippleArrow trippleArrowObj;
    /// <summary>
    /// Holds the latest arrow that stuck in the boss until ArrowCollide runs 0.06 s later; an arrow
    /// landing inside that window replaces the earlier one here.
    /// </summary>
    private Collider2D colArrow;
    public GameObject walkingDust;
    ParticleSystem green_blood;

    /// <summary>
    /// Radius of the detection trigger. ShootArrow sets the radius to 0 when a target is lost, and
    /// RestoreRange sets it back to this value.
    /// </summary>
    public float range1;

    public override void Awake()
    {
        base.Awake();
        aud = GetComponent<AudioSource>();

        // Rain runs for as long as this boss lives; KillEnemy stops it.
        gameController.StartRain();

        mCollider = GetComponent<CircleCollider2D>();
        mCollider.radius = range1;
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
        trippleArrowObj = GetComponentInChildren<TrippleArrow>();
        green_blood = GetComponent<ParticleSystem>();
    }

    // Use this for initialization
    public void Start()
    {
        anim.SetBool("moving", true);
        walkingDust.SetActive(true);
        hitRate = 0.35f;
    }

    private void FixedUpdate()
    {
        // Movement happens only while hit is 0, so any engaged target holds the boss in place even
        // where speed is not zeroed.
        if (hit == 0)
        {
            rb.MovePosition(Vector3.MoveTowards(transform.position, emperorPos, speed * Time.deltaTime));
        }

        // Poison and fire share lastFloorTick, so there is at most one tick per 1.1 seconds. When both
        // are set, poison's 1 damage takes the slot.
        if (poisoned && Time.time > 1.1f + lastFloorTick)
        {
            TakeDamage(1f);
            lastFloorTick = Time.time;
        }

        if (onfire && Time.time > 1.1f + lastFloorTick)
        {
            TakeDamage(1.5f);
            lastFloorTick = Time.time;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Only the first matching tag among building, soldier, dog and emperor engages a target;
        // floor and arrow tags are checked separately below, so one collider can both engage and
        // apply an effect.
        if (col.CompareTag("BuildingFrontBox"))
        {
            objHealth = col.GetComponentInChildren<ObjectHealth>();

            // A building with no health left is walked past instead of attacked.
            if (objHealth.health > 0)
            {
                speed = 0;
                FlipControl(objHealth.transform.position.x);
                anim.SetBool("moving", false);
                Invoke("HideWalkDust", 0.2f);
                anim.SetBool("hit", true);

                hit = 1;
            }
        }
        else if (col.CompareTag("BoxSoldier"))
        {
            // A new soldier is engaged only when no living one is held, so overlapping soldiers
            // cannot take over the target.
            if (fightSoldier == null || fightSoldier.health <= 0)
            {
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
        }
        else if (col.CompareTag("BoxDog"))
        {
            if (fightSoldier == null || fightSoldier.health <= 0)
            {
                fightDog = col.GetComponentInParent<DogController>();

                // A dog is engaged only if it is neither flagged dead nor out of health; otherwise
                // hit stays as it was.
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
        }
        else if (col.CompareTag("Emperor"))
        {
            // Speed is not zeroed here, but movement still stops because hit becomes 3.
            emperor = col.GetComponent<EmperorController>();
            anim.SetBool("moving", false);
            Invoke("HideWalkDust", 0.2f);
            anim.SetBool("hit", true);
            hit = 3;
        }


        // Fire and poison only set flags that FixedUpdate turns into damage ticks; ice multiplies
        // the current speed by 0.7 on every entry, so it stacks across overlapping ice floors.
        if (col.CompareTag("FireFloor")) this.ColorOrange();
        if (col.CompareTag("IceFloor")) this.ColorBlue();
        if (col.CompareTag("PoisonFloor")) this.ColorGreen();

        // Enemy Hit
        if (col.CompareTag("Arrow"))
        {
            Arrow arrow = col.gameObject.GetComponent<Arrow>();

            // The hurt sound is skipped while any clip plays, so rapid hits do not pile sounds on
            // top of each other.
            if (!aud.isPlaying)
            {
                aud.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
            }

            // An arrow with no pierce count left sticks in the boss and is destroyed; one above
            // 1000 passes through, losing one pierce per hit. Arrows with a count from 1 to 1000
            // reach neither branch and deal no damage.
            if (arrow.pierceEnemies <= 0)
            {
                if (health > 0)
                {
                    // Making the arrow kinematic stops physics from moving it further before
                    // ArrowCollide attaches it to the boss.
                    col.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                    if (arrow.hasHitAnimation)
                    {
                        arrow.PlayHitAnimation();
                    }
                    Invoke("ArrowCollide", 0.06f);
                    colArrow = col;
                    TakeDamage(arrow.damage);
                    Destroy(col.gameObject, 0.5f);
                }
            }
            else if (arrow.pierceEnemies > 1000)
            {
                arrow.pierceEnemies--;
                TakeDamage(arrow.damage);
            }
        }
        if (col.CompareTag("ArrowRainDamage") && health > 0)
        {
            // Random.Range with ints excludes the upper bound, so with arrowRainUnlocked at 2 the
            // damage is 5, 6, 7 or 8.
            randomRainDamage = Random.Range(3 + gameController.arrowRainUnlocked, 7 + gameController.arrowRainUnlocked);
            TakeDamage(randomRainDamage);
        }
    }


    void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("BuildingFront"))
        {
            anim.SetBool("hit", false);
            hit = 0;
        }

        if (col.CompareTag("IceFloor") || col.CompareTag("PoisonFloor") || col.CompareTag("FireFloor"))
        {
            // Leaving any floor clears both fire and poison and recomputes speed, whichever floor
            // was left.
            poisoned = false;
            onfire = false;
            ReturnColor();
        }

        if (col.CompareTag("BoxSoldier"))
        {
            // Dropping the soldier lets OnTriggerEnter2D engage a new one.
            fightSoldier = null;
        }
    }

    /// <summary>
    /// Called while the hit flag is set; it picks which attack animation plays, and that animation
    /// drives ShootArrow.
    /// </summary>
    public void PerformAttack()
    {
        if (anim.GetBool("hit"))
        {
            anim.SetBool("moving", false);
            Invoke("HideWalkDust", 0.2f);
            // Values 4 to 10 give attack1 (7 in 10), values 1 to 3 give attack2 (3 in 10); both
            // set damage 27.
            randomAttack = Random.Range(1, 11);
            speed = 0;

            if (randomAttack > 3)
            {
                damage = 27f;
                anim.SetBool("attack2", false);
                anim.SetBool("attack1", true);
            }
            else
            {
                damage = 27f;
                anim.SetBool("attack1", false);
                anim.SetBool("attack2", true);
            }
        }
    }

    /// <summary>
    /// attackType 1 schedules the straight shot and any other value the lobbed shot, each 0.29 s
    /// later. If the target is dead or gone, attacks stop, hit returns to 0 and the trigger radius
    /// drops to 0, then RestoreRange resumes walking after 1 or 2 seconds.
    /// </summary>
    public void ShootArrow(int attackType)
    {
        if (hit == 1)
        {
            if (objHealth.health > 0)
            {
                if (attackType == 1)
                {
                    Invoke("CreateArrowAndShoot", 0.29f);
                }
                else
                {
                    Invoke("CreateArrowAndShoot2", 0.29f);
                }
            }
            else
            {
                // The radius at 0 lets the boss leave every overlap, so the restored radius can
                // report targets still in reach as new entries.
                mCollider.radius = 0;
                anim.SetBool("attack1", false);
                anim.SetBool("attack2", false);
                anim.SetBool("hit", false);
                hit = 0;
                Invoke("RestoreRange", 1f);
            }
        }
        else if (hit == 2)
        {
            if (fightSoldier != null)
            {
                if (fightSoldier.health > 0)
                {
                    if (attackType == 1)
                    {
                        Invoke("CreateArrowAndShoot", 0.29f);
                    }
                    else
                    {
                        Invoke("CreateArrowAndShoot2", 0.29f);
                    }
                }
                else
                {
                    mCollider.radius = 0;
                    anim.SetBool("attack1", false);
                    anim.SetBool("attack2", false);
                    fightSoldier = null;
                    anim.SetBool("hit", false);
                    hit = 0;
                    Invoke("RestoreRange", 2f);
                }
            }
            else
            {
                mCollider.radius = 0;
                anim.SetBool("attack1", false);
                anim.SetBool("attack2", false);
                anim.SetBool("hit", false);
                hit = 0;
                Invoke("RestoreRange", 1f);
            }
        }
        else if (hit == 3)
        {
            // With the emperor out of health nothing is scheduled and hit stays at 3.
            if (gameController.health > 0)
            {
                if (attackType == 1)
                {
                    Invoke("CreateArrowAndShoot", 0.29f);
                }
                else
                {
                    Invoke("CreateArrowAndShoot2", 0.29f);
                }
            }
        } 
        else if (hit == 4)
        {
            if (fightDog != null)
            {
                if (!fightDog.dead)
                {
                    if (attackType == 1)
                    {
                        Invoke("CreateArrowAndShoot", 0.29f);
                    }
                    else
                    {
                        Invoke("CreateArrowAndShoot2", 0.29f);
                    }
                }
                else
                {
                    mCollider.radius = 0;
                    anim.SetBool("attack1", false);
                    anim.SetBool("attack2", false);
                    fightSoldier = null;
                    anim.SetBool("hit", false);
                    hit = 0;
                    Invoke("RestoreRange", 2f);
                }
            }
            else
            {
                mCollider.radius = 0;
                anim.SetBool("attack1", false);
                anim.SetBool("attack2", false);
                anim.SetBool("hit", false);
                hit = 0;
                Invoke("RestoreRange", 1f);
            }
        }
    }


    /// <summary>
    /// Straight shot: the arrow flies at 14 units per second toward the facing side, turned 180
    /// degrees around y and marked flipped when facing right.
    /// </summary>
    private void CreateArrowAndShoot()
    {
        aud.PlayOneShot(fightSounds[0]);

        if (flipLeft)
        {
            var newArrow = Instantiate(arrow, new Vector3(arrowObj.transform.position.x - 0.2f, arrowObj.transform.position.y, transform.position.z), Quaternion.identity);
            newArrow.flip = false;
            newArrow.rb.velocity = new Vector2(-14f, 0f);
        }
        else
        {
            var newArrow = Instantiate(arrow, new Vector3(arrowObj.transform.position.x - 0.2f, arrowObj.transform.position.y, transform.position.z), Quaternion.Euler(0f, 180f, 0f));
            newArrow.flip = true;
            newArrow.rb.velocity = new Vector2(14f, 0f);
        }
    }

    /// <summary>
    /// Lobbed shot: the arrow leaves at 45 degrees with speed 10 on each axis, and the triple arrow
    /// object is placed 7.5 units ahead on the facing side.
    /// </summary>
    private void CreateArrowAndShoot2()
    {
        aud.PlayOneShot(fightSounds[0]);

        if (flipLeft)
        {
            var newArrow = Instantiate(arrow, new Vector3(arrowObj.transform.position.x - 0.35f, arrowObj.transform.position.y + 1.1f, transform.position.z), Quaternion.Euler(0f, 0f, -45f));
            newArrow.rb.velocity = new Vector2(-10f, 10f);
            trippleArrowObj.SetXPositionAndEnable(transform.position.x - 7.5f);
        }
        else
        {
            var newArrow = Instantiate(arrow, new Vector3(arrowObj.transform.position.x - 0.35f, arrowObj.transform.position.y + 1.1f, transform.position.z), Quaternion.Euler(0f, 0f, 225f));
            newArrow.rb.velocity = new Vector2(10f, 10f);
            trippleArrowObj.SetXPositionAndEnable(transform.position.x + 7.5f);
        }
    }

    /// <summary>
    /// Mirrors the sprite only when the facing has to change, so repeated calls toward the same
    /// side leave the scale untouched. A target exactly at the boss x counts as left.
    /// </summary>
    private void FlipControl(float x)
    {
        if (transform.position.x < x)
        {
            if (flipLeft) transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
            flipLeft = false;
        }
        else
        {
            if (!flipLeft) transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
            flipLeft = true;
        }
    }

    /// <summary>
    /// Faces the emperor again and restores base speed and the full trigger radius after a target
    /// is lost.
    /// </summary>
    public void RestoreRange()
    {
        FlipControl(emperorPos.x);
        anim.SetBool("moving", true);
        walkingDust.SetActive(true);
        speed = mspeed;
        mCollider.radius = range1;
    }

    public void ColorOrange()
    {
        onfire = true;
    }

    public void ColorBlue()
    {
        speed *= 0.7f;
    }

    public void ColorGreen()
    {
        poisoned = true;
    }

    /// <summary>
    /// Restores speed after leaving a floor, keeping the 0.7 slowdown while freezed is set.
    /// </summary>
    private void ReturnColor()
    {
        if (freezed)
        {
            speed = mspeed * 0.7f;
        }
        else
        {
            speed = mspeed;
        }
    }

    private void ArrowCollide()
    {
        // Pushes the arrow 0.2 along z and parents it to the boss so it moves with the body until
        // its delayed Destroy.
        colArrow.transform.Translate(0.2f * Vector3.forward);
        colArrow.transform.parent = transform;
        colArrow.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
    }

    /// <summary>
    /// Health is clamped at 0 instead of going negative: at 5 health a hit of 7 sets 0, plays the
    /// blood particles and calls KillEnemy. Once health is 0, later calls change nothing. Any
    /// exception is swallowed.
    /// </summary>
    public override void TakeDamage(float dmg)
    {
        // Stop the enemy from glitching out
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
        { }
    }

    /// <summary>
    /// Stops the rain started in Awake, zeroes speed, damage and health, clears the attack and walk
    /// flags for the hurt animation, and reports the death to waveC.
    /// </summary>
    public override void KillEnemy()
    {
        // Stop the enemy from glitching out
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
        { }
    }

    public void HideWalkDust()
    {
        walkingDust.SetActive(false);
    }

}
