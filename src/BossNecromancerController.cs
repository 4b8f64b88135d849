using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boss that walks toward emperorPos, stops at the first building, soldier, dog or emperor it
/// touches, and summons extra enemies on a growing timer instead of attacking with its own spell.
/// </summary>
public class BossNecromancerController : EnemyController
{

    private int randomAttack;
    /// <summary>
    /// Shared by the poison and fire ticks. When both are active, the poison check resets it first,
    /// so only the 1-damage tick lands each 1.1 s.
    /// </summary>
    private float lastFloorTick;

    public GameObject summonMagic; //the Magic Object

    public EnemyController[] summonEnemies; //the enemies to summon

    public GameObject walkingDust; //the GameObject containing the walk dust of the ball mage
    private ParticleSystem green_blood;

    /// <summary>
    /// Blocking targets currently overlapped. CheckIfHasCollision lets the boss walk again only
    /// when this is empty, so every added entry needs a matching exit or cleanup.
    /// </summary>
    public List<Collider2D> colliders;

    //we increase this delay every time because it is possible to avoid the spawn enemy by killing the Mage
    //the more he summons, the harder will be to kill the skull mage
    private float magicDelay = 12f; //seconds

    public override void Awake()
    {
        base.Awake();
        aud = GetComponent<AudioSource>();

        // Rain starts when the boss spawns and stops in KillEnemy.
        gameController.StartRain(); //activate the rain
        mCollider = GetComponent<CircleCollider2D>();
        mCollider.radius = range;
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
        green_blood = GetComponent<ParticleSystem>();
    }


    // Start is called before the first frame update
    public virtual void Start()
    {
        // The first summon comes magicDelay (12) seconds after spawning, whether or not a target
        // is in reach. PerformAttack then schedules itself.
        Invoke("PerformAttack", magicDelay); //here this will differ from the normal enemy because it doesnt attack anyone
        anim.SetBool("moving", true);
        walkDust.SetActive(true);
    }

 
    void FixedUpdate()
    {
       
        // hit 0 means no target; any other value holds the boss in place. In FixedUpdate,
        // Time.deltaTime returns the fixed step.
        if (hit == 0)
        {
            rb.MovePosition(Vector3.MoveTowards(transform.position, emperorPos, speed * Time.deltaTime));
        }

        if (poisoned)
        {
            // One damage tick per 1.1 s, about 0.9 damage per second for poison.
            if (Time.time > 1.1f + lastFloorTick)
            {
                TakeDamage(1f);
                lastFloorTick = Time.time;
            }
        }

        if (onfire)
        {
            if (Time.time > 1.1f + lastFloorTick)
            {
                TakeDamage(1.5f);
                lastFloorTick = Time.time;
            }
        }


    }

