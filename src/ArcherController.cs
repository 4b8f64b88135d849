/*
 * Drives one friendly ranged soldier; at level 3 the unit also moves on wheels between two x
 * positions. Awake scales its stats by the GAMEController multipliers and sizes the circle trigger
 * to range. An enemy entering that trigger becomes fightEnemy and switches the animator to
 * attacking. ShootArrow then either schedules a projectile clone or, once the target is gone or
 * dead, shrinks the trigger to zero and restores it later so targets are looked for again. Damage,
 * hurt feedback, freezing and death update health and unregister the unit from the GAMEController.
 */
using UnityEngine;

public class ArcherController : Soldier
{
    [HideInInspector]
    public GAMEController gameController;
    public GameObject arrowObj;
    /// <summary>
    /// Template for the arrow clones; each clone is made with whatever damage SetDamage last set on
    /// it.
    /// </summary>
    public Arrow arrow;
    public float range;  
    public CircleCollider2D mCollider;
    public EnemyController fightEnemy;
    private AudioSource audio;
    public AudioSource aud2;
    public AudioClip[] callSounds;
    public AudioClip[] dieSounds;
    public AudioClip[] fightSounds;
    public AudioClip[] hurtSounds;
    public AudioClip shootArrow;
    public int arrowSpeed;
    public GameObject wheel1;
    public GameObject wheel2;
    private Transform wheel1T;
    private Transform wheel2T;
    /// <summary>
    /// Set while inside a shadow trigger; ReturnColor reads it to pick the tint after a hit or
    /// freeze flash.
    /// </summary>
    private bool onShadow;
    public bool isUpgraded;
    public GameObject walkDust;

    private void Awake()
    {
        gameController = FindObjectOfType<GAMEController>();
        rb=GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        sp = GetComponent<SpriteRenderer>();
        audio = GetComponent<AudioSource>();
        mCollider = GetComponent<CircleCollider2D>();
        // The trigger radius is the attack range; ShootArrow sets it to 0 and RestoreRange puts
        // this value back.
        mCollider.radius = range;
        SetSoldierBonuses();
        // The arrow receives damage once SetSoldierBonuses has scaled it. SetBonusAttack passes
        // later values on.
        arrow.SetDamage(damage);
    }

