using UnityEngine;

/// <summary>
/// Base of the player's troops (InfantryController, ArcherController, GladiatorController).
/// action: 1 walking to destination, 2 standing, 3 attacking.
/// </summary>
public class Soldier : MonoBehaviour
{
    public float health;
    public float maxHealth;
    public float baseHealth;
    public float damage;
    public float baseDamage;
    public float defense;
    public float baseDefense;
    public float speed;
    public float rSpeed;

    public int action;
    public int level;
    public int balistaPos;
    public int typeId;

    public Animator anim;
    public SpriteRenderer sp;
    public Rigidbody2D rb;
    public GameObject dust;
    public Vector3 destination;
    public bool flipLeft;

    public virtual void Attacking()
    {
    }

    public virtual void ReturnColor()
    {
    }

    public virtual void TakeDamage(float dmg)
    {
    }

    public virtual void TakeDamageIgnoringDefense(float dmg)
    {
    }

    public virtual void Hitted(float admg)
    {
    }

    public virtual void HittedWithDamage(float admg)
    {
    }

    public virtual void Highlight()
    {
    }

    public virtual void SetTypeId()
    {
    }

    /// <summary>
    /// Sent by the hero: the soldier leaves its fight or post and walks to defPos.
    /// </summary>
    public virtual void CallSoldier(Vector3 defPos)
    {
        anim.SetBool("attacking", false);
        GoToDestination2(defPos.x + Random.Range(-1f, 1f));
    }

    public virtual void Freeze()
    {
    }

    public virtual void UnFreeze()
    {
    }

    public virtual void RotateWheels()
    {
    }

    public virtual void StopRotateWheels()
    {
    }

    /// <summary>
    /// Walks toward destination at speed while action is 1; on arrival it stands (action 2).
    /// </summary>
    void Update()
    {
        if (action != 1 || health <= 0)
        {
            return;
        }
        transform.position = Vector3.MoveTowards(transform.position, new Vector3(destination.x, transform.position.y, transform.position.z), speed * Time.deltaTime);
        if (level == 3)
        {
            RotateWheels();
        }
        if (transform.position.x == destination.x)
        {
            action = 2;
            speed = 0;
            anim.SetBool("walking", false);
            dust.SetActive(false);
            if (level == 3)
            {
                StopRotateWheels();
            }
        }
    }

    /// <summary>
    /// flipLeft records whether the soldier faces left (localScale.x negated); it turns only when
    /// the side of x changes.
    /// </summary>
    public void FlipControl(float x)
    {
        if (x < transform.position.x)
        {
            if (!flipLeft)
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
            }
            flipLeft = true;
        }
        else
        {
            if (flipLeft)
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
            }
            flipLeft = false;
        }
    }

    /// <summary>
    /// The caller has already taken the soldier off GAMEController's lists: it plays its death and
    /// is removed when the clip ends.
    /// </summary>
    public void KillSoldier()
    {
        action = 0;
        anim.SetBool("die", true);
        Destroy(gameObject, 1f);
    }

    /// <summary>
    /// Its post: a place between the two inner walls, which hold the emperor.
    /// </summary>
    public void ResetDestination()
    {
        GAMEController gameController = FindObjectOfType<GAMEController>();
        GoToDestination2(Random.Range(gameController.walls[1].transform.position.x + 1f, gameController.walls[2].transform.position.x - 1f));
    }

    public void SetPreviousAction(int previousAction)
    {
        action = previousAction;
    }

    public void GoToDestination2(float x)
    {
        destination = new Vector3(x, transform.position.y, 0);
        FlipControl(destination.x);
        anim.SetBool("walking", true);
        if (dust != null)
        {
            dust.SetActive(true);
        }
        speed = rSpeed;
        action = 1;
    }
}
