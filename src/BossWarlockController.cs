using UnityEngine;

/// <summary>
/// Boss that stops at targets and casts spells from range. On the first death it waits to be
/// revived through GainLife. The second death is final.
/// </summary>
public class BossWarlockController : EnemyController
{

    private int randomAttack; //type of attack to be made
    private float lastFloorTick;

    public WarlockMagics[] magics;

    /// <summary>
    /// Holds only the most recent normal arrow. ArrowCollide reads it 0.06 s later, so a second
    /// arrow inside that window replaces the first.
    /// </summary>
    private Collider2D colArrow; //the colliders of the arows and the constraint of them 

    /// <summary>
    /// False until GainLife. KillEnemy checks it to choose between waiting for a revive and final
    /// removal.
    /// </summary>
    private bool revived;

    public BossDamageObject2 bossMagicDamage;

    public GameObject box; //the dead box containing warlock
    public GameObject walkingDust; //the GameObject containing the walk dust of the ball mage

    private ParticleSystem green_blood;

    /// <summary>
    /// Trigger radius. It is set to 0 and restored later so targets still inside raise
    /// OnTriggerEnter2D again.
    /// </summary>
    public float range1;

    public override void Awake()
    {
        base.Awake();
        aud = GetComponent<AudioSource>();

        gameController.StartRain(); //activate the rain
        mCollider = GetComponent<CircleCollider2D>();
        mCollider.radius = range1;
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
        green_blood = GetComponent<ParticleSystem>();
    }

    // Start is called before the first frame update
    public void Start()
    {
        anim.SetBool("moving", true); // Walk animation
        walkingDust.SetActive(true);

        hitRate = 0.35f;

    }


