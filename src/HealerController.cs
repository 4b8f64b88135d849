/*
 * Moves a healer to wounded soldiers and restores their health in timed ticks. While idle, a
 * coroutine asks GAMEController for a wounded soldier every 10 s. The flags then drive Update:
 * gotoSoldier walks the healer toward the soldier, and healing schedules one StartHeal a second
 * later, which sets healing again until the soldier is full, dead or out of reach. startAction
 * marks a job in progress and blocks new searches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HealerController : MonoBehaviour
{
    SpriteRenderer sp;
    GAMEController gamecontroller;
    Soldier soldier;
    float soldierX;
    /// <summary>
    /// Health added per tick, with one tick every healRate seconds.
    /// </summary>
    float heal = 0.68f;
    Animator anim;

    float healRate = 1f;
    float speed = 1f;
    float step;
    bool startAction;
    bool gotoSoldier;
    bool healing;


    AudioSource aud;
    public AudioClip[] sounds;

    int randomNum;
    bool flipLeft;
    Vector3 localScale;

    bool isCoroutineStarted;
    void Awake(){
        gamecontroller = FindObjectOfType<GAMEController>();
        sp = GetComponent<SpriteRenderer>();
        aud = GetComponent<AudioSource>();
        anim = GetComponent<Animator>();
        localScale = transform.localScale;
       
    }
    void Start(){
        StartCoroutine(WaitAndCheckWounded());

    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("shadow")){
        sp.material.color = new Color(0.91f, 0.91f, 0.91f);
        }
    }
 void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("shadow")){
        sp.material.color = Color.white;
        }

        
    }
    IEnumerator WaitAndCheckWounded(){
        while(true){
            // The first search happens 10 s after Start, not at once.
            yield return new WaitForSeconds(10f);
            if(!startAction){
                SearchAndHealWounded();
            }
        }
    }

    void Update()
    {
        step = speed * Time.deltaTime;
        if(gotoSoldier){
            GoToSoldier();
        }
        if(healing){
            // Cleared before Invoke so only one StartHeal is pending at a time; StartHeal sets it
            // again to continue healing.
            healing = false;
            Invoke("StartHeal", healRate);
        }
        
    }
    public void SearchAndHealWounded(){
        startAction = true;
        // A null result means nobody needs healing, and startAction is released so the next 10 s
        // check can search again.
        soldier = gamecontroller.SearchWoundedSoldier();
        if(soldier != null){
            FlipControl(soldier.transform.position.x);
            gotoSoldier = true;
            anim.SetBool("healing", false);
            anim.SetBool("walking", true);
        }else{
            startAction = false;
        }
    }
    public void GoToSoldier(){
        if (soldier != null){
            transform.position = Vector3.MoveTowards(transform.position,
                    new Vector3(soldier.transform.position.x,0.79f, transform.position.z), step);
            // The reach distance is drawn again each frame, between 0.8 and 1.3.
            if(Mathf.Abs(transform.position.x-soldier.transform.position.x)<
                    Random.Range(0.8f,1.3f)){
                // Healing starts only when the soldier's action is above 1; otherwise the healer
                // waits beside it, facing it.
                if(soldier.action > 1){
                    gotoSoldier = false;
                    healing = true;
                    anim.SetBool("healing", true);
                    anim.SetBool("walking", false);
                }else{
                    FlipControl(soldier.transform.position.x);
                }
            }else{
                gotoSoldier = true;
                anim.SetBool("healing", false);
                FlipControl(soldier.transform.position.x);
                anim.SetBool("walking", true);
                healing = false;
            }
        }
        else{
            // Target lost: every flag is reset so the periodic search can pick a new soldier.
            healing = false;
            gotoSoldier = false;
            startAction = false;
            anim.SetBool("healing", false);
            anim.SetBool("walking", false);
        }
    }
    void StartHeal(){
        if(soldier != null){
        if(Mathf.Abs(transform.position.x-soldier.transform.position.x)<
                    Random.Range(0.8f,1.3f)){
            healing = true;
            if(soldier != null && soldier.health > 0){
                // Example: health 9.5, maxHealth 10 and heal 0.68 give 10.18, so health is capped
                // at 10 and the job ends.
                if((soldier.health+heal) >= soldier.maxHealth ){
                    soldier.health = soldier.maxHealth;
                    healing = false;
                    startAction = false;
                    anim.SetBool("healing", false);
                    anim.SetBool("walking", false);
                    PlaySound();
                }
                else{
                    soldier.health += heal;
                    healing = true; // Jezeli sie nie wylecze to znowu leczymy
                }
            }else{
            // The soldier is dead: the job ends without healing.
            healing = false;
            startAction = false;
            anim.SetBool("healing", false);
            anim.SetBool("walking", false);
            PlaySound();
            }
        }else{
            // The soldier moved out of reach, so the healer walks to it again.
            gotoSoldier = true;
            anim.SetBool("healing", false);
            anim.SetBool("walking", true);
            healing = false;
        }
        }
        else{
            gotoSoldier = true;
            anim.SetBool("healing", false);
            anim.SetBool("walking", true);
            healing = false;
        }
    }
    IEnumerator SearchWoundedAfterDelay()
     {
        isCoroutineStarted = true;
        yield return new WaitForSeconds(8f);
        SearchAndHealWounded();
     }
    public void PlayHealSound(){
        aud.PlayOneShot(sounds[0]);
    }
     public void PlaySound(){
         // The integer range gives index 1 or 2; sounds[0] is played by PlayHealSound.
         randomNum = Random.Range(1, 3);
        aud.PlayOneShot(sounds[randomNum]);
    }
     public void FlipControl(float x){
        // flipLeft holds the current facing, so the scale is negated only when the facing changes.
        if (transform.position.x < x){
            if(flipLeft){
                transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
            }
            flipLeft = false;
        }
        else{
            if(!flipLeft){
                transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
            }
            flipLeft = true;
        }
    }

}
