 /*
  * Controls an infantry soldier that walks to a destination, fights the first object tagged
  * "Enemy" entering its circle trigger, and trades hits on Invoke timers until one side dies.
  * Awake caches components and scales stats from GAMEController, adding a further bonus at level 5
  * once vikings are unlocked. MakeDamage either schedules the next CheckAndAttack or lands a
  * killing blow, then shrinks the trigger, and RestoreRange widens it later. Shadow triggers, hit
  * flashes and Freeze all tint the sprite, and ReturnColor picks the resting tint from onShadow.
  */
 using System;
using UnityEngine;
using UnityEngine.UI;
public class InfantryController : Soldier {
    [HideInInspector]
    public GAMEController gameController;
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
    public GameObject walkDust;
    bool onShadow;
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
        // A soldier already in action 2 stays idle; any other starts walking.
        if (action != 2) {
            anim.SetBool("walking", true);
            walkDust.SetActive(true);
            // A destination x of exactly 0 is taken as unset, and ResetDestination is called.
            if(destination.x == 0){
                ResetDestination();
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collision){
      if (collision.CompareTag("Enemy") && fightEnemy == null){
            fightEnemy = collision.GetComponentInParent<EnemyController>();
            if(fightEnemy.health > 0)
            FlipControl(fightEnemy.transform.position.x);
            speed = 0;
            anim.SetBool("walking", false);
            Invoke("HideDust", 0.2f);
           
            // Random delay of up to 0.95 s before Attacking starts the swing.
            beforeAttack = UnityEngine.Random.Range(0f,0.95f);
            Invoke("Attacking", beforeAttack);
        }
      // Checked on its own, so a shadow trigger is handled even while fighting.
      if(collision.CompareTag("shadow")){
            onShadow = true;
            sp.material.color = new Color(0.9f, 0.9f, 0.9f);
        }
    }
    void OnTriggerExit2D(Collider2D col)
    {
         if(col.CompareTag("shadow")){
            onShadow = false;
            sp.material.color = Color.white;
        }
    }
    public override void Attacking(){
        action = 3;
        speed = 0;
        
        anim.SetBool("walking", false);
        Invoke("HideDust", 0.2f);
         anim.SetBool("attacking",true);
    }

    public void MakeDamage(){
        if (fightEnemy != null && fightEnemy.health > 0){
            // Example: enemy health 10 and damage 4 leaves 6, so another hit is scheduled hitRate
            // seconds later; enemy health 3 takes the killing branch.
            if ((fightEnemy.health - damage) > 0){
                Invoke("CheckAndAttack", hitRate);

            }
            else{
                // Radius 0 keeps new enemies out until RestoreRange runs two seconds later.
                mCollider.radius = 0;
                if(fightEnemy.health > 0)
                Victory();
                CheckAndAttack();
                fightEnemy = null;
                Invoke("StopHit", 0.3f);
                Invoke("RestoreRange", 2f);
            }
        }
        else{
            mCollider.radius = 0;
            StopHit();
            Invoke("RestoreRange", 1f);
        }
    }
    public void RestoreRange(){
        // Only re-arms the trigger; the soldier does not start walking again here.
        mCollider.radius = range;
    }
    public override void ReturnColor(){
        // The resting tint in shadow is 0.85 gray, a little darker than the 0.9 set on entering a
        // shadow.
        if(onShadow){
            sp.material.color = new Color(0.85f, 0.85f, 0.85f);
        }else{
        sp.material.color = Color.white;
        }
    }
     public override void Highlight(){
        sp.material.color = new Color(0.909f, 1f, 0.24f);
    }
    public override void SetTypeId(){
        typeId = 1;
    }
    public override void CallSoldier(Vector3 defPos)
    {
        aud.PlayOneShot(callSounds[UnityEngine.Random.Range(0, callSounds.Length)]);
        base.CallSoldier(defPos);
    }
    public void SetSoldierBonuses(){
        
        maxHealth = baseHealth * gameController.moreSoldiersHP;
        damage = baseDamage * gameController.moreSoldiersAttack;
        defense = baseDefense * gameController.moreSoldiersDef;
        if(level == 5 && gameController.vikingsUnlocked > 0){
            
            // The factor is 1 + (vikingsUnlocked - 1) * 0.1: 3 unlocked gives 1.2, and 1 unlocked
            // gives 1.0. Health is scaled from its current value, the other stats from their
            // freshly computed ones.
            health = health * (1+(gameController.vikingsUnlocked - 1) * 0.1f);
            maxHealth = maxHealth * (1+(gameController.vikingsUnlocked - 1) * 0.1f);
            damage = damage * (1+ (gameController.vikingsUnlocked-1)*0.1f);
            defense = defense * (1+(gameController.vikingsUnlocked-1)*0.1f);
        }
    }
    public void SetBonusHP(float bonusHP){
        
        // Sets health and maxHealth together, filling health to the new cap.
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
    public void SetVikingCnt(){
        gameController.vikingsCount--;
    }
    public void SetBonusViking(){
    }
    public override void TakeDamage(float dmg){
        try{
        if (health > 0){
            // Defense is subtracted from each hit: health 10, dmg 5, defense 2 leaves health 7; a
            // hit no larger than defense does nothing.
            if (health - dmg +  defense> 0){
                // Mathf.Max stops a hit weaker than defense from raising health.
                health -= Mathf.Max(dmg - defense, 0f);
            }else{
                // Lethal when health - dmg + defense is 0 or less: health 3, dmg 6 and defense 2
                // gives -1.
                health = 0;
                speed = 0;
                damage = 0;
                gameController.RemoveInfantry(this);
                RemoveArrows();
                KillSoldier();
            }
        }
        }catch{}
    }
    public override void TakeDamageIgnoringDefense(float dmg){
        try{
        if (health > 0){
            // Defense is not applied. Health 5 and dmg 5 gives 0, which is lethal because the test
            // needs a result strictly above 0.
            if (health - dmg > 0){
                health -= dmg;
            }else{
                health = 0;
                speed = 0;
                damage = 0;
                gameController.RemoveInfantry(this);
                RemoveArrows();
                KillSoldier();
            }
        }
        }catch{}
    }
    void CheckAndAttack(){
        aud.PlayOneShot(fightSounds[UnityEngine.Random.Range(0, fightSounds.Length)]);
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
        // Deactivates every child of this soldier's own transform.
        for(int i = 0; i< transform.childCount; i++){
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
    // hit animacja
    public override void Hitted(float admg)
    {
        if (admg > 0){
            // A hurt sound plays only when nothing is playing, so rapid hits do not layer sounds.
            if (!aud.isPlaying){
                aud.PlayOneShot(hurtSounds[UnityEngine.Random.Range(0, hurtSounds.Length)]);
                
            }
            // No hurt animation while attacking (action 3).
            if (action < 3){
                anim.SetBool("hrt",true);
                Invoke("ReturnAnim",0.13f);
            }
            // Only flashes red and plays sound. HittedWithDamage is the variant that also applies damage.
            sp.material.color = new Color(1f, 0.62f, 0.62f);
            Invoke("ReturnColor", 0.13f);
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
                Invoke("ReturnAnim",0.1f);
            }
            sp.material.color = new Color(1f, 0.62f, 0.62f);
            // Damage is applied between setting the red tint and scheduling ReturnColor 0.1 s
            // later.
            TakeDamage(admg);
            Invoke("ReturnColor", 0.1f);
            
        }
    }
    public void ReturnAnim(){
        anim.SetBool("hrt",false);
    }

    public void HideDust(){
        walkDust.SetActive(false);
    }
    public override void Freeze(){
        sp.material.color = new Color(0.476f, 0.970f, 1);
        // Animator speed 0 halts the animation, and UnFreeze restores it 4 s later.
        anim.speed = 0;
        Invoke("UnFreeze", 4f);
    }
    public override void UnFreeze(){
        // ReturnColor restores white or the shadow tint, depending on onShadow.
        ReturnColor();
        anim.speed = 1;
    }
}
