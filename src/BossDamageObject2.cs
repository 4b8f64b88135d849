/*
 * Drives a boss projectile that deals damage on trigger contact with buildings, soldiers, dogs or
 * the emperor. Rocks keep moving, play the hit animation after 0.3 s and keep their damage for
 * later targets. Other shots stop, attach to soldiers, dogs and the emperor as children, may flip,
 * and drop their damage to 0 after a hit unless notDestroyOnStart is set. Contact with ground runs
 * HitGround, which stops movement and particles and plays the appear sound. The shot is removed by
 * Start's 2.3 s timer or by DestroyWithDelay.
 */
using UnityEngine;
public class BossDamageObject2 : MonoBehaviour
{
    public Rigidbody2D rb;
    public float damage;
    public bool isRock;
    public bool isIce;
    Animator anim;
    AudioSource aud;
    SpriteRenderer sr;
    public AudioClip[] sounds;
    public ParticleSystem particle;
    EmperorController emperor;
    ObjectHealth objHealth;
    public bool flip;
    int flipCnt = 0;
    public bool notDestroyOnStart = false;

    public void Awake()
    {
        anim = GetComponent<Animator>();
        aud = GetComponent<AudioSource>();
        sr = GetComponent<SpriteRenderer>();
    }

    public void Start()
    {
        // The projectile is removed 2.3 s after Start. With notDestroyOnStart set, it stays until
        // DestroyWithDelay is called.
        if (!notDestroyOnStart) Invoke("Destroy", 2.3f);
        if (isRock)
        {
            // Rocks need at least two sounds: index 1 here and index 0 in PlayAppearSound.
            aud.PlayOneShot(sounds[1]);
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("BuildingFrontBox"))
        {
            objHealth = col.GetComponentInChildren<ObjectHealth>();
            // A building already at 0 health takes no damage and starts no animation, yet non-rock
            // shots still have their damage zeroed below.
            if(objHealth.health > 0)
            {
                // When SetHealth returns false, the projectile is destroyed straight away, unless
                // notDestroyOnStart keeps it. The animation and freeze steps below still run in this
                // frame.
                if(!objHealth.SetHealth(damage) && !notDestroyOnStart) Destroy(gameObject);
                if (isRock)
                {
                    Invoke("HitTrue", 0.3f);
                }
                else
                {
                    if (rb != null)
                    {
                        rb.bodyType = RigidbodyType2D.Static;
                        rb.velocity = Vector3.zero;
                    }
                    if (flip) transform.localScale *= -1f;
                    if (anim != null)
                    {
                        try
                        {
                            anim.SetBool("hit", true);
                        }
                        catch { }
                    }
                }
            }
            // Later contacts by the same non-rock shot deal 0 damage; rocks and notDestroyOnStart
            // shots keep full damage for every target.
            if (!isRock && !notDestroyOnStart) damage = 0;
        }
        else if (col.CompareTag("BoxSoldier"))
        {
            if (isRock)
            {
                Invoke("HitTrue", 0.3f);
            }
            else
            {
                if (!isRock)
                {
                    if (rb != null)
                    {
                        rb.bodyType = RigidbodyType2D.Static;
                        // As a child of the hit collider, the stopped shot moves with the soldier.
                        transform.parent = col.transform;
                        rb.velocity = Vector3.zero;
                    }
                    // flipCnt allows one flip against soldiers and dogs, while building and
                    // emperor hits flip every time.
                    if (flip && flipCnt == 0)
                    {
                        flipCnt++;
                        transform.localScale *= -1f;
                    }
                    if (anim != null)
                    {
                        try { anim.SetBool("hit", true); } catch { }
                    }
                }
            }
            Soldier soldier = col.gameObject.GetComponentInParent<Soldier>();
            soldier.Hitted(damage);
            // Rocks bypass defense through TakeDamageIgnoringDefense; Hitted receives the same
            // damage value either way.
            if (isRock) soldier.TakeDamageIgnoringDefense(damage);
            else soldier.TakeDamage(damage);
            // Ice shots freeze the soldier even when an earlier hit has already zeroed their
            // damage.
            if (isIce) soldier.Freeze();
            if (!isRock && !notDestroyOnStart) damage = 0;
        }
        else if (col.CompareTag("BoxDog"))
        {
            if (isRock)
            {
                Invoke("HitTrue", 0.3f);
            }
            else
            {
                if (rb != null)
                {
                    rb.bodyType = RigidbodyType2D.Static;
                    transform.parent = col.transform;
                    rb.velocity = Vector3.zero;
                }
                if (flip && flipCnt == 0)
                {
                    flipCnt++;
                    transform.localScale *= -1f;
                }
                if (anim != null) anim.SetBool("hit", true);
            }
            DogController dog = col.gameObject.GetComponentInParent<DogController>();
            dog.Hitted(damage);
            dog.TakeDamage(damage);
            if (!isRock && !notDestroyOnStart) damage = 0;
        }
        else if (col.CompareTag("Emperor"))
        {
            if (isRock)
            {
                Invoke("HitTrue", 0.3f);
            }
            else
            {
                if (rb != null)
                {
                    rb.bodyType = RigidbodyType2D.Static;
                    transform.parent = col.transform;
                    rb.velocity = Vector3.zero;
                }
                if (flip) transform.localScale *= -1f;
                if (anim != null) anim.SetBool("hit", true);
            }
            emperor = col.gameObject.GetComponent<EmperorController>();
            // For the emperor, Freeze runs before the damage call.
            if( isIce) emperor.Freeze();
            emperor.MakeEmperorDamage(damage);
            if (!isRock && !notDestroyOnStart) damage = 0;
        }
        if (col.CompareTag("ground"))
        {
            // HitGround runs after 0.02 s and needs rb, particle and anim to be set.
            try { Invoke("HitGround", 0.02f); } catch { }
        }
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }
    public void DestroyWithDelay()
    {
        // Schedules removal 2.5 s after this call; with notDestroyOnStart set, this is the only
        // timer.
        Invoke("Destroy", 2.5f);
    }
    public void PlayAppearSound()
    {
        aud.PlayOneShot(sounds[0]);
    }
    public void HitTrue()
    {
        anim.SetBool("hit", true);
    }
    public void HitGround()
    {
        rb.velocity = Vector3.zero;
        particle.Stop();
        anim.SetBool("hit", true);
        PlayAppearSound();
    }
}
