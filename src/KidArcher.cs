/*
 * Runs an archer that waits for an enemy to enter its circular trigger, whose radius is set to
 * range in Awake, and then attacks that one enemy until it is gone. OnTriggerEnter2D locks onto
 * the first enemy and turns the attack animation on. ShootArrow schedules CreateArrowAndShoot
 * after shootTime. Both methods check the target again. When the target is missing or has no
 * health left, they shrink the trigger to zero, stop the attack and restore the radius a few
 * seconds later.
 */
using UnityEngine;

public class KidArcher : MonoBehaviour
{
    public GameObject arrowObj;
    public Arrow rock;
    public float range;

    public CircleCollider2D mCollider;

    public EnemyController fightEnemy;

    private AudioSource aud;
    
    private Animator anim;

    public float shootTime;

    void Awake()
    {
        aud = GetComponent<AudioSource>();
        anim = GetComponent<Animator>();
        mCollider = GetComponent<CircleCollider2D>();
        mCollider.radius = range;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The null check keeps the archer on a single target, so other enemies that enter while it
        // is locked on are ignored.
        if (collision.CompareTag("Enemy") && fightEnemy == null)
        {
            fightEnemy = collision.GetComponent<EnemyController>();
            Attacking();
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        // Only the current target leaving clears fightEnemy.
        if (collision.CompareTag("Enemy") && collision.GetComponent<EnemyController>() == fightEnemy)
        {
            fightEnemy = null;
        }
    }

    public void Attacking()
    {
        anim.SetBool("attack", true);
    }

    public void ShootArrow()
    {
        if (fightEnemy != null)
        {
            if (fightEnemy.health > 0)
            {
                Invoke("CreateArrowAndShoot", shootTime);
            }
            else
            {
                // The radius collapses to zero and comes back through RestoreRange after 2
                // seconds. This lets enemies still standing in range be detected again by
                // OnTriggerEnter2D.
                mCollider.radius = 0;
                anim.SetBool("attack", false);
                fightEnemy = null;
                Invoke("RestoreRange", 2);
            }
        }
        else
        {
            mCollider.radius = 0;
            anim.SetBool("attack", false);
            // Without a target the radius comes back after 1 second instead of 2.
            Invoke("RestoreRange", 1);
        }
    }

    public void RestoreRange()
    {
        mCollider.radius = range;
    }

    private void CreateArrowAndShoot()
    {
        if (fightEnemy != null)
        {
            if (fightEnemy.health > 0)
            {
                // Aims at the enemy's x position but at a fixed height of 1.62 rather than its
                // actual y. Because the direction is normalized and then scaled by 10, the arrow
                // always travels at 10 units per second.
                Vector3 diff = (new Vector3(fightEnemy.transform.position.x, 1.62f, 0) - transform.position).normalized;
                
                
                Arrow arrowClone;
                arrowClone = Instantiate(rock, arrowObj.transform.position, transform.rotation);
                arrowClone.rb.velocity = new Vector2(diff.x * 10, diff.y * 10);
                aud.Play();

                // Each arrow clone is destroyed at the latest 10 seconds after it is spawned.
                Destroy(arrowClone.gameObject, 10);
            }
            else
            {
                mCollider.radius = 0;
                anim.SetBool("attack", false);
                fightEnemy = null;
                Invoke("RestoreRange", 2);
            }
        }
        else
        {
            mCollider.radius = 0;
            anim.SetBool("attack", false);
            fightEnemy = null;
            Invoke("RestoreRange", 2);
        }
    }

}
