/*
 * Drives a boss enemy that walks toward emperorPos and stops to fight whatever its trigger meets:
 * a building, a soldier, a dog or the emperor. The integer hit holds the current target kind (0
 * none, 1 building, 2 soldier, 3 emperor, 4 dog). OnTriggerEnter2D sets hit, PerformAttack picks
 * the blow and its damage, and MakeDamage reads hit and schedules the strike through Invoke.
 * StopHit, StopHitting and RestoreRange put the boss back to walking. Floor tags set fire, poison
 * or a slowdown, which FixedUpdate and OnTriggerExit2D apply and clear, and rain runs from Awake
 * until KillEnemy.
 */
using UnityEngine;

public class BossBanditController : EnemyController
{
    private int randomAttack;
    /// <summary>
    /// Time.time of the last fire or poison tick.
    /// </summary>
    private float lastFloorTick = 0.0f;
    /// <summary>
    /// Shown while walking; HideWalkDust hides it and StopHitting shows it again.
    /// </summary>
    public GameObject walkingDust;
    /// <summary>
    /// Taken from this object and played once, when health reaches zero.
    /// </summary>
    private ParticleSystem green_blood;
    public override void Awake()
    {
        // gameController is used on the next line but not assigned here, so it must already be set
        // once base.Awake returns.
        base.Awake();
        aud = GetComponent<AudioSource>();
        gameController.StartRain();
        mCollider = GetComponent<CircleCollider2D>();
        // The trigger radius equals range, so targets are met at attack range; MakeDamage sets it
        // to 0 and RestoreRange puts it back.
        mCollider.radius = range;
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
        green_blood = GetComponent<ParticleSystem>();
    }
    // Start is called before the first frame
    // update
    public void Start()
    {
        anim.SetBool("moving", true);
        walkingDust.SetActive(true);
        // Delay in seconds between MakeDamage and the strike it schedules through Invoke.
        this.hitRate = 0.35f;
    }
    void FixedUpdate()
    {
        // Only a boss with no target moves. MoveTowards never overshoots emperorPos, and a speed
        // of 0 leaves the boss in place.
        if (hit == 0)
        {
            rb.MovePosition(Vector3.MoveTowards(transform.position, emperorPos, speed* Time.deltaTime));
        }
        if (poisoned == true)
        {
            // Poison and fire share lastFloorTick, so at most one tick lands every 1.1 s. With both flags
            // set, the poison tick resets the timer and fire never ticks.
            if (Time.time > 1.1f + lastFloorTick)
            {
                TakeDamage(1);
                lastFloorTick = Time.time;
            }
        }
        if (onfire == true)
        {
            if (Time.time > 1.1f + lastFloorTick)
            {
                TakeDamage(1.5f);
                lastFloorTick = Time.time;
            }
        }
    }
    /// <summary>
    /// The tag checks are independent, so a later contact such as the emperor or a building can
    /// replace a target that was set earlier.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("BuildingFrontBox"))
        {            
            objHealth = col.GetComponentInChildren<ObjectHealth>();
            if (objHealth.health > 0)
            {
                speed = 0.0f;
                FlipControl(objHealth.transform.position.x);
                anim.SetBool("moving", false);
                Invoke("HideWalkDust", 0.2f);
                anim.SetBool("hit", true);
                hit = 1;
            }            
        }
        if (col.CompareTag("BoxSoldier"))
        {
            // A new soldier is taken only when none is held or the held one has no health left, so
            // another soldier cannot interrupt a live fight.
            if (fightSoldier == null || fightSoldier.health <= 0)
            {
                fightSoldier = col.GetComponentInParent<Soldier>();
                if (fightSoldier.health > 0)
                {
                    FlipControl(fightSoldier.transform.position.x);
                    speed = 0.0f;
                    anim.SetBool("moving", false);
                    Invoke("HideWalkDust", 0.2f);
                    anim.SetBool("hit", true);
                    hit = 2;
                }
            }
        }
        if (col.CompareTag("BoxDog"))
        {
            // A dog is engaged only while no living soldier is held.
            if (fightSoldier == null || fightSoldier.health <= 0)
            {
                fightDog = col.GetComponentInParent<DogController>();
                if (!fightDog.dead)
                {
                    if (fightDog.health > 0)
                    {

                        FlipControl(fightDog.transform.position.x);
                        speed = 0.0f;
                        anim.SetBool("moving", false);
                        Invoke("HideWalkDust", 0.2f);
                        anim.SetBool("hit", true);
                        hit = 4;
                    }
                }
            }
        }
        if (col.CompareTag("Emperor"))
        {            
            // Speed is not zeroed here; the boss still halts because FixedUpdate moves it only
            // while hit is 0.
            emperor = col.GetComponent<EmperorController>();
            anim.SetBool("moving", false);
            Invoke("HideWalkDust", 0.2f);
            anim.SetBool("hit", true);
            hit = 3;
        }
        if (col.CompareTag("FireFloor"))
        {
            // Fire and poison only set flags, and FixedUpdate deals their damage. Ice cuts speed
            // at once.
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
            if (!aud.isPlaying)
                aud.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
            // Every arrow with positive damage slows the boss here, before the pierce branch. The
            // hurt sound started above is still playing, so Hitted does not play a second one.
            Hitted(arrow.damage);
            // An arrow with no pierce left sticks: it turns kinematic, moves 0.2 along z, becomes
            // a child of the boss, stops, deals its damage and is destroyed after 0.5 s. An arrow
            // with pierceEnemies above 1000 loses one pierce and deals its damage instead.
            if(arrow.pierceEnemies <= 0)
            {
            if (health > 0)
            {                
                col.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;                
                {                    
                    if(arrow.hasHitAnimation)
                        arrow.PlayHitAnimation();
                    col.transform.Translate(0.2f * Vector3.forward);
                    col.transform.parent = transform;    
                }                    
                col.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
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
        if (col.CompareTag("ArrowRainDamage"))
        {
            if (health > 0)
            {
               // Rain damage grows with arrowRainUnlocked; with a value of 2 the roll lies between
               // 5 and 9.
               randomRainDamage = Random.Range(3 + gameController.arrowRainUnlocked, 7 + gameController.arrowRainUnlocked);
               TakeDamage(randomRainDamage);
            }
        }
    }
    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("BuildingFront"))
        {
            hit = 0;
        }
        // Leaving any floor clears both fire and poison and restores speed, whichever floor was
        // left.
        if (col.CompareTag("IceFloor") || col.CompareTag("PoisonFloor") || col.CompareTag("FireFloor"))
        {
            poisoned = false;
            onfire = false;
            ReturnColor();
        }
    }
    private void ReturnColor()
    {
        // A freezed boss returns to 70 percent of mspeed, so mspeed 2 gives 1.4.
        if (freezed)
        {
            speed = (mspeed * 0.7f);
        }
        else
        {
            speed = mspeed;
        }
    }
    /// <summary>
    /// flipLeft records the facing, and the x scale is negated only when the target lies on the
    /// other side. Example: a boss at x 2 facing left with a target at x 5 flips, and flipLeft
    /// becomes false. A target at the same x counts as left.
    /// </summary>
    private void FlipControl(float x)
    {         
        if (transform.position.x < x)
        {            
            if (flipLeft)            
                transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);                            
            flipLeft = false;
        }
        else
        {            
            if (!flipLeft)            
                transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);            
            flipLeft = true;
        }
    }
    private void StopHitting()
    {
        // Faces the emperor and resumes walking at mspeed. hit is left unchanged here.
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
    /// <summary>
    /// Acts on hit. A building takes the blow at once, and the other targets are struck hitRate
    /// seconds later through Invoke. Any value other than 1, 2 or 4, including 0, falls to the
    /// emperor branch.
    /// </summary>
    public void MakeDamage()
    {
        if (hit == 1)
        {
            // When SetHealth returns false, the boss drops the building and walks on.
            if (!objHealth.SetHealth(damage))
            {
                hit = 0;
                StopHitting();
            }
        }        
        else if (hit == 2)
        {
            if (fightSoldier != null)
            {
                if (fightSoldier.health > 0)
                {
                    // Tests whether the blow leaves the soldier alive after defense. Health 50,
                    // defense 5 and damage 30 give 25, so CheckAndAttack strikes after 0.35 s.
                    // Health 20 gives -5: the radius drops to 0, the victory sound plays,
                    // CheckAndAttack2 deals the last blow, StopHit runs at 0.3 s and RestoreRange
                    // at 2 s.
                    if (fightSoldier.health - damage + fightSoldier.defense > 0)
                    {
                        Invoke("CheckAndAttack", hitRate);
                    }
                    else
                    {
                        mCollider.radius = 0;
                        if (fightSoldier.health > 0)
                        {
                            Victory();
                        }
                        Invoke("CheckAndAttack2", hitRate);
                        Invoke("StopHit", 0.3f);
                        Invoke("RestoreRange", 2f);
                    }
                }
                else
                {
                    // With no live soldier, the fight ends at once and walking resumes after 1 s.
                    mCollider.radius = 0;
                    StopHit();
                    Invoke("RestoreRange", 1f);
                }
            }
            else
            {
                mCollider.radius = 0;
                StopHit();
                Invoke("RestoreRange", 1f);
            }
        }

        else if (hit == 4)
        {
            if (fightDog != null)
            {
                // A live dog is struck after hitRate. A dead one ends the fight on the same
                // timings as a beaten soldier.
                if (fightDog != null && !fightDog.dead)
                {
                    {
                        Invoke("CheckAndAttackDog", hitRate);
                    }
                }
                else
                {
                    mCollider.radius = 0;
                    if (fightDog.health > 0)
                    {
                        Victory();
                    }
                    Invoke("CheckAndAttackDog", hitRate);
                    Invoke("StopHit", 0.3f);
                    Invoke("RestoreRange", 2f);
                }
            }
            else
            {
                mCollider.radius = 0;
                StopHit();
                Invoke("RestoreRange", 1f);
            }
        }
        else
        {
            Invoke("CheckAndAttackEmperor", hitRate);
        }
    }
    public void PerformAttack()
    {
        // Runs only while the hit animator flag is set. Integer Random.Range excludes its top
        // value, so the roll is 1 to 10: 4 to 10 (70 percent) gives attack1 at 30 damage, and 1 to
        // 3 gives attack2 at 45.
        if (anim.GetBool("hit"))
        {
            anim.SetBool("moving", false);
            Invoke("HideWalkDust", 0.2f);
            randomAttack = Random.Range(1, 11);
            speed = 0.0f;
            if (randomAttack > 3)
            {
                damage = 30.0f;
                anim.SetBool("attack2", false);
                anim.SetBool("attack1", true);
            }
            else
            {
                damage = 45.0f;
                anim.SetBool("attack1", false);
                anim.SetBool("attack2", true);
            }
        }
    }
    public override void TakeDamage(float dmg)
    {
        try
        {
            // A boss already at zero health ignores further damage, so this path reaches KillEnemy
            // only once.
            if (health > 0)
            {
                // A blow that would take health to zero or below sets it to 0. For example, health
                // 10 and dmg 12 gives 0.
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
        catch { }
    }
    public override void KillEnemy()
    {
        try
        {
            // Pairs with StartRain in Awake. The catch swallows any exception, so a throwing step
            // skips the rest, including waveC.DestroyEnemy.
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
        catch { }
    }
    public void RestoreRange()
    {        
        // StopHitting runs before the radius comes back, so the boss is walking again when it next
        // detects a target.
        StopHitting();        
        mCollider.radius = range;
    }
    void RemoveArrows()
    {
        // Hides every child, including arrows that were parented to the boss when they struck.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Uses the damage set by the latest PerformAttack, read when the Invoke fires.
    /// </summary>
    private void CheckAndAttack()
    {
        aud.PlayOneShot(fightSounds[Random.Range(0, fightSounds.Length)]);
        fightSoldier.TakeDamage(damage);
    }
    /// <summary>
    /// The finishing blow. It clears fightSoldier so the next BoxSoldier contact can take a new
    /// soldier.
    /// </summary>
    private void CheckAndAttack2()
    {
        try
        {
            aud.PlayOneShot(fightSounds[Random.Range(0, fightSounds.Length)]);
            fightSoldier.TakeDamage(damage);
            fightSoldier = null;
        }
        catch { }
    }
    private void CheckAndAttackEmperor()
    {        
        emperor.MakeEmperorDamage(damage);
    }
    private void CheckAndAttackDog()
    {
        aud.PlayOneShot(fightSounds[Random.Range(0, fightSounds.Length)]);
        fightDog.TakeDamage(damage);

    }
    private void Victory()
    {
        aud.PlayOneShot(victorySounds[Random.Range(0, victorySounds.Length)]);
    }
    /// <summary>
    /// Clears hit but not speed, which stays 0 until RestoreRange, so the boss does not move yet.
    /// </summary>
    private void StopHit()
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
        // Each ice entry multiplies the current speed, so two entries leave 0.49 of it.
        speed = speed * 0.7f;
    }
    public void ColorGreen()
    {
        poisoned = true;
    }
    private void Hitted(float admg)
    {
        if (admg > 0)
        {
            if (!aud.isPlaying)
                aud.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
            // Cuts speed to 40 percent (2 becomes 0.8) for 0.3 s.
            speed = speed * 0.4f;
            Invoke("ReturnColor2", 0.3f);
        }
    }
    private void ReturnColor2()
    {        
        // A speed of 0 marks a fight or death, so it stays at 0. Otherwise full mspeed returns,
        // which also drops any ice or freeze slowdown.
        if (speed != 0)
        {
            speed = mspeed;
        }
    }
    public void HideWalkDust()
    {
        // Runs 0.2 s after the boss stops, so the dust lingers briefly.
        walkingDust.SetActive(false);
    }
}
