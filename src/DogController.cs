/*
 * A companion dog that wanders near the player, chases and fights enemies that enter its radar
 * trigger, and can be killed and revived. The action field holds its state: 0 is wandering, 1 is
 * running to a target, 2 is attacking and 10 is dead. FixedUpdate only moves the dog in states 0
 * and 1. An enemy entering the radar starts RunToEnemy, and reaching the fight offset calls
 * Attacking; MakeDamage is public and is not called within this class. Setting the radar radius to
 * zero and later calling RestoreRange makes enemies already inside enter the trigger again.
 */
using UnityEngine;

public class DogController : MonoBehaviour
{
    private Rigidbody2D rb;
    private Animator anim;
    private SpriteRenderer sp;
    private Vector3 destination;
    private Vector3 localScale;
    /// <summary>
    /// The radar trigger's radius equals range while the dog may pick targets, and is 0 while it
    /// must ignore them.
    /// </summary>
    [HideInInspector] public CircleCollider2D mCollider;
    /// <summary>
    /// True after FlipControl has mirrored the scale for a target to the dog's right.
    /// </summary>
    private bool flipLeft;

    /// <summary>
    /// Walking speed put back on every wander reset; speed itself is 0 while idle or attacking and
    /// 3.5 while running.
    /// </summary>
    public float speedS = 1.2f;
    public float speed = 1.2f;
    public float damage = 8f;
    public float health = 85f;
    /// <summary>
    /// Health that ReviveDog restores; SetBonuses keeps it equal to the scaled health.
    /// </summary>
    public float mHealth = 85f;

    /// <summary>
    /// Level-1 values that SetBonuses scales from, so calling it repeatedly does not compound.
    /// </summary>
    private float baseDamage = 8f;
    private float baseHealth = 85f;

    private bool moving = true;
    private float randomSec;
    public EnemyController fightEnemy;
    private PlayerControl player;
    public GameObject radar;

    public float range = 10f;
    public int action;
    public bool dead;
    private AudioSource aud;
    public AudioClip[] sounds;
    /// <summary>
    /// Horizontal gap kept from the target so the dog stops beside it: +0.75 if the dog started to
    /// the enemy's right, -0.75 if it started to the left.
    /// </summary>
    private float fightOffset;


    private void Awake()
    {
        anim = GetComponent<Animator>();
        anim.SetBool("walk", true);
        rb = GetComponent<Rigidbody2D>();
        aud = GetComponent<AudioSource>();
        localScale = transform.localScale;
        player = FindObjectOfType<PlayerControl>();
        mCollider = radar.GetComponent<CircleCollider2D>();
        mCollider.radius = range;
        sp = GetComponent<SpriteRenderer>();

        // Picks the first wander point at once; this needs the PlayerControl found above.
        ResetDestination();
    }

    private void FixedUpdate()
    {
        if (dead == false)
        {
            if (action == 0 && moving == true)
            {
                float step = speed * Time.deltaTime;
                transform.position = Vector3.MoveTowards(transform.position, destination, step);
                // Exact equality works because MoveTowards lands exactly on the target once the
                // remaining distance fits in one step.
                if (transform.position.x == destination.x)
                {
                    moving = false;
                    speed = 0f;
                    anim.SetBool("walk", false);
                    // Idle lasts 3 to 8 s, and more than 5 s picks idle2. For example, 6.2 s plays
                    // idle2 and then waits 6.2 s before wandering on.
                    randomSec = Random.Range(3f, 8f);
                    if (randomSec > 5f)
                    {
                        anim.SetBool("idle2", true);
                    }
                    else
                    {
                        anim.SetBool("idle1", true);
                    }
                    if (action != 1 && action != 2)
                    {
                        Invoke("ResetDestinationAfterIdle", randomSec);
                    }
                }
            }
            if (action == 1)
            {
                if (fightEnemy != null && fightEnemy.health > 0f)
                {
                    float step = speed * Time.deltaTime;
                    // Chases a point fightOffset beside the target's current x at ground height
                    // 0.765, the same y used for wander points.
                    transform.position = Vector3.MoveTowards(transform.position, new Vector3(fightEnemy.transform.position.x + fightOffset, 0.765f, 0f), step);
                    // Arriving sets action 2 in Attacking, so this block stops running on the next
                    // step.
                    if (transform.position.x == fightEnemy.transform.position.x + fightOffset)
                    {
                        Attacking();
                    }
                }
                else
                {
                    // The target died on the way: drop it, wander again, and let enemies already
                    // inside the radar register anew once it is restored.
                    fightEnemy = null;
                    anim.SetBool("run", false);
                    mCollider.radius = 0f;
                    Invoke("RestoreRange", 1f);
                    ResetDestination();
                }
            }
        }
    }

