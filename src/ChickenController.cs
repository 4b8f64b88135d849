/*
 * Moves a chicken about. A walking chicken picks a random x target, walks there in FixedUpdate,
 * idles 2 to 5 seconds and then picks again, flipping its sprite to face the way it travels. A
 * chicken with pecking set never walks and only plays its idle animation at a random slower speed.
 */
using UnityEngine;

public class ChickenController : MonoBehaviour
{
    private Rigidbody2D rb;
    private Animator anim;
    private SpriteRenderer sp;
    private float speedS = 0.65f;
    private float speed = 0.65f;
    private Vector3 destination;
    private Vector3 localScale;
    private bool moving = true;
    private bool flipLeft = false;
    private float randomSec;
    public bool pecking = false;

    void Awake()
    {
        // pecking must already be set when Awake runs; the rigidbody and destination are set up
        // only for walkers.
        if (!pecking)
        {
            anim = GetComponent<Animator>();
            anim.SetBool("walk", true);
            rb = GetComponent<Rigidbody2D>();
            localScale = transform.localScale;
            ResetDestination();
        }
        else
        {
            moving = false;
            anim = GetComponent<Animator>();
            anim.SetBool("walk", false);
            anim.speed = Random.Range(0.2f, 0.4f);
        }
    }

    void FixedUpdate()
    {
        if (moving)
        {
            float step = speed * Time.deltaTime; // calculate distance to move
            transform.position = Vector3.MoveTowards(transform.position, destination, step);

            // Only x is compared; MoveTowards lands exactly on the target once the remaining
            // distance fits within one step.
            if (transform.position.x == destination.x)
            {
                moving = false;
                speed = 0;
                anim.SetBool("walk", false);

                randomSec = Random.Range(2f, 5f);
                Invoke("ResetDestination", randomSec);
            }
        }
    }

    void ResetDestination()
    {
        anim.SetBool("walk", true);
        moving = true;
        speed = speedS;
        // Targets lie between x 14 and 24, at a fixed height of 0.9.
        destination = new Vector3(Random.Range(14, 24f), .9f, 0);
        FlipControl(destination.x);
    }

    public void FlipControl(float x)
    {
        // flipLeft records the current mirroring, so the scale is negated only when the direction
        // changes.
        if (transform.position.x < x)
        {
            if (!flipLeft)
            {
                transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
            }
            flipLeft = true;
        }
        else
        {
            if (flipLeft)
            {
                transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
            }
            flipLeft = false;
        }
    }
}
