/*
 * A marching enemy that walks toward the emperor's x position and fights whatever stops it. The
 * hit field picks the target: 0 is walking, 1 a building's ObjectHealth, 2 a Soldier, 3 the
 * emperor and 4 a dog. Trigger entries set hit, and MakeDamage, which is public and not called in
 * this class, deals one round against the current target, mostly through Invokes delayed by
 * hitRate. Fire, ice and poison floors tint the sprite and slow it or damage it over time. Death
 * runs from TakeDamage into KillEnemy, which notifies the WaveController and schedules
 * destruction.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    public int typeId = 1;
    public float health = 20f;
    public float maxHealth = 20f;
    public float damage = 2f;
    public float speed = 1f;
    /// <summary>
    /// Walking speed captured in Awake; ReturnColor, ReturnColor2 and StopHitting restore speed
    /// from it after slows and stops.
    /// </summary>
    public float mspeed = 1f;
    public float fireRate = 2f;
    public float level = 1f;
    private float lastFloorTick;
    public int hit;
    public Rigidbody2D rb;
    public Animator anim;
    public ObjectHealth objHealth;
    private SpriteRenderer sp;
    public WaveController waveC;
    public Soldier fightSoldier;
    public DogController fightDog;
    public EmperorController emperor;
    public bool flipLeft;
    public float range;
    public float hitRate;
    public bool poisoned;
    public bool onfire;
    public bool freezed;
    public float timer;
    public int randomRainDamage;
    public CircleCollider2D mCollider;
    public GameObject coin;
    /// <summary>
    /// Walk target; only x is used, because movement and Start use YPos for height.
    /// </summary>
    public Vector3 emperorPos;
    public GAMEController gameController;
    public AudioSource aud;
    public AudioClip[] fightSounds;
    public AudioClip[] victorySounds;
    public AudioClip[] dieSounds;
    public AudioClip[] hurtSounds;
    public GameObject walkDust;
    private ParticleSystem greenBlood;
    public float YPos;
    private bool onShadow;
    public int goldGain = 50;

    public virtual void Awake()
    {
        gameController = FindObjectOfType<GAMEController>();
        anim = GetComponent<Animator>();
        anim.SetBool("moving", true);
        rb = GetComponent<Rigidbody2D>();
        sp = GetComponent<SpriteRenderer>();
        greenBlood = GetComponent<ParticleSystem>();
        // Difficulty 1 lowers health by 10%, 2 raises it by 3.2%, and 3 raises it by 6.4% and
        // damage by 11%; other values keep the Inspector values. A 20-health enemy ends with 18,
        // 20.64 or 21.28.
        if (gameController.difficulty == 1)
        {
            health *= 0.9f;
            maxHealth *= 0.9f;
        }
        if (gameController.difficulty == 2)
        {
            health = health * 1.032f;
            maxHealth = maxHealth * 1.032f;
        }
        if (gameController.difficulty == 3)
        {
            health = health * 1.064f;
            maxHealth = maxHealth * 1.064f;
            damage = damage * 1.11f;
        }
        waveC = FindObjectOfType<WaveController>();
        // The walk target's x is a fixed world coordinate, not read from the EmperorController.
        emperorPos = new Vector3(71.71f, transform.position.y, 0f);
        // Captured before any slow, so it stays the unslowed speed.
        mspeed = speed;
        mCollider = GetComponent<CircleCollider2D>();
        // The enemy's own circle trigger is its engagement range; setting it to zero and then
        // restoring it makes targets inside enter again.
        mCollider.radius = range;
        aud = GetComponent<AudioSource>();
        FlipControl(emperorPos.x);
    }

    public void Start()
    {
        walkDust.SetActive(true);
        transform.position = new Vector3(transform.position.x, YPos, transform.position.z);
    }

    private void FixedUpdate()
    {
        // hit 0 is the only walking state; any engagement stops movement even when speed is not
        // zeroed.
        if (hit == 0)
        {
            rb.MovePosition(Vector3.MoveTowards(transform.position, new Vector2(emperorPos.x, YPos), speed * Time.deltaTime));
        }
        // Poison and fire share lastFloorTick, so when both are on only poison ticks (1.3–1.5
        // about every 1.1 s). Fire alone deals 1.1–2.
        if (poisoned == true && Time.time > 1.1f + lastFloorTick)
        {
            TakeDamage(Random.Range(1.3f, 1.5f));
            lastFloorTick = Time.time;
        }
        if (onfire == true && Time.time > 1.1f + lastFloorTick)
        {
            TakeDamage(Random.Range(1.1f, 2f));
            lastFloorTick = Time.time;
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("shadow"))
        {
            onShadow = true;
            sp.material.color = new Color(0.9f, 0.9f, 0.9f);
        }
        // Only one living soldier is engaged at a time.
        if (col.CompareTag("BoxSoldier") && (fightSoldier == null || fightSoldier.health <= 0f))
        {
            // The Soldier is looked up on a parent of the tagged box.
            fightSoldier = col.GetComponentInParent<Soldier>();
            if (fightSoldier.health > 0f)
            {
                FlipControl(fightSoldier.transform.position.x);
                speed = 0f;
                anim.SetBool("moving", false);
                Invoke("HideDust", 0.2f);
                anim.SetBool("hit", true);
                hit = 2;
            }
        }
        // A dog is taken on only while no living soldier is targeted.
        if (col.CompareTag("BoxDog") && (fightSoldier == null || fightSoldier.health <= 0f))
        {
            fightDog = col.GetComponentInParent<DogController>();
            // A dead dog is still stored in fightDog but does not stop the walk.
            if (!fightDog.dead && fightDog.health > 0f)
            {
                FlipControl(fightDog.transform.position.x);
                speed = 0f;
                anim.SetBool("moving", false);
                Invoke("HideDust", 0.2f);
                anim.SetBool("hit", true);
                hit = 4;
            }
        }
        if (col.CompareTag("BuildingFrontBox"))
        {
            objHealth = col.GetComponentInChildren<ObjectHealth>();
            if (objHealth.health > 0f)
            {
                speed = 0f;
                anim.SetBool("moving", false);
                Invoke("HideDust", 0.2f);
                anim.SetBool("hit", true);
                hit = 1;
            }
        }
        // The emperor is engaged without zeroing speed; setting hit to 3 still stops the walk in
        // FixedUpdate.
        if (col.CompareTag("Emperor"))
        {
            emperor = col.GetComponent<EmperorController>();
            anim.SetBool("moving", false);
            Invoke("HideDust", 0.2f);
            anim.SetBool("hit", true);
            hit = 3;
        }
        if (col.CompareTag("FireFloor"))
        {
            ColorOrange();
        }
        if (col.CompareTag("IceFloor"))
        {
            ColorBlue();
        }
        if (col.CompareTag("PoisonFloor"))
        {
            ColorGreen();
        }
        if (col.CompareTag("Arrow"))
        {
            Arrow arrow = col.gameObject.GetComponent<Arrow>();
            // Arrows with pierceEnemies of 0 or less stick: they become kinematic children of the
            // enemy, are moved 0.25 along z, deal their damage and are left with zero damage, so a
            // second trigger does nothing. Arrows above 1000 pass through and lose one pierce per
            // enemy, and values from 1 to 1000 deal no damage here.
            if (arrow.pierceEnemies <= 0)
            {
                Hitted(arrow.damage);
                // Hitted does not change health, so this checks the enemy was alive before the
                // arrow; a dead enemy leaves the arrow flying.
                if (health > 0f)
                {
                    col.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                    if (arrow.hasHitAnimation)
                    {
                        arrow.PlayHitAnimation();
                    }
                    col.transform.Translate(0.25f * Vector3.forward);
                    col.transform.parent = transform;
                    col.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
                    if (arrow.isSpear)
                    {
                        TakeDamage(arrow.damage, true);
                    }
                    else
                    {
                        TakeDamage(arrow.damage);
                    }
                    arrow.damage = 0f;
                    arrow.DestroyWithDelay();
                }
            }
            else if (arrow.pierceEnemies > 1000)
            {
                Hitted(arrow.damage);
                if (arrow.hasHitAnimation)
                {
                    arrow.PlayHitAnimation();
                }
                arrow.pierceEnemies--;
                TakeDamage(arrow.damage);
            }
        }
        if (col.CompareTag("ArrowRainDamage") && health > 0f)
        {
            // The int Range excludes its upper bound, so damage runs from 7 + arrowRainUnlocked to
            // 11 + arrowRainUnlocked; with 2 unlocked it is 9 to 13.
            randomRainDamage = Random.Range(7 + gameController.arrowRainUnlocked, 12 + gameController.arrowRainUnlocked);
            TakeDamage(randomRainDamage);
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("shadow"))
        {
            onShadow = false;
            sp.material.color = Color.white;
        }
        if (col.CompareTag("BuildingFront"))
        {
            hit = 0;
        }
        // Leaving any floor clears all three effects at once, even while another floor still
        // overlaps.
        if (col.CompareTag("IceFloor") || col.CompareTag("PoisonFloor") || col.CompareTag("FireFloor"))
        {
            poisoned = false;
            onfire = false;
            freezed = false;
            ReturnColor();
        }
    }

    /// <summary>
    /// Restores full speed and the base tint, which is darker in shadow. Speed is set even during a
    /// fight, but walking still depends on hit being 0.
    /// </summary>
    private void ReturnColor()
    {
        speed = mspeed;
        if (onShadow)
        {
            sp.color = new Color(0.85f, 0.85f, 0.85f);
        }
        else
        {
            sp.color = Color.white;
        }
    }

    /// <summary>
    /// Runs 0.3 s after an arrow hit to undo Hitted's slow. A stopped enemy at speed 0 stays at 0;
    /// otherwise speed returns to mspeed, or 70% of it on ice. The tint is reset only when no floor
    /// effect is active, so fire and poison colours remain.
    /// </summary>
    private void ReturnColor2()
    {
        if (speed != 0f)
        {
            if (freezed)
            {
                speed = mspeed * 0.7f;
                sp.color = new Color(0.3289f, 0.7459f, 0.9056f);
            }
            else
            {
                speed = mspeed;
            }
        }
        if (!freezed && !poisoned && !onfire)
        {
            if (onShadow)
            {
                sp.color = new Color(0.85f, 0.85f, 0.85f);
            }
            else
            {
                sp.color = Color.white;
            }
        }
    }

    /// <summary>
    /// Resumes the march unless dead, by facing the emperor and restoring speed, walk animation and
    /// dust; hit itself is reset by the callers.
    /// </summary>
    private void StopHitting()
    {
        if (health > 0f)
        {
            FlipControl(emperorPos.x);
            speed = mspeed;
            anim.SetBool("moving", true);
            anim.SetBool("hit", false);
            walkDust.SetActive(true);
        }
    }

    private void DestroyGameObject()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Plays a death sound, starts the hurt animation, destroys the object after 1.3 s and reports
    /// the kill to the WaveController and the Steam stats. An exception in any step skips the steps
    /// after it.
    /// </summary>
    public virtual void KillEnemy()
    {
        try
        {
            health = 0f;
            aud.PlayOneShot(dieSounds[Random.Range(0, dieSounds.Length)]);
            anim.SetBool("hurt", true);
            Invoke("DestroyGameObject", 1.3f);
            waveC.DestroyEnemy();
            SteamStatsAndAchievements.instance.statKilledEnemies();
        }
        catch {}
    }

    /// <summary>
    /// Uses the opposite convention from the dog: flipLeft is true when the target is at or left of
    /// the enemy. The scale is mirrored only when the side changes.
    /// </summary>
    private void FlipControl(float x)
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

    public virtual void TakeDamage(float dmg)
    {
        try
        {
            // Health is only subtracted while it stays above 0. Example: health 5 and dmg 5 gives
            // 5 - 5, which is not above 0, so health, speed and damage become 0, the blood
            // particles play, the child arrows are hidden and KillEnemy runs. Later calls find
            // health 0 and do nothing, so the enemy dies once.
            if (health > 0f)
            {
                if (health - dmg > 0f)
                {
                    health -= dmg;
                }
                else
                {
                    health = 0f;
                    speed = 0f;
                    damage = 0f;
                    greenBlood.Play();
                    RemoveArrows();
                    KillEnemy();
                }
            }
        }
        catch { }
    }

    public virtual void TakeDamage(float dmg, bool isSpear)
    {
        try
        {
            if (health > 0f)
            {
                if (health - dmg > 0f)
                {
                    health -= dmg;
                }
                else
                {
                    health = 0f;
                    speed = 0f;
                    damage = 0f;
                    greenBlood.Play();
                    RemoveArrows();
                    KillEnemy();
                    // The only difference from the other overload is this spear-kill stat, which
                    // is recorded only on a killing blow.
                    SteamStatsAndAchievements.instance.statSpearKills();
                }
            }
        }
        catch {}
    }

    public void MakeDamage()
    {
        if (hit == 1)
        {
            // The round ends and the march resumes once ObjectHealth.SetHealth returns false.
            if (!objHealth.SetHealth(damage))
            {
                hit = 0;
                StopHitting();
            }
        }
        else if (hit == 2)
        {
            if (fightSoldier != null && fightSoldier.health > 0f)
            {
                // Soldier defense offsets the blow in this check. Health 10, damage 8 and defense
                // 3 give 10 - 8 + 3 = 5 > 0, so the hit lands after hitRate. A killing blow lands
                // at once; the soldier is then dropped, hit is cleared after 0.3 s, and after 2 s
                // RestoreRange reopens the range and resumes the march.
                if (fightSoldier.health - damage + fightSoldier.defense > 0f)
                {
                    Invoke("CheckAndAttack", hitRate);
                }
                else
                {
                    mCollider.radius = 0f;
                    if (fightSoldier.health > 0f)
                    {
                        Victory();
                    }
                    CheckAndAttack();
                    fightSoldier = null;
                    Invoke("StopHit", 0.3f);
                    Invoke("RestoreRange", 2f);
                }
            }
            else
            {
                // The soldier is gone or dead: the enemy stops at once and its range reopens after
                // 1 s.
                mCollider.radius = 0f;
                StopHit();
                Invoke("RestoreRange", 1f);
            }
        }
        else if (hit == 4)
        {
            if (fightDog != null && fightDog.health > 0f)
            {
                // Same flow as for soldiers, but dogs have no defense term.
                if (fightDog.health - damage > 0f)
                {
                    Invoke("CheckAndAttack2", hitRate);
                }
                else
                {
                    mCollider.radius = 0f;
                    if (fightDog.health > 0f)
                    {
                        Victory();
                    }
                    CheckAndAttack2();
                    fightDog = null;
                    Invoke("StopHit", 0.3f);
                    Invoke("RestoreRange", 2f);
                }
            }
            else
            {
                mCollider.radius = 0f;
                StopHit();
                Invoke("RestoreRange", 1f);
            }
        }
        else
        {
            // Any other hit value, meaning the emperor, is struck after hitRate.
            Invoke("MakeDamageEmperor", hitRate);
        }
    }

    public void RestoreRange()
    {
        StopHitting();
        mCollider.radius = range;
    }

    public void DropCoin()
    {
        // Spawns the coin prefab 0.22 above the enemy.
        Instantiate(coin, new Vector3(transform.position.x, transform.position.y + 0.22f, transform.position.z), transform.rotation);
    }

    private void ColorOrange()
    {
        sp.color = new Color(0.756f, 0.584f, 0.29f);
        onfire = true;
    }

    /// <summary>
    /// Cuts the current speed by 30%, so entering ice twice compounds (1, then 0.7, then 0.49)
    /// until ReturnColor restores mspeed.
    /// </summary>
    private void ColorBlue()
    {
        freezed = true;
        speed = speed * 0.7f;
        sp.color = new Color(0.3289f, 0.7459f, 0.9056f);
    }

    private void ColorGreen()
    {
        sp.color = new Color(0.4198f, 0.6037f, 0.2705f);
        poisoned = true;
    }

    private void Hitted(float admg)
    {
        if (admg > 0f)
        {
            if (!aud.isPlaying)
            {
                aud.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
            }
            // Each arrow hit slows the enemy to 40% of its current speed until ReturnColor2 runs
            // 0.3 s later; overlapping hits compound.
            speed = speed * 0.4f;
            sp.color = new Color(1f, 0.62f, 0.62f);
            Invoke("ReturnColor2", 0.3f);
        }
    }

    /// <summary>
    /// Hides every child object, which includes arrows parented by the arrow handling.
    /// </summary>
    private void RemoveArrows()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    private void CheckAndAttack()
    {
        aud.PlayOneShot(fightSounds[Random.Range(0, fightSounds.Length)]);
        fightSoldier.TakeDamage(damage);
    }

    private void CheckAndAttack2()
    {
        // fightSounds needs at least 13 clips; index 12 is always the one used against dogs.
        aud.PlayOneShot(fightSounds[12]);
        fightDog.TakeDamage(damage);
    }

    private void Victory()
    {
        aud.PlayOneShot(victorySounds[Random.Range(0, victorySounds.Length)]);
    }

    private void StopHit()
    {
        anim.SetBool("hit", false);
        hit = 0;
    }

    public void MakeDamageEmperor()
    {
        emperor.MakeEmperorDamage(damage);
    }

    public void HideDust()
    {
        walkDust.SetActive(false);
    }

    /// <summary>
    /// Heals only living enemies and caps at maxHealth, so 18 of 21.28 healed by 5 becomes 21.28.
    /// </summary>
    public void HealEnemy(float healHP)
    {
        if (health > 0f)
        {
            if (health + healHP <= maxHealth)
            {
                health += healHP;
            }
            else
            {
                health = maxHealth;
            }
        }
    }
}
