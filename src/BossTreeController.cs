/*
 * Runs a boss enemy that walks toward emperorPos and heals nearby enemies on a timer. A trigger
 * collision picks a target and records it in hit: 1 for a building, 2 a soldier, 3 the emperor, 4
 * a dog. FixedUpdate moves the boss only while hit is 0, and MakeDamage schedules the matching
 * blow through Invoke after hitRate. Every 7 s Heal stops the boss for its second attack, and
 * HealMagic then has healArea heal each enemy it lists. TakeDamage's death branch notifies the
 * wave controller and runs KillEnemy.
 */
using UnityEngine;

public class BossTreeController : EnemyController
{
    public HealAreaController healArea;
    private float lastFloorTick;
    private float healTime = 7f;
    public GameObject walkingDust;
    public ParticleSystem green_blood;
    public ParticleSystem healParticle;
    public AudioClip magicSound;

    private int randomAttack;
    public GameObject fireEffect;
    
    public override void Awake()
    {
        base.Awake();
        aud = GetComponent<AudioSource>();
        // Heavy snow starts as soon as the boss exists; KillEnemy calls StopRain when it dies.
        gameController.StartHeavySnow();
        mCollider = this.GetComponent<CircleCollider2D>();
        mCollider.radius = range;
        anim = this.GetComponent<Animator>();
        rb = this.GetComponent<Rigidbody2D>();
    }

    // Start is called before the first frame update
    public virtual void Start()
    {
        healArea.gameObject.SetActive(true);
        walkingDust.SetActive(true);
        Invoke("Heal", healTime);
        anim.SetBool("moving", true);
    }

