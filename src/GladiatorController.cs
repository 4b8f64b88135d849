/*
 * Drives a soldier that walks toward one of two far x positions, stops to fight the first object
 * tagged "Enemy" that enters its circle trigger, and trades hits until one side dies. Awake caches
 * components and scales stats from GAMEController multipliers, and Start picks the side. Combat
 * runs on Invoke timers: the trigger schedules Attacking after a random delay, and MakeDamage
 * either schedules the next CheckAndAttack or lands the killing blow. After that it shrinks the
 * trigger until RestoreRange widens it again and resumes the walk. The action field is 1 while
 * walking, 3 while attacking and 2 after StopHit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GladiatorController : Soldier{
    [HideInInspector]
    public GAMEController gameController;
    /// <summary>
    /// Radius given to the circle trigger in Awake; RestoreRange sets it back to this value after
    /// it has been shrunk to 0.
    /// </summary>
    public float range;
    [HideInInspector]
    public EnemyController fightEnemy;
    [HideInInspector]
    public CircleCollider2D mCollider;
    AudioSource aud;
    public AudioClip[] callSounds;
    public AudioClip[] dieSounds;
    public AudioClip[] victorySounds;
    public AudioClip[] fightSounds;
    public AudioClip[] hurtSounds;
    public AudioClip appearSound;
    public float hitRate;
    float beforeAttack;
    /// <summary>
    /// Holds 1 or 2, chosen once in Start; every later RestoreRange walks toward the same side.
    /// </summary>
    int directionNum;
     
    public GameObject box;
    public GameObject walkDust;

    void Awake(){
        gameController = FindObjectOfType<GAMEController>();
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        sp = GetComponent<SpriteRenderer>();
        mCollider = GetComponent<CircleCollider2D>();
        mCollider.radius = range;
        aud = GetComponent <AudioSource>();
        SetSoldierBonuses();
    }
    void Start(){
        dust = walkDust;
        // Integer Random.Range excludes the upper bound, so this yields 1 or 2 with equal odds.
        directionNum = UnityEngine.Random.Range(1,3);
        if(directionNum == 1)
            GoToDestination1();
        else
            GoToDestination2();
    }
    void OnTriggerEnter2D(Collider2D collision){
        // Only the first enemy to enter is taken; later entries are ignored while fightEnemy is
        // set.
        if (collision.CompareTag("Enemy") && fightEnemy == null){
            fightEnemy = collision.GetComponentInParent<EnemyController>();
            if(fightEnemy.health > 0)
            FlipControl(fightEnemy.transform.position.x);
            speed = 0;
            anim.SetBool("walking", false);
            Invoke("HideDust", 0.2f);
           
            // Random delay of up to 0.95 s before Attacking, so attack start times differ between
            // soldiers.
            beforeAttack = UnityEngine.Random.Range(0f,0.95f);
            Invoke("Attacking", beforeAttack);
        }
    }
    public override void Attacking(){
        action = 3;
        speed = 0;
        anim.SetBool("walking", false);
        anim.SetBool("attacking",true);
        Invoke("HideDust", 0.2f);
    }
    public void MakeDamage(){
        if (fightEnemy != null && fightEnemy.health > 0){
            // Example: enemy health 10 and damage 4 leaves 6, so the next hit is scheduled hitRate
            // seconds later; enemy health 3 with damage 4 takes the killing branch.
            if ((fightEnemy.health - damage) > 0){
                Invoke("CheckAndAttack", hitRate);
            }
            else{
                // Radius 0 keeps the trigger from picking up a new enemy until RestoreRange runs
                // two seconds later.
                mCollider.radius = 0;
                if(fightEnemy.health > 0)
                Victory();
                CheckAndAttack();
                // Cleared after the last CheckAndAttack so OnTriggerEnter2D can accept the next
                // enemy.
                fightEnemy = null;
                Invoke("StopHit", 0.3f);
                Invoke("RestoreRange", 2f);
            }
        }
        else{
            // The enemy is gone or already dead: leave the attack state now and re-arm the trigger
            // after one second.
            mCollider.radius = 0;
            StopHit();
            Invoke("RestoreRange", 1f);
        }

    }
    public void RestoreRange(){
        // A dead soldier keeps radius 0 and does not start walking again.
        if(health > 0){
            mCollider.radius = range;
            if(directionNum == 1)
                GoToDestination1();
            else
                GoToDestination2();
        }
        
    }
    public override void ReturnColor(){
        sp.material.color = Color.white;
    }
    public void SetSoldierBonuses(){
        // Only maxHealth is scaled here; health keeps its current value.
        maxHealth = baseHealth * gameController.moreSoldiersHP;
        damage = baseDamage * gameController.moreSoldiersAttack;
        defense = baseDefense * gameController.moreSoldiersDef;
    }
    
    public void SetBonusHP(float bonusHP){
        // Sets health and maxHealth together, so the soldier is filled to the new cap.
        health = baseHealth * bonusHP;
        maxHealth = baseHealth * bonusHP;
    }
    public void SetBonusDefense(float bonusDef){
        defense = baseDefense * bonusDef;
    }
    public void SetBonusAttack(float bonusDam){
        damage = baseDamage * bonusDam;
    }
    
    public void DieSound(){
        aud.PlayOneShot(dieSounds[0]);
    }
    public void PlayAppearSound(){
        aud.PlayOneShot(appearSound);
    }
    public override void TakeDamage(float dmg){
        try{
        if (health > 0){
            // Defense is taken off every hit: health 10, dmg 5, defense 2 leaves health 7; a hit
            // no larger than defense does nothing.
            if (health - dmg +  defense> 0){
                // Mathf.Max stops a hit weaker than defense from raising health.
                health -= Mathf.Max(dmg - defense, 0f);
            }else{
                // Lethal when health - dmg + defense is 0 or less: health 3, dmg 6 and defense 2
                // gives -1.
                health = 0;
                speed = 0;
                damage = 0;
                gameController.RemoveGladiator(this);
                RemoveArrows();
                KillSoldier();
            }
        }
        }catch{}
    }
    void CheckAndAttack(){
        aud.PlayOneShot(fightSounds[UnityEngine.Random.Range(0, fightSounds.Length)]);
        // Deals this soldier's current damage; it runs on the hitRate timer, or directly for the
        // killing blow.
        fightEnemy.TakeDamage(damage);
    }
    void Victory(){
        aud.PlayOneShot(victorySounds[UnityEngine.Random.Range(0, victorySounds.Length)]);
    }
    void StopHit(){
        anim.SetBool("attacking", false);
        action = 2;
    }
    // funkcja usuwa zbedne zapamietane strzaly
    void RemoveArrows(){
        for(int i = 0; i< box.transform.childCount; i++){
            box.transform.GetChild(i).gameObject.SetActive(false);
        }
    }
    // hit animacja
    public override void Hitted(float admg)
    {
        if (admg > 0){
            // A hurt sound plays only when no clip is playing, so rapid hits do not layer sounds.
            if (!aud.isPlaying){
                aud.PlayOneShot(hurtSounds[UnityEngine.Random.Range(0, hurtSounds.Length)]);
                
            }
            // The hurt animation is skipped while attacking (action 3).
            if (action < 3){
                anim.SetBool("hrt",true);
                Invoke("ReturnAnim",0.35f);
            }
        }
    }
     public override void HittedWithDamage(float admg)
    {
        if (admg > 0){
             if (aud != null && !aud.isPlaying){
                aud.PlayOneShot(hurtSounds[UnityEngine.Random.Range(0, hurtSounds.Length)]);
                
            }
            if (action < 3){
                anim.SetBool("hrt",true);
                Invoke("ReturnAnim",0.13f);
            }
            sp.material.color = new Color(1f, 0.62f, 0.62f);
            TakeDamage(admg);
            Invoke("ReturnColor", 0.13f);
            
        }
    }
    public void ReturnAnim(){
        anim.SetBool("hrt",false);
    }
    public void GoToDestination1(){
        // x falls between -46 and -47; y is kept, so the walk is horizontal.
        destination = new Vector3(UnityEngine.Random.Range(-46f, -47f), transform.position.y, 0);
        FlipControl(destination.x);
        anim.SetBool("walking", true);
        speed = rSpeed;
        action = 1;
        walkDust.SetActive(true);
    }
     public void GoToDestination2(){
        // x falls between 181.5 and 182.5, on the other side from GoToDestination1.
        destination = new Vector3(UnityEngine.Random.Range(181.5f, 182.5f), transform.position.y, 0);
        FlipControl(destination.x);
        anim.SetBool("walking", true);
        speed = rSpeed;
        action = 1;
        walkDust.SetActive(true);
    }
    public void HideDust(){
        walkDust.SetActive(false);
    }
}