    private void ResetDestination()
    {
        anim.SetBool("idle1", false);
        anim.SetBool("idle2", false);
        moving = true;
        // The new x is uniform within 7 units either side of the player's current x.
        destination = new Vector3(Random.Range(player.transform.position.x - 7f, player.transform.position.x + 7f), 0.765f, 0f);
        // While run is set a chase is in progress, so only the destination changes and action,
        // speed and facing are left alone.
        if (!anim.GetBool("run"))
        {
            action = 0;
            anim.SetBool("walk", true);
            speed = speedS;
            FlipControl(destination.x);
        }
    }

    /// <summary>
    /// Same as ResetDestination, but it does nothing while attacking, because the idle timer that
    /// invokes it can expire during a fight.
    /// </summary>
    private void ResetDestinationAfterIdle()
    {
        if (action != 2)
        {
            anim.SetBool("idle1", false);
            anim.SetBool("idle2", false);
            moving = true;
            destination = new Vector3(Random.Range(player.transform.position.x - 7f, player.transform.position.x + 7f), 0.765f, 0f);
            if (!anim.GetBool("run"))
            {
                action = 0;
                anim.SetBool("walk", true);
                speed = speedS;
                FlipControl(destination.x);
            }
        }
    }

    /// <summary>
    /// Mirrors the x scale only when the side changes. A target to the right flips the scale once
    /// and sets flipLeft; a target at or left of the dog flips it back. Two calls for the same side
    /// leave the scale alone.
    /// </summary>
    public void FlipControl(float x)
    {
        if (transform.position.x < x)
        {
            if (!flipLeft)
            {
                transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
            }
            flipLeft = true;
        }
        else
        {
            if (flipLeft)
            {
                transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
            }
            flipLeft = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy") || collision.CompareTag("ArcherEnemy"))
        {
            // Only one target is held at a time; other enemies entering the radar are ignored
            // until fightEnemy is cleared.
            if (fightEnemy == null)
            {
                fightEnemy = collision.GetComponent<EnemyController>();
                if (fightEnemy != null && fightEnemy.health > 0f)
                {
                    // Example: a dog at x 10 and an enemy at x 8 gives offset +0.75, so the dog
                    // stops at 8.75, on its own side.
                    if (transform.position.x > fightEnemy.transform.position.x)
                    {
                        fightOffset = 0.75f;
                    }
                    else
                    {
                        fightOffset = -0.75f;
                    }
                    FlipControl(fightEnemy.transform.position.x);
                    RunToEnemy(fightEnemy.transform.position.x);
                }
                else
                {
                    // A dead enemy is not held, so the next one can be taken.
                    fightEnemy = null;
                }
            }
        }
    }

    private void Attacking()
    {
        // Action 2 stops FixedUpdate from moving the dog; from here on, damage is dealt only
        // through MakeDamage.
        action = 2;
        moving = false;
        speed = 0f;
        anim.SetBool("walk", false);
        anim.SetBool("run", false);
        anim.SetBool("attack", true);
    }

    private void RunToEnemy(float posX)
    {
        if (dead == false)
        {
            // Action 1 makes FixedUpdate chase the enemy at speed 3.5; moving is cleared so the
            // wander branch stays off.
            moving = false;
            action = 1;
            speed = 3.5f;
            anim.SetBool("idle1", false);
            anim.SetBool("idle2", false);
            anim.SetBool("walk", false);
            anim.SetBool("run", true);
            aud.PlayOneShot(sounds[0]);
            // The chase in FixedUpdate follows fightEnemy's live position, not this destination.
            destination = new Vector3(posX, 0.765f, 0f);
        }
    }

    /// <summary>
    /// One attack round. If the blow leaves the enemy alive, it lands 0.2 s later through
    /// CheckAndAttack. If it would kill, the enemy's remaining health is dealt directly, so
    /// CheckAndAttack's following hit finds health 0 and changes nothing. The target is then
    /// dropped, the radar is closed for 1.5 s and wandering resumes after 2 s. With damage 8, an
    /// enemy at 20 health takes a delayed hit, while one at 6 takes TakeDamage(6) and dies.
    /// </summary>
    public void MakeDamage()
    {
        if (fightEnemy != null && fightEnemy.health > 0f)
        {
            speed = 0f;
            if (fightEnemy.health - damage > 0f)
            {
                Invoke("CheckAndAttack", 0.2f);
            }
            else
            {
                // A zero radius keeps new enemies from being taken during the cooldown; enemies
                // still inside enter again once RestoreRange runs.
                mCollider.radius = 0f;
                if (fightEnemy.health > 0f)
                {
                    anim.SetBool("attack", false);
                    fightEnemy.TakeDamage(fightEnemy.health);
                }
                CheckAndAttack();
                fightEnemy = null;
                Invoke("RestoreRange", 1.5f);
                Invoke("ResetDestination", 2f);
            }
        }
        else
        {
            // The target is gone or already dead: the same cooldown applies, but shorter, with the
            // radar back after 1 s and wandering after 1.5 s.
            fightEnemy = null;
            anim.SetBool("attack", false);
            mCollider.radius = 0f;
            Invoke("RestoreRange", 1f);
            Invoke("ResetDestination", 1.5f);
        }
    }

    public void RestoreRange()
    {
        mCollider.radius = range;
    }

    public void KillDog()
    {
        try
        {
            dead = true;
            action = 10;
            // Pending wander resets would wake the dead dog; ReviveDog starts its own.
            CancelInvoke("ResetDestination");
            CancelInvoke("ResetDestinationAfterIdle");
            speed = 0f;
            anim.SetBool("walk", false);
            anim.SetBool("attack", false);
            anim.SetBool("run", false);
            // sounds needs at least four clips: index 0 on running and revive, 1 on each attack, 2
            // on death and 3 when hit.
            aud.PlayOneShot(sounds[2]);
            anim.SetBool("die", true);
        }
        catch {}
    }

    public void TakeDamage(float damage)
    {
        try
        {
            // Health is only subtracted while it stays above 0. A blow that reaches 0 sets health
            // to 0 and calls KillDog, and any later call fails this check, so the dog dies once.
            if (health > 0f)
            {
                if (health - damage > 0f)
                {
                    health -= damage;
                }
                else
                {
                    health = 0f;
                    speed = 0f;
                    damage = 0f;
                    KillDog();
                }
            }
        }
        catch {}
    }

    /// <summary>
    /// Restores full health from mHealth and clears die, then resumes wandering after 0.8 s. Speed
    /// stays 0 until ResetDestination sets speedS, and only if run is not set.
    /// </summary>
    public void ReviveDog()
    {
        anim.SetBool("die", false);
        moving = false;
        action = 0;
        speed = 0f;
        health = mHealth;
        aud.PlayOneShot(sounds[0]);
        dead = false;
        Invoke("ResetDestination", 0.8f);
    }

    /// <summary>
    /// Each level above 1 adds 15% to base damage and health. Level 3 gives 8 × 1.3 = 10.4 damage
    /// and 85 × 1.3 = 110.5 health. Health is refilled to the new maximum, and level 1 or lower
    /// leaves every value as it is.
    /// </summary>
    public void SetBonuses(int lvl)
    {
        if (lvl > 1)
        {
            damage = baseDamage * (1f + ((lvl - 1) * 0.15f));
            health = baseHealth * (1f + ((lvl - 1) * 0.15f));
            mHealth = health;
        }
    }

    private void CheckAndAttack()
    {
        aud.PlayOneShot(sounds[1]);
        // fightEnemy must still be set here; MakeDamage clears it only after this call.
        fightEnemy.TakeDamage(damage);
    }

    /// <summary>
    /// Only a sound and a red tint lasting 0.13 s; health changes come through TakeDamage. The hurt
    /// sound is skipped while another clip is playing.
    /// </summary>
    public void Hitted(float admg)
    {
        if (admg > 0f)
        {
            if (!aud.isPlaying)
            {
                aud.PlayOneShot(sounds[3]);
            }
            sp.material.color = new Color(1f, 0.62f, 0.62f);
            Invoke("ReturnColor", 0.13f);
        }
    }

    public void ReturnColor()
    {
        sp.material.color = Color.white;
    }
}