    private void FixedUpdate()
    {
        // In FixedUpdate, Time.deltaTime equals the fixed physics step.
        if(hit == 0){
            rb.MovePosition(Vector3.MoveTowards(transform.position, emperorPos, speed * Time.deltaTime));
        }
        // Poison and fire share lastFloorTick. When both are set, only the poison tick of 1 lands in each
        // 1.1 s window.
        if (poisoned && Time.time > 1.1f + lastFloorTick)
        {
            TakeDamage(1.0f);
            lastFloorTick = Time.time;

        }
        if (onfire && Time.time > 1.1f + lastFloorTick)
        {
            TakeDamage(1.5f);
            lastFloorTick = Time.time;
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("BuildingFrontBox"))
        {
            // The boss stops only at a building that still has health.
            objHealth = col.GetComponentInChildren<ObjectHealth>();
            if(objHealth.health > 0f){
                speed = 0f;
                FlipControl(objHealth.transform.position.x);
                anim.SetBool("moving",false);
                anim.SetBool("attack1",true);
                Invoke("HideWalkDust",0.2f);
                hit = 1;
            }
        }
        // A soldier is taken only while no living one is held, so later soldiers do not replace the
        // current target.
        if (col.CompareTag("BoxSoldier") && (fightSoldier == null || fightSoldier.health <= 0f))
        {
            fightSoldier = col.GetComponentInParent<Soldier>(); 
            if(fightSoldier.health > 0f){
                FlipControl(fightSoldier.transform.position.x);
                speed = 0f;
                anim.SetBool("moving",false);
                anim.SetBool("attack1",true);
                Invoke("HideWalkDust",0.2f);
                hit = 2;
            }
        }
        if (col.CompareTag("BoxDog") && (fightSoldier == null || fightSoldier.health <= 0f))
        {
            fightDog = col.GetComponentInParent<DogController>(); 
            if(!fightDog.dead && fightDog.health > 0f){
                FlipControl(fightDog.transform.position.x);
                speed = 0f;
                anim.SetBool("moving",false);
                anim.SetBool("attack1",true);
                Invoke("HideWalkDust",0.2f);
                hit = 4;
            }
        }
        // Speed is not cleared here; the boss stops anyway because FixedUpdate moves it only while
        // hit is 0.
        if (col.CompareTag("Emperor"))
        {
            emperor = col.GetComponent<EmperorController>();
            anim.SetBool("moving",false);
            anim.SetBool("attack1",true);
            Invoke("HideWalkDust",0.2f);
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

        // Every arrow slows the boss through Hitted. An arrow with pierce 0 or less sticks: it
        // turns kinematic, shifts 0.2 along z, becomes a child of the boss, stops, deals its
        // damage and is destroyed 0.5 s later. An arrow with pierce above 1000 deals damage, loses
        // one pierce and flies on. Counts from 1 to 1000 deal no damage here.
        if (col.CompareTag("Arrow")){
            Arrow arrow = col.gameObject.GetComponent<Arrow>();
            if(!aud.isPlaying){
            aud.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
            }
            Hitted(arrow.damage);
            if(arrow.pierceEnemies <= 0){
                if(health > 0f){
                    col.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                    if(arrow.hasHitAnimation){
                        arrow.PlayHitAnimation();
                    }
                    col.transform.Translate(0.2f * Vector3.forward);
                    col.transform.parent = transform;
                    col.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
                    TakeDamage(arrow.damage);
                    Destroy(col.gameObject, 0.5f);
                }
            }else if(arrow.pierceEnemies > 1000){ // is spear
                arrow.pierceEnemies--;
                TakeDamage(arrow.damage);
            }
        }
        if (col.CompareTag("ArrowRainDamage") && health > 0f){
            // The range shifts with arrowRainUnlocked: a value of 2 draws between 5 and 9.
            randomRainDamage = Random.Range(3 + gameController.arrowRainUnlocked, 7+gameController.arrowRainUnlocked);
            TakeDamage(randomRainDamage);
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("BuildingFront"))
        {
            hit = 0;
        }
        // Leaving any floor clears both poison and fire, and ReturnColor resets the speed.
        if (col.CompareTag("IceFloor") || col.CompareTag("PoisonFloor") || col.CompareTag("FireFloor"))
        {
            poisoned = false;
            onfire = false;
            ReturnColor();
        }
    }

    /// <summary>
    /// Only resets speed, to mspeed, or to 70% of it while freezed.
    /// </summary>
    private void ReturnColor(){
        if(freezed){
            speed = mspeed * 0.7f;
        }else{
            speed = mspeed;
        }
    }

    /// <summary>
    /// Negates x scale only when the facing changes; flipLeft holds the current facing. Example: at
    /// x 10 facing right with a target at x 5, scale x flips and flipLeft becomes true.
    /// </summary>
    private void FlipControl(float x){
        if(transform.position.x < x){
            if(flipLeft){
                transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
            }
            flipLeft = false;
        }else{
            if(!flipLeft){
                transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
            }
            flipLeft = true;
        }
    }

    private void StopHitting(){
        FlipControl(emperorPos.x);
        anim.SetBool("attack1", false);
        anim.SetBool("attack2", false);
        anim.SetBool("moving", true);
        walkingDust.SetActive(true);
        speed = mspeed;
    }

    private void DestroyGameObject(){
        Destroy(gameObject);
    }

    public void MakeDamage(){
        if(hit == 1){
            // A false result from SetHealth ends the building attack and the boss walks on.
            if(!objHealth.SetHealth(damage)){
                hit = 0;
                StopHitting();
            }
        }else if(hit == 2){
            if(fightSoldier != null && fightSoldier.health > 0f){
                // Predicts a kill with the soldier's own rule: health 10, defense 2 and damage 12
                // give 0, which kills.
                if(fightSoldier.health - damage + fightSoldier.defense > 0f){
                    Invoke("CheckAndAttack", hitRate);
                }else{
                    // On a killing blow the trigger shrinks to 0 and a victory sound plays.
                    // CheckAndAttack2 lands the blow and forgets the soldier, the attack
                    // animations stop after 0.3 s, and RestoreRange resumes the walk after 2 s.
                    mCollider.radius = 0f;
                    if(fightSoldier.health > 0f){
                        Victory();
                    }
                    Invoke("CheckAndAttack2", hitRate); // give damage even he is dieing
                    Invoke("StopHit", 0.3f);
                    Invoke("RestoreRange",2f);
                }
            }else{
                mCollider.radius = 0f;
                StopHit();
                Invoke("RestoreRange", 1f);
            }
        }else if(hit == 4){
            if(fightDog != null){
                if(fightDog != null && !fightDog.dead){
                    Invoke("CheckAndAttackDog", hitRate);
                }else{
                    mCollider.radius = 0f;
                    if(fightDog.health > 0f){
                        Victory();
                    }
                    Invoke("CheckAndAttackDog", hitRate); // give damage even he is dieing
                    Invoke("StopHit", 0.3f);
                    Invoke("RestoreRange",2f);
                }
            }else{
                mCollider.radius = 0f;
                StopHit();
                Invoke("RestoreRange", 1f);
            }
        } else{
            // Any other hit value, 0 included, strikes the emperor.
            Invoke("CheckAndAttackEmperor", hitRate);
        }
    }

    /// <summary>
    /// No defense applies to the boss: health 3 and dmg 3 leave 0 and kill it.
    /// </summary>
    public override void TakeDamage(float dmg) {
        try{
        if(health > 0f){
            if(health-dmg > 0f){
                health -= dmg;
            }else{
                health = 0f;
                speed = 0f;
                damage = 0f;
                green_blood.Play();
                anim.SetBool("hurt", true);
                waveC.DestroyEnemy();
                KillEnemy();
            }
        }
        }catch{}
    }

    public override void KillEnemy(){  
        try{
            // Health, speed and damage stay zeroed, so later TakeDamage calls and blows have no
            // effect.
            gameController.StopRain();
            speed = 0f;
            damage = 0f;
            health = 0f;
            aud.PlayOneShot(dieSounds[Random.Range(0, dieSounds.Length)]); 
            anim.SetBool("attack1",false);
            anim.SetBool("attack2",false);
            anim.SetBool("moving",false);
            Invoke("HideWalkDust",0.2f);
            anim.SetBool("hit", false);
            anim.SetBool("hurt", true);
        }catch{}
    }

    /// <summary>
    /// Resumes walking before widening the trigger again, so targets still inside can be detected
    /// again.
    /// </summary>
    public void RestoreRange()
    {
        StopHitting();
        mCollider.radius = range;
    }

    private void RemoveArrows(){
        for(int i=0;i<transform.childCount;i++)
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
        try{
            aud.PlayOneShot(fightSounds[Random.Range(0, fightSounds.Length)]);
            fightSoldier.TakeDamage(damage);
            // Clearing the soldier lets the next BoxSoldier become the target.
            fightSoldier = null;
        }catch{}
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

    private void Victory(){
         aud.PlayOneShot(victorySounds[Random.Range(0, victorySounds.Length)]); 
    }

    private void StopHit(){
        anim.SetBool("attack1",false);
        anim.SetBool("attack2",false);
        hit = 0;
    }

    public void ColorOrange(){
        onfire = true;
    }

    public void ColorBlue(){
        // Ice cuts speed to 70% on each entry; leaving the floor restores it through ReturnColor.
        speed *= 0.7f;
    }

    public void ColorGreen(){
        poisoned = true;
    }

    private void Hitted(float admg){
        if(admg > 0f){
            if(!aud.isPlaying){
                aud.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
            }
            // Each hit slows the boss to 40%: mspeed 2 gives 0.8. ReturnColor2 restores mspeed 0.3
            // s later unless speed has reached 0 in the meantime.
            speed = speed * 0.4f;
            Invoke("ReturnColor2", 0.3f);
        }
    }

    private void ReturnColor2(){
        if(speed != 0f){
            speed = mspeed;
        }
    }

    // 2nd attack
    public void Heal(){
        // Reschedules itself every healTime, so healing keeps repeating; HealMagic restarts the
        // movement.
        speed = 0f;
        anim.SetBool("attack2",true);
        Invoke("Heal", healTime);
    }

    /// <summary>
    /// After attack2 ends, the boss walks again unless a melee attack is running. Speed returns to
    /// mspeed either way, but FixedUpdate still waits for hit to be 0.
    /// </summary>
    public void HealMagic(){
        healParticle.Play();
        aud.PlayOneShot(magicSound);
        healArea.HealEnemiesInRange();
        anim.SetBool("attack2", false);
        if(anim.GetBool("attack1") == false){
            anim.SetBool("moving",true);
        }
        speed = mspeed;
        walkingDust.SetActive(true);
    }

    public void HideWalkDust(){
        walkingDust.SetActive(false);
    }

    public void ShowFireEffect(){
        try{
        fireEffect.SetActive(true);
        Invoke("HideFireEffect",0.23f);
        }catch{}
    }

    public void HideFireEffect(){
        try{
        fireEffect.SetActive(false);
        }catch{}
    }
}