    // Update is called once per frame
    void FixedUpdate()
    {
        if (hit == 0)
        {
            rb.MovePosition(Vector3.MoveTowards(transform.position, emperorPos, speed * Time.deltaTime)); // Deslocamento de posição
        }

        if (poisoned)
        {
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
        // Blocking tags form an else-if chain, so one contact sets at most one target. Floors,
        // arrows and arrow rain are checked separately.
        if (col.CompareTag("BuildingFrontBox"))
        {
            objHealth = col.GetComponentInChildren<ObjectHealth>();

            if (objHealth.health > 0f) //checking the front blockbar
            {
                speed = 0f;

                FlipControl(objHealth.transform.position.x);
                anim.SetBool("moving", false);
                Invoke("HideWalkDust", 0.2f);
                // The "hit" flag gates PerformAttack. Without it, attack animations do nothing.
                anim.SetBool("hit", true);
                hit = 1;
            }

        }
        else if (col.CompareTag("BoxSoldier"))
        {

            if (fightSoldier == null || fightSoldier.health <= 0f)
            {
                fightSoldier = col.GetComponentInParent<Soldier>();
                if (fightSoldier.health > 0f)
                {
                    FlipControl(fightSoldier.transform.position.x);
                    speed = 0f;

                    anim.SetBool("moving", false);
                    Invoke("HideWalkDust", 0.2f);
                    anim.SetBool("hit", true);
                    hit = 2;

                }
            }
        }

        else if (col.CompareTag("BoxDog"))
        {
            if (fightSoldier == null || fightSoldier.health <= 0f) //if the enemy is not attacking a soldier
            {
                fightDog = col.GetComponentInParent<DogController>();
                if (!fightDog.dead)
                {
                    if (fightDog.health > 0f)
                    {
                        FlipControl(fightDog.transform.position.x);
                        speed = 0f;

                        anim.SetBool("moving", false);
                        Invoke("HideWalkDust", 0.2f);
                        anim.SetBool("hit", true);
                        hit = 4;
                    }
                }
            }
        }

        else if (col.CompareTag("Emperor"))
        {
            emperor = col.GetComponent<EmperorController>();
            anim.SetBool("moving", false);
            Invoke("HideWalkDust", 0.2f);
            anim.SetBool("hit", true);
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
                aud.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
            }

            if (arrow.pierceEnemies <= 0) //normal arrow hit
            {
                if (health > 0f)
                {
                    col.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;

                    if (arrow.hasHitAnimation)
                    {
                        arrow.PlayHitAnimation();
                    }

                    // Sticking is delayed 0.06 s.
                    Invoke("ArrowCollide", 0.06f);
                    colArrow = col;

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
        // Uses "BuildingFront", a different tag from the "BuildingFrontBox" handled on enter. hit
        // 0 lets FixedUpdate move the boss again at its current speed.
        if (col.CompareTag("BuildingFront")) //when boss is attacking and doesnt counts the OnTriggerExit and goes back moving
        {
            anim.SetBool("hit", false);
            hit = 0;
        }

        if (col.CompareTag("IceFloor") || col.CompareTag("PoisonFloor") || col.CompareTag("FireFloor")) // When enemy leave some Floor
        {
            poisoned = false;
            onfire = false;
            ReturnColor();
        }

        if (col.CompareTag("BoxSoldier"))
        {
            // Frees the target so the next soldier or dog can be engaged.
            fightSoldier = null;
        }
    }

    //-----------------------------------------------





    //Get called by the animation event depends on the is the attack 1 or 2
    public void PerformAttack() //The attack animation deal damage into a soldier on range, if the soldier die the mage continues until deals the target amount of attacks
    {
        // Only acts while a target is engaged. Both attack kinds use 45 damage.
        if (anim.GetBool("hit"))
        {
            anim.SetBool("moving", false);
            Invoke("HideWalkDust", 0.2f);
            randomAttack = Random.Range(1, 11);
            speed = 0f;

            
            // Values 4 to 10 (70%) choose attack1, values 1 to 3 (30%) choose attack2.
            if (randomAttack > 3) 
            {
                damage = 45f;
                anim.SetBool("attack2", false);
                anim.SetBool("attack1", true);
            }
            else
            {
                damage = 45f;
                anim.SetBool("attack1", false);
                anim.SetBool("attack2", true);
            }
        }
    }

    //using the animation events
    public void CastSpell(int attackType)
    {
        if (hit == 1) //attack the fron box
        {
            if (objHealth.health > 0f)
            {
                if (attackType == 1)
                {
                    Invoke("CastMagicAtTarget", 0.4f);
                }
                else
                {
                    Invoke("CastLaneMagic", 2.4f);
                }
            }
            else
            {
                // Target gone: the collider shrinks to 0 and RestoreRange brings it back after 1
                // s, so nearby targets trigger again.
                mCollider.radius = 0f;
                anim.SetBool("attack1", false);
                anim.SetBool("attack2", false);
                anim.SetBool("hit", false);
                hit = 0;
                Invoke("RestoreRange", 1f);
            }
            

        }
        else if (hit == 2) //attack the soldier
        {


            if (fightSoldier != null)
            {
                if(fightSoldier.health > 0f)
                {
                    if (attackType == 1)
                    {
                        Invoke("CastMagicAtTarget", 0.4f);
                    }
                    else
                    {
                        Invoke("CastLaneMagic", 2.4f);
                    }
                }
                else
                {
                    mCollider.radius = 0f;
                    anim.SetBool("attack1", false);
                    anim.SetBool("attack2", false);
                    fightSoldier = null;
                    anim.SetBool("hit", false);
                    hit = 0;
                    // Waits 2 s after a soldier or dog dies, 1 s in the other cases.
                    Invoke("RestoreRange", 2f);
                }
            }
            else
            {
                mCollider.radius = 0f;
                anim.SetBool("attack1", false);
                anim.SetBool("attack2", false);
                anim.SetBool("hit", false);
                hit = 0;
                Invoke("RestoreRange", 1f);
            }

        }
        else if (hit == 3) //attack the emperor
        {
            // No else branch: while the emperor lives, attacks continue and the boss never walks
            // on.
            if (gameController.health > 0f)
            {
                if (attackType == 1)
                {
                    Invoke("CastMagicAtTarget", 0.4f);
                }
                else
                {
                    Invoke("CastLaneMagic", 2.4f);
                }
            }


        }
        else if (hit == 4) //attack dog
        {
            if (fightDog != null)
            {
                if (fightDog.health > 0f)
                {
                    if (attackType == 1)
                    {
                        Invoke("CastMagicAtTarget", 0.4f);
                    }
                    else
                    {
                        Invoke("CastLaneMagic", 2.4f);
                    }
                }
                else
                {
                    mCollider.radius = 0f;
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
                mCollider.radius = 0f;
                anim.SetBool("attack1", false);
                anim.SetBool("attack2", false);
                anim.SetBool("hit", false);
                hit = 0;
                Invoke("RestoreRange", 1f);
            }

        }

    }


    /// <summary>
    /// The target is chosen again at fire time, in this order: soldier, dog, building, emperor. It
    /// can differ from the one checked in CastSpell.
    /// </summary>
    void CastMagicAtTarget() //set magic position and shoot the magic
    {
        aud.PlayOneShot(fightSounds[Random.Range(0, fightSounds.Length)]);

        if (fightSoldier != null && fightSoldier.health > 0f)
        {
            //set magic position
            magics[0].CastMagic(1, fightSoldier.transform.position.x);
            fightSoldier.HittedWithDamage(damage);
        }
        else if (fightDog != null && fightDog.health > 0f)
        {
            magics[0].CastMagic(1, fightDog.transform.position.x);
            fightDog.TakeDamage(damage);
        }
        else if (objHealth != null && objHealth.health > 0f)
        {
            //set magic position
            magics[0].CastMagic(1, objHealth.transform.position.x);


            // A false return ends the attack and sends the boss walking.
            if (!objHealth.SetHealth(damage)) //check if building die by attack
            {
                //building died
                hit = 0;
                StopHitting();
            }

        }
        else if(emperor != null)
        {
            magics[0].CastMagic(1, emperor.transform.position.x);
            emperor.MakeEmperorDamage(damage);
        }
        

    }

    /// <summary>
    /// Hits both lanes at fixed x positions whatever the target is. The damage object is enabled
    /// for 0.3 s for the animation event to use.
    /// </summary>
    void CastLaneMagic() //the damage happens on the bosss magic animationEvent
    {
        aud.PlayOneShot(fightSounds[Random.Range(0, fightSounds.Length)]);
        bossMagicDamage.gameObject.SetActive(true);

        magics[1].CastMagic(2, -13.09f); //right lane magic
        magics[2].CastMagic(2, 13.4f); //left lane magic
        Invoke("HideDamageMagicObj", 0.3f);
    }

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

    /// <summary>
    /// Turns back toward the emperor, resumes walking and restores the trigger radius.
    /// </summary>
    public void RestoreRange() //happens when elliminates the objective and back again to activity
    {
        FlipControl(emperorPos.x); //returning to the emperor object

        anim.SetBool("moving", true); // Walk animation
        walkingDust.SetActive(true);

        speed = mspeed;
        mCollider.radius = range1;
    }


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


    //----------------------------------------------
    void ArrowCollide()
    {
        colArrow.transform.Translate(0.2f * Vector3.forward);
        colArrow.transform.parent = transform;
        colArrow.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
    }



    public override void TakeDamage(float dmg) //change so that can be called even on death
    {
        try
        {
            // Damage only applies while alive. At health 0, between the deaths, hits are ignored
            // until GainLife sets health again.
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




    public override void KillEnemy() //get called by first hit ,or by second hit(revive)
    {
        try
        {
            //stop the rain
            gameController.StopRain();

            speed = 0f;
            damage = 0f;
            health = 0f;

            aud.PlayOneShot(dieSounds[Random.Range(0, dieSounds.Length)]);
            anim.SetBool("attack1", false);
            anim.SetBool("attack2", false);
            anim.SetBool("moving", false);
            Invoke("HideWalkDust", 0.2f);
            anim.SetBool("hit", false);
            anim.SetBool("hurt", true);

            // Second death: the wave is told and the object is destroyed after 2 s. First death:
            // the box is hidden and ReviveBoss runs after 5 s.
            if (revived)
            {
                Invoke("DestroyGameObject", 2f);
                waveC.DestroyEnemy();
            }
            else
            {
                box.SetActive(false);
                Invoke("ReviveBoss", 5f);

            }
        }
        catch
        {
        }
    }

    public void ReviveBoss() //get called in the end of die animation (DieAnimation -> InvokeReviveBoss)
    {
        // Only clears the death animation. Health comes back in GainLife.
        anim.SetBool("hurt", false);
    }


    public void GainLife(float lifeGain) //called by skeleton
    {
        // Marks the next death as final. Health is set to lifeGain, not added.
        revived = true;
        health = lifeGain;
        // Radius 0, then RestoreRange after 1 s, so targets are acquired fresh after the revive.
        mCollider.radius = 0f;
        anim.SetBool("attack1", false);
        anim.SetBool("attack2", false);
        anim.SetBool("hit", false);
        box.SetActive(true);
        hit = 0;
        Invoke("RestoreRange", 1f);
    }

    /// <summary>
    /// Callers set hit to 0 first. This only resets animation, facing and speed.
    /// </summary>
    void StopHitting() //called when the target object is eliminated
    {
        FlipControl(emperorPos.x);
        anim.SetBool("hit", false);
        anim.SetBool("attack1", false);
        anim.SetBool("attack2", false);
        anim.SetBool("moving", true);
        walkingDust.SetActive(true);
        speed = mspeed;
    }


    //----------------------

    public void HideDamageMagicObj() //need to hide the object so that can be shook anothertime on animation event
    {
        // Disabled so the next cast can enable it again.
        bossMagicDamage.gameObject.SetActive(false);
    }

    void DestroyGameObject()
    {
        Destroy(gameObject); //destroy the game object that contains this script
    }

    public void HideWalkDust()
    {
        walkingDust.SetActive(false);
    }

}