    // Start is called before the first frame update
    void Start()
    {
        dust = walkDust;

        // Action 2 is the idle state left after a target is lost below level 3; any other state
        // starts walking, and a destination x of exactly 0 counts as unset.
        if(action !=2){
            anim.SetBool("walking", true);
            walkDust.SetActive(true);
            if(destination.x == 0f){
                ResetDestination();
            }
        }
        // Wheel transforms are cached only here and only for level 3, so RotateWheels relies on
        // that level. A balistaPos of 2 sends the unit to x 95.5; any other value sends it to
        // 38.1.
        if(level == 3){
            wheel1T = wheel1.transform;
            wheel2T = wheel2.transform;
            if(balistaPos == 2){
                GoToDestination(95.5f);
            }else{
                GoToDestination(38.1f);
            } 
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {

        if (collision.CompareTag("Enemy") || collision.CompareTag("ArcherEnemy"))
        {
            // A unit that already holds a target ignores other enemies. Attacking runs even if the
            // collider has no EnemyController; fightEnemy stays null, so ShootArrow takes its
            // no-target branch.
            if(fightEnemy == null){
                fightEnemy = collision.GetComponent<EnemyController>();
                if(fightEnemy != null){
                    FlipControl(fightEnemy.transform.position.x);
                }
                Attacking();
            }
        }
        if (collision.CompareTag("shadow")){
            onShadow = true;
            sp.material.color = new Color(0.9f,0.9f,0.9f);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy") || collision.CompareTag("ArcherEnemy"))
        {
            // Only the current target leaving clears fightEnemy.
            if(collision.GetComponent<EnemyController>() == fightEnemy){
                fightEnemy = null;
            }
        }
        if (collision.CompareTag("shadow")){
            onShadow = false;
            sp.material.color = Color.white;
        }
    }

    public override void Attacking(){
        // Stops the rotate sound, halts movement as action 3 and hides the walk dust 0.2 s later.
        aud2.Stop();
        action = 3;
        speed = 0;
        anim.SetBool("walking",false);
        Invoke("HideDust", 0.2f);
        anim.SetBool("attacking",true);
        
    }

    public void MakeDamage(){
       
    }

    /// <summary>
    /// Keeps firing while the target has health, and a level 3 unit fires even at a dead or missing
    /// target. Otherwise the target is dropped and the trigger radius goes to 0, then comes back
    /// after 2 s (1 s with no target) so enemies still inside can be found. Below level 3 the unit
    /// idles as action 2; at level 3 it drives back to its post with the rotate sound.
    /// </summary>
    public void ShootArrow(){
        if(fightEnemy != null){
            if(fightEnemy.health > 0f || level == 3){ 
                Invoke("CreateArrowAndShoot", 0.29f);
                
            }else{
                mCollider.radius = 0f;
                anim.SetBool("attacking",false);
                if(level != 3){
                    action = 2;
                }else{
                    if(balistaPos == 2){
                        GoToDestination(95.5f);
                    }else{
                        GoToDestination(38.1f);
                    }
                    action = 1;
                    speed = rSpeed;
                    PlayRotateSound();
                }
                fightEnemy = null;   
                Invoke("RestoreRange",2f);
            }
        }else{
            if(level == 3){
                 Invoke("CreateArrowAndShoot", 0.29f);
            }
            mCollider.radius = 0f;
            anim.SetBool("attacking",false);
            if(level != 3){
                action = 2;
            }else{
                if(balistaPos == 2){
                    GoToDestination(95.5f);
                }else{
                    GoToDestination(38.1f);
                }
                action = 1;
                speed = rSpeed;
                PlayRotateSound();
            }
            Invoke("RestoreRange", 1f);
        }
    }

    public void RestoreRange(){
        mCollider.radius = range;
    }

    public override void ReturnColor(){
        if(onShadow){
            sp.material.color = new Color(0.85f,0.85f,0.85f);
        }else{
             sp.material.color = Color.white;
        }
    }

    public override void Highlight(){
        sp.material.color = new Color(0.909f, 1f, 0.24f);
    }

    public override void SetTypeId(){
        typeId = 2;
    }

    public override void CallSoldier(Vector3 defPos){
        audio.PlayOneShot(callSounds[Random.Range(0, callSounds.Length)]);
        base.CallSoldier(defPos);
    }

    /// <summary>
    /// Current health is left unchanged here. Example: baseDamage 4 with moreSoldiersAttack 1.5
    /// gives damage 6.
    /// </summary>
    public void SetSoldierBonuses(){
        maxHealth = baseHealth * gameController.moreSoldiersHP;
        damage = baseDamage * gameController.moreSoldiersAttack;
        defense = baseDefense * gameController.moreSoldiersDef;
    }

    /// <summary>
    /// Refills current health as well: baseHealth 40 with bonusHP 1.5 sets both health and
    /// maxHealth to 60.
    /// </summary>
    public void SetBonusHP(float bonusHP){
        health = baseHealth  * bonusHP;
        maxHealth = baseHealth * bonusHP;
    }
    public void SetBonusDefense(float bonusDef){
        defense = baseDefense * bonusDef;
    }

    public void SetBonusAttack(float bonusDam){
        damage = baseDamage * bonusDam;
        arrow.SetDamage(damage);
    }

    public void DieSound(){
        audio.PlayOneShot(dieSounds[0]);
    }

    /// <summary>
    /// Each wheel turns 7 × 5 = 35 degrees per second about z.
    /// </summary>
    public override void RotateWheels(){
        wheel1T.Rotate(new Vector3(0,0,7) * 5 * Time.deltaTime);
        wheel2T.Rotate(new Vector3(0,0,7) * 5 * Time.deltaTime);
    }

    public void PlayRotateSound(){
        aud2.Play();
    }

    /// <summary>
    /// dieSounds needs at least two clips: index 0 for death and index 1 for this reload sound.
    /// </summary>
    public void PlayBalistaReload(){
        audio.PlayOneShot(dieSounds[1]);
    }

    private void CreateArrowAndShoot()
    {
        audio.PlayOneShot(shootArrow);
        // The arrow always spawns 0.2 to the left of arrowObj. A unit facing left keeps its own
        // rotation and fires at -arrowSpeed. A unit facing right rotates the arrow 180° about Y
        // and fires at +arrowSpeed; it also sets flip, so the arrow mirrors its scale on its first
        // hit.
        if (flipLeft)
        {
           Arrow arrowClone = Instantiate(arrow, new Vector3(arrowObj.transform.position.x -0.2f,arrowObj.transform.position.y, transform.position.z), transform.rotation);
            arrowClone.flip = false;
            arrowClone.rb.velocity = new Vector2(-arrowSpeed, 0f);
        }else{
            Arrow arrowClone = Instantiate(arrow, new Vector3(arrowObj.transform.position.x -0.2f,arrowObj.transform.position.y,
                transform.position.z), Quaternion.Euler(0, 180, 0));
            arrowClone.flip = true;
            arrowClone.rb.velocity = new Vector2(arrowSpeed, 0f);
        }
    }

    /// <summary>
    /// Defense is subtracted from each hit: health 20, dmg 8, defense 3 leaves 15; a hit no larger
    /// than defense does nothing. The archer dies when health - dmg + defense &lt;= 0.
    /// </summary>
    public override void TakeDamage(float dmg){
        try{
        if(health > 0f){
            if(health-dmg+defense > 0f){
                health -= Mathf.Max(dmg-defense, 0f);
            }else{
                // On death the unit unregisters from the GAMEController and hides its child
                // objects. At level 3 it also lowers balistasCnt before KillSoldier runs.
                health = 0f;
                speed = 0f;
                damage = 0f;
                gameController.RemoveArcher(this);
                RemoveArrows();
                if(level == 3){
                    gameController.balistasCnt--;
                }
                KillSoldier();
            }
        }
        }catch{}
    }

    /// <summary>
    /// Same death path as TakeDamage, but defense is not applied: health 5 and dmg 5 leave 0, which
    /// kills.
    /// </summary>
    public override void TakeDamageIgnoringDefense(float dmg){
        try{
        if(health > 0f){
            if(health-dmg > 0f){
                health -= dmg;
            }else{
                health = 0f;
                speed = 0f;
                damage = 0f;
                gameController.RemoveArcher(this);
                RemoveArrows();
                if(level == 3){
                    gameController.balistasCnt--;
                }
                KillSoldier();
            }
        }
        }catch{}
    }
    public override void StopRotateWheels()
    {
        aud2.Stop();
        Invoke("HideDust", 0.2f);
    }

    private void RemoveArrows(){
        for(int i=0;i<transform.childCount;i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Feedback only, with no change to health. It plays a hurt sound if none is playing and
    /// flashes red, and ReturnColor undoes the flash after 0.13 s.
    /// </summary>
    public override void Hitted(float admg){
        if(admg > 0f){
        if(!audio.isPlaying){
            audio.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
        }
        sp.material.color = new Color(1f,0.62f,0.62f);
        Invoke("ReturnColor", 0.13f);
        }
    }

    public override void HittedWithDamage(float admg){
        if(admg > 0f){
        if(audio != null && !audio.isPlaying){
            audio.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
        }
        // The hurt animation plays only below action 3, so an attacking unit keeps its attack
        // pose.
        if(action < 3){ 
            anim.SetBool("hrt", true);
            Invoke("ReturnAnim", 0.13f);
        }
        sp.material.color = new Color(1f,0.62f,0.62f);
        TakeDamage(admg);
        Invoke("ReturnColor", 0.13f);
        }
    }

    public void ReturnAnim(){
        anim.SetBool("hrt",false);
    }

    public void GoToDestination(float x){
        destination = new Vector3(x,transform.position.y,0);
        FlipControl(destination.x);
        anim.SetBool("walking", true);
        walkDust.SetActive(true);
        speed = rSpeed;
        action = 1;
    }

    public void HideDust(){
        walkDust.SetActive(false);
    }

    public override void Freeze(){
        sp.material.color = new Color(0.476f,0.97f,1f);
        anim.speed = 0;
        Invoke("UnFreeze", 4f);
    }

    public override void UnFreeze(){
        
       ReturnColor();
        anim.speed = 1;
    }
}
