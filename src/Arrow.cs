/*
 * Holds a projectile's damage, pierce count and hit effects. Each arrow destroys itself 7 s after
 * Start, and DestroyWithDelay schedules a removal 2.5 s ahead.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
    public Rigidbody2D rb;
    public float damage;
    public int pierceEnemies;

    public bool hasHitAnimation;
    public bool isRock;
    private Animator anim;
    private AudioSource aud;

    public bool flip;
    private int hitCnt = 0;
    public bool isSpear;
    private SpriteRenderer sr;

    public void Awake(){
        anim = GetComponent<Animator>();
        aud = GetComponent<AudioSource>();
        sr = GetComponent<SpriteRenderer>();
    }

    public void Start()
    {
        Invoke("Destroy", 7f);
    }

    public void SetDamage(float dmg){
        damage = dmg;
    }

    public void SetPierce(int pierce){
        pierceEnemies = pierce;
    }

    public void Destroy(){
        Destroy(gameObject);
    }

    public void DestroyWithDelay(){
        Invoke("Destroy", 2.5f);
    }

    public void PlayHitAnimation(){

        // Arrows spawned with flip set mirror their whole scale once, on the first hit only.
        if(flip && hitCnt == 0){
            transform.localScale = transform.localScale * (-1);
        }
       hitCnt++;
       anim.SetBool("hit", true);
    }
    public void PlayPierceSound(){
        if(!aud.isPlaying){
            // The hit flag is cleared only when no sound is already playing.
            anim.SetBool("hit",false);
            aud.Play();
        }
    }

    public void PlayHitSound(){
        if(!aud.isPlaying){
        aud.Play();
        }
    }
   
}