    //-----------------------------------------------
    /* Detect :   1.) Soldier => Boss attack soldier   2.) Floors  => Boss walk on floors   3.)  Arrows */

    
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("BuildingFrontBox"))
        {
            objHealth = col.GetComponentInChildren<ObjectHealth>();

            // A destroyed building (health 0) does not stop the boss.
            if (objHealth.health > 0f)
            {
                speed = 0f;

                colliders.Add(col);

                FlipControl(objHealth.transform.position.x);
                anim.SetBool("moving", false);
                Invoke("HideWalkDust", 0.2f);
                hit = 1;
            }

        }


        if (col.CompareTag("BoxSoldier"))
        {
            // Added even when a soldier is already engaged, so the matching exit still finds it in
            // the list.
            colliders.Add(col);

            // Only the first living soldier becomes the target. Later soldiers just wait in colliders.
            if (fightSoldier == null || fightSoldier.health <= 0f)
            {
                fightSoldier = col.GetComponentInParent<Soldier>();
                if (fightSoldier.health > 0f)
                {
                    FlipControl(fightSoldier.transform.position.x);
                    speed = 0f;

                    anim.SetBool("moving", false);
                    Invoke("HideWalkDust", 0.2f);
                    hit = 2;
                }
            }
            
        }

        if (col.CompareTag("BoxDog"))
        {
            if (fightSoldier == null || fightSoldier.health <= 0f) //if the enemy is not attacking a soldier
            {
                colliders.Add(col);

                fightDog = col.GetComponentInParent<DogController>();
                if (!fightDog.dead)
                {
                    if (fightDog.health > 0f)
                    {
                        FlipControl(fightDog.transform.position.x);
                        speed = 0f;
                        anim.SetBool("moving", false);
                        Invoke("HideWalkDust", 0.2f);
                        hit = 4;
                    }
                }
            }
        }

        // The emperor always stops the boss, with no health check.
        if (col.CompareTag("Emperor"))
        {
            colliders.Add(col);

            emperor = col.GetComponent<EmperorController>();
            anim.SetBool("moving", false);
            Invoke("HideWalkDust", 0.2f);
            speed = 0f;
            hit = 3;
        }

        if (col.CompareTag("FireFloor")) // When enemy step in FireFloor
        {
            ColorOrange();
        }
        if (col.CompareTag("IceFloor")) // When enemy step in IceFloor
        {
            ColorBlue();
        }
        if (col.CompareTag("PoisonFloor")) // When enemy step in PoisonFloor
        {
            ColorGreen();
        }

        if (col.CompareTag("Arrow"))
        {
            Arrow arrow = col.gameObject.GetComponent<Arrow>();

            if (!aud.isPlaying)
            {
                // Random.Range with ints excludes the upper bound, so this picks among all clips.
                aud.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
            }

            // Normal arrows stick in the boss: frozen, parented so they move with it, and
            // destroyed after 0.5 s. RemoveArrows hides any still attached.
            if (arrow.pierceEnemies <= 0) //normal arrow hit
            {
                if (health > 0f)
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
            else if (arrow.pierceEnemies > 1000) //large power arrows that pierce through all the enemies (animationHit happen once)
            {
                arrow.pierceEnemies--;
                TakeDamage(arrow.damage);
            }
        }

        if (col.CompareTag("ArrowRainDamage"))
        {
            if (health > 0f)
            {
                //three to seven random damage
                randomRainDamage = Random.Range(3 + gameController.arrowRainUnlocked, 7 + gameController.arrowRainUnlocked);
                TakeDamage(randomRainDamage);
            }
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        // Only blocking tags are tracked, so only they are removed.
        if (col.CompareTag("BuildingFrontBox") || col.CompareTag("BoxSoldier") || col.CompareTag("BoxDog") || col.CompareTag("Emperor"))
        {
            colliders.Remove(col);
        }

        // Leaving any floor clears both poison and fire and resets speed, even if the boss still
        // stands on another floor.
        if (col.CompareTag("IceFloor") || col.CompareTag("PoisonFloor") || col.CompareTag("FireFloor")) // When enemy leave IceFloor
        {
            poisoned = false;
            onfire = false;
            ReturnColor();
        }
    }

    /// <summary>
    /// Restores walking speed, kept at 70% while freezed.
    /// </summary>
    void ReturnColor()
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


   

    //-----------------------------------------------
    void FlipControl(float x)
    {
        if (transform.position.x < x)
        {

            if (flipLeft == true)
            {
                transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
            }
            flipLeft = false;
        }
        else
        {
            if (flipLeft == false)
            {
                transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
            }
            flipLeft = true;
        }
    }




    void DestroyGameObject()
    {
        Destroy(gameObject); //destroy the game object that contains this script
    }



    public void PerformAttack() //summons an Enemy
    {
        // Each cast pushes the next one further out: 12, 12.83, 13.66 s and so on, which makes
        // long fights spawn less often.
        magicDelay += 0.83f;

        anim.SetBool("moving", false);
        Invoke("HideWalkDust", 0.2f);
        // Values 1 to 10. Values 4 to 10 (70%) summon ghouls, values 1 to 3 (30%) summon maggots.
        randomAttack = Random.Range(1, 11);

        // The boss stands still while casting. The summon calls CheckIfHasCollision, which
        // restarts walking if nothing blocks.
        speed = 0f;

        if (randomAttack > 3)
        {
            anim.SetBool("cast2", false);
            anim.SetBool("cast1", true); // summon ghoul
            Invoke("SummonEnemy1", 1.4f);
        }
        else
        {
            anim.SetBool("cast1", false);
            anim.SetBool("cast2", true); // summon maggot
            Invoke("SummonEnemy2", 2.4f);
        }


        // Reschedules itself every time, so summoning continues for as long as the object exists.
        Invoke("PerformAttack", magicDelay);
        
    }

    public override void TakeDamage(float dmg) //last effect
    {
        Debug.Log(dmg);

        try
        {
            // Damage only applies while alive, so KillEnemy runs once. With health 10 and dmg 10
            // the boss dies, because 10 - 10 > 0 is false.
            if (health > 0f)
            {
                if (health - dmg > 0)
                {
                    health -= dmg;
                }
                else
                {
                    health = 0f;
                    speed = 0f;
                    damage = 0f;
                    green_blood.Play();
                    KillEnemy();
                }
            }
        }

        catch
        {
        }
    }


    public override void KillEnemy()
    {
        try
        {
            //stop the rain
            gameController.StopRain();

            speed = 0f;
            damage = 0f;
            health = 0f;

            aud.PlayOneShot(dieSounds[Random.Range(0, dieSounds.Length)]);
            anim.SetBool("moving", false);
            Invoke("HideWalkDust", 0.2f);
            anim.SetBool("hurt", true);


            // The wave is told once here. The object itself is not destroyed in this method.
            waveC.DestroyEnemy();
        }
        catch
        {

        }
    }


    public void SummonEnemy1() //to use with animationEvents for summoning more enemies on mage attack
    {
        aud.PlayOneShot(victorySounds[0]);

        summonMagic.SetActive(true);

        // Spawns 1.2 units on the side the boss faces, at a fixed y of 0.67.
        if (flipLeft)
        {
            Invoke("HideMagic", 1f);
            Instantiate(summonEnemies[0], new Vector3(transform.position.x - 1.2f, 0.67f, transform.position.z), transform.rotation);
            //need to increse enemies in wave, or it will throw a warning error! =----------
            waveC.enemyCnt++;
        }
        else
        {
            Invoke("HideMagic", 1f);
            Instantiate(summonEnemies[0], new Vector3(transform.position.x + 1.2f, 0.67f, transform.position.z), transform.rotation);
            //need to increse enemies in wave, or it will throw a warning error! =----------
            waveC.enemyCnt++;
        }
        anim.SetBool("cast1", false);

        CheckIfHasCollision(); //on every new object created need to check if it already has any collision
    }

    public void SummonEnemy2()
    {
        aud.PlayOneShot(victorySounds[0]);

        summonMagic.SetActive(true);

        if (flipLeft)
        {
            Invoke("HideMagic", 1f);
            Instantiate(summonEnemies[1], new Vector3(transform.position.x - 1.2f, 0.67f, transform.position.z), transform.rotation);
            //need to increse enemies in wave, or it will throw a warning error! =----------
            waveC.enemyCnt++;
        }
        else
        {
            Invoke("HideMagic", 1f);
            Instantiate(summonEnemies[1], new Vector3(transform.position.x + 1.2f, 0.67f, transform.position.z), transform.rotation);
            //need to increse enemies in wave, or it will throw a warning error! =----------
            waveC.enemyCnt++;
        }
        anim.SetBool("cast2", false);

        CheckIfHasCollision(); //on every new object created need to check if it already has any collision
    }

    public void HideMagic()
    {
         summonMagic.SetActive(false);
    }


    #region Animation_Events
    void RemoveArrows() //the child's gameObject are arrows
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    void CheckAndAttack()
    {
        aud.PlayOneShot(fightSounds[Random.Range(0, fightSounds.Length)]);
        fightSoldier.TakeDamage(damage);
    }

    void CheckAndAttack2()
    {
        try
        {
            aud.PlayOneShot(fightSounds[Random.Range(0, fightSounds.Length)]);
            fightSoldier.TakeDamage(damage);
            fightSoldier = null;
        }
        catch
        {
            //do nothing
        }
    }

    void Victory()
    {
        aud.PlayOneShot(victorySounds[Random.Range(0, victorySounds.Length)]);
    }
    #endregion


    //---------------------------------------
    //Enemy status Affect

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

    //-----------------------------------------------
    /* Bug: When Skeleton is hitted by a soldier, and emperor dies, goes without hit to the emperor, making the animation success
          Solution: when a unit die, deactivate the box collision and activate again, forcing the skeleton to receive the trigger on enter collision if it is on box */
    public void CheckIfHasCollision() //check if the skeleton has a soldier in front of the collider, or a dog, buidlings, etc
    {
        // Drops destroyed entries (Unity reports them as null) and any dog entry, so only
        // soldiers, buildings and the emperor keep the boss stopped.
        for (int i = colliders.Count - 1; i >= 0; i--)
        {
            if(colliders[i] == null)
            {
                colliders.Remove(colliders[i]);
            }
            else if(colliders[i].GetComponentInParent<DogController>() != null) //dog can attack any unit
            {
                colliders.Remove(colliders[i]);
            }
        }

        // Nothing left in reach, so the boss resumes walking at full mspeed and both cast flags
        // are cleared.
        if(colliders.Count == 0)
        {
            hit = 0;

            anim.SetBool("cast1", false);
            anim.SetBool("cast2", false);

            anim.SetBool("moving", true);
            walkingDust.SetActive(true);
            speed = mspeed;
        }

    }



    public void HideWalkDust()
    {
        walkingDust.SetActive(false);
    }
}
