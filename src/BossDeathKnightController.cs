/*
 * Runs a heavier boss that keeps to the height 1.845 while it walks toward emperorPos and fights
 * whatever its trigger meets. The integer hit records the target kind: OnTriggerEnter2D sets it,
 * PerformAttack picks a 40 or 60 damage blow, and MakeDamage schedules the strike through Invoke.
 * StopHit, StopHitting and RestoreRange end a fight and resume the walk. Fire, poison and ice
 * floors are applied in FixedUpdate and cleared in OnTriggerExit2D. Arrows deal damage without
 * slowing this boss, and the rain started in Awake stops in KillEnemy.
 */
using UnityEngine;

public class BossDeathKnightController : EnemyController
{
    private int randomAttack;
    /// <summary>
    /// Shared by the poison and fire ticks.
    /// </summary>
    private float lastFloorTick = 0.0f;
    public GameObject walkingDust;
    /// <summary>
    /// Played when a blow brings health to zero.
    /// </summary>
    private ParticleSystem green_blood;
    public override void Awake()
    {
        // gameController is not assigned here, so it must be set once base.Awake returns.
        base.Awake();
        aud = GetComponent<AudioSource>();
        gameController.StartRain();
        mCollider = GetComponent<CircleCollider2D>();
        // Detection radius equals attack range until MakeDamage sets it to 0.
        mCollider.radius = range;
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
        green_blood = GetComponent<ParticleSystem>();
    }
    // Start is called before the first frame
    // update
    public void Start()
    {
        // Pins the height to 1.845; the movement target below uses the same y, so the boss walks
        // level.
        transform.position = new Vector3(transform.position.x, 1.845f, transform.position.z);
        anim.SetBool("moving", true);
        walkingDust.SetActive(true);
        // Delay between MakeDamage and the scheduled strike.
        this.hitRate = 0.35f;
    }
    void FixedUpdate()
    {
        // Moves only while no target is held; a speed of 0 keeps it still.
        if (hit == 0)
        {
            rb.MovePosition(Vector3.MoveTowards(transform.position, new Vector2(emperorPos.x, 1.845f), speed* Time.deltaTime));
        }
        if (poisoned == true)
        {
            // The poison and fire ticks share lastFloorTick, so there is one tick per 1.1 s at most. When
            // both apply, poison ticks and fire is skipped.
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
    /// Each tag check stands alone, so later contacts such as the emperor can replace the current
    /// target.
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
            // Another soldier is picked up only when none is held or the held one has no health.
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
            // A dog is taken on only while no living soldier is held.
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
            // The boss halts because hit is no longer 0, not because speed changes.
            emperor = col.GetComponent<EmperorController>();
            anim.SetBool("moving", false);
            Invoke("HideWalkDust", 0.2f);
            anim.SetBool("hit", true);
            hit = 3;
        }
        // Fire and poison set flags for FixedUpdate; ice slows at once.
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
            // Only the sound plays before the pierce branch; an arrow does not slow this boss.
            if (!aud.isPlaying)
                aud.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
            // A non-piercing arrow sticks to the boss as a kinematic child, stops, deals damage
            // and is destroyed after 0.5 s; above 1000 pierces it loses one and deals damage.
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
               // With arrowRainUnlocked 2, the roll lies between 5 and 9.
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
        // Leaving any of the three floors clears both damage flags.
        if (col.CompareTag("IceFloor") || col.CompareTag("PoisonFloor") || col.CompareTag("FireFloor"))
        {
            poisoned = false;
            onfire = false;
            ReturnColor();
        }
    }
    private void ReturnColor()
    {
        // Freezing caps the restored speed at 70 percent of mspeed.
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
    /// Negates the x scale only when the facing held in flipLeft must change; a target at equal x
    /// counts as left.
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
        // Resumes walking at mspeed toward the emperor; hit is not touched.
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
    /// Dispatches on hit: a building takes damage at once, and the other targets are struck after
    /// hitRate. Every other value falls to the emperor branch.
    /// </summary>
    public void MakeDamage()
    {
        if (hit == 1)
        {
            // A false result from SetHealth ends the building fight.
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
                    // With damage 40, health 50 and defense 5 give 15, so the fight continues.
                    // Health 30 gives -5, so the boss shrinks its trigger, plays victory, and
                    // delivers CheckAndAttack2, then StopHit at 0.3 s and RestoreRange at 2 s.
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
                    // No living soldier: the fight stops now and walking resumes after 1 s.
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
                // A dead dog triggers the same closing sequence as a beaten soldier.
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
        // Acts only while the hit flag is set. The roll is 1 to 10, so 70 percent of attacks are
        // attack1 for 40, and the rest are attack2 for 60.
        if (anim.GetBool("hit"))
        {
            anim.SetBool("moving", false);
            Invoke("HideWalkDust", 0.2f);
            randomAttack = Random.Range(1, 11);
            speed = 0.0f;
            if (randomAttack > 3)
            {
                damage = 40.0f;
                anim.SetBool("attack2", false);
                anim.SetBool("attack1", true);
            }
            else
            {
                damage = 60.0f;
                anim.SetBool("attack1", false);
                anim.SetBool("attack2", true);
            }
        }
    }
    public override void TakeDamage(float dmg)
    {
        // Any exception is swallowed. Reaching zero or below sets health to 0, zeroes speed and
        // damage, plays the particles and calls KillEnemy; e.g. health 25 and dmg 40 gives 0.
        try
        {
            // Damage at zero health is ignored, so death runs once through here.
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
        catch { }
    }
    public override void KillEnemy()
    {
        try
        {
            // Balances StartRain from Awake. A throw in any step skips the ones after it,
            // waveC.DestroyEnemy included.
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
        // Walking state is restored before detection reopens.
        StopHitting();        
        mCollider.radius = range;
    }
    void RemoveArrows()
    {
        // Hides all children, such as arrows attached on hit.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Strikes with the damage as it stands when the Invoke fires.
    /// </summary>
    private void CheckAndAttack()
    {
        aud.PlayOneShot(fightSounds[Random.Range(0, fightSounds.Length)]);
        fightSoldier.TakeDamage(damage);
    }
    /// <summary>
    /// The last blow clears fightSoldier so a new soldier can be engaged.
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
    /// Leaves speed at 0, so the boss stays put until RestoreRange.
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
        // Stacks with each ice entry: two give 0.49 of the speed.
        speed = speed * 0.7f;
    }
    public void ColorGreen()
    {
        poisoned = true;
    }
    public void HideWalkDust()
    {
        // Called 0.2 s after stopping, via Invoke.
        walkingDust.SetActive(false);
    }
}
