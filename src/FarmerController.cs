/*
 * Drives a farmer through a small state machine held in goTrain. State 0 wanders around the spawn
 * point. States 1 and 2 walk to a barracks or archery spot, then destroy the farmer and ask that
 * building to train a unit. State 3 walks to a damaged wall, and state 4 stands repairing it. The
 * public Go* methods set a target and a state, FixedUpdate moves the farmer each physics step, and
 * StopRepairing returns it to wandering. Each method that clears objHealth first decrements that
 * wall's repairVillagersCnt.
 */
using UnityEngine;

public class FarmerController : MonoBehaviour
{
    private Rigidbody2D rb;
    private Animator anim;
    private SpriteRenderer sp;
    private Vector3 destination;
    /// <summary>
    /// Captured in Awake as the spawn position; wandering stays centred on its x.
    /// </summary>
    private Vector3 housePosition;
    private Vector3 localScale;
    private Vector3 barracksPosition;
    private Vector3 archeryPosition;
    Vector3 wallVector;

    public ObjectHealth objHealth;


    public int typeId = 1;
    public float speed = 1;
    private bool moving = true;
    private bool flipLeft;

    /// <summary>
    /// 0 wander, 1 to barracks, 2 to archery, 3 walking to a wall, 4 repairing.
    /// </summary>
    public int goTrain;
    public bool repairing;


    BarracksController barracks;
    ArcheryController archery;

    public int fromHouse;
    /// <summary>
    /// Set by FlipControl: negative when the target lies to the right, positive otherwise.
    /// GoRepairWall uses it so the farmer stops on its own side of the wall.
    /// </summary>
    float randomNum;

    public GameObject walkDust;

    private void Awake()
    {
        barracks = FindObjectOfType<BarracksController>();
        archery = FindObjectOfType<ArcheryController>();
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
        housePosition = transform.position;
        sp = GetComponent<SpriteRenderer>();
        localScale = transform.localScale;
        walkDust.SetActive(true);
        ResetDestination();
    }

    private void FixedUpdate()
    {
        float moveStep = speed * Time.deltaTime;

        if (goTrain == 0)
        {
            transform.position = Vector3.MoveTowards(transform.position, destination, moveStep);
            // MoveTowards lands exactly on the target once it is within one step, so exact
            // equality detects arrival.
            if (transform.position.x == destination.x)
            {
                ResetDestination();
            }
        }

        if (goTrain == 1)
        {
            transform.position = Vector3.MoveTowards(transform.position, barracksPosition, moveStep * 2.3f);
            if (transform.position.x == barracksPosition.x)
            {
                // Destroy takes effect at the end of the frame, so the training call below still
                // runs.
                Destroy(gameObject);
                barracks.TrainSoldier();
            }
        }

        if (goTrain == 2)
        {
            transform.position = Vector3.MoveTowards(transform.position, archeryPosition, moveStep * 2);
            if (transform.position.x == archeryPosition.x)
            {
                Destroy(gameObject);
                archery.TrainArcher();
            }
        }

        //GoRepair wall
        if (goTrain == 3 && objHealth != null)
        {
            transform.position = Vector3.MoveTowards(transform.position, wallVector, moveStep * 2);
            // If the wall is already fixed before the farmer arrives, the errand ends at once.
            if (objHealth.isWallDamaged())
            {
                if (transform.position.x == wallVector.x)
                {
                    repairing = true;
                    // FixedUpdate has no branch for state 4, so the farmer stays put until
                    // StopRepairing or a training call changes goTrain.
                    goTrain = 4;
                    anim.SetBool("repair", true);
                    Invoke("HideDust", 0.2f);
                }
            }
            else
            {
                //if already repaired by others
                // StopRepairing takes this farmer off the wall's repairer count.
                StopRepairing();
            }

        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("shadow"))
        {
            // Tints the farmer slightly grey while it overlaps a shadow trigger.
            sp.material.color = new Color(0.910f, 0.910f, 0.910f);
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("shadow"))
        {
            sp.material.color = Color.white;
        }
    }

    void ResetDestination()
    {
        // Picks a random x up to 7 units either side of the house; y is fixed at the ground height
        // 0.75.
        destination = new Vector3(Random.Range(housePosition.x - 7, housePosition.x + 7), 0.75f, 0);
        FlipControl(destination.x);
    }
    public void GoTrainSoldier(Vector3 barrackPos)
    {
        anim.SetBool("repair", false);
        FlipControl(barrackPos.x);
        anim.speed = 1.5f;
        barracksPosition = barrackPos;
        goTrain = 1;
        if (objHealth != null)
        {
            objHealth.repairVillagersCnt--;
            objHealth = null;
        }

        walkDust.SetActive(true);
    }
    public void GoTrainArcher(Vector3 archeryPos)
    {
        anim.SetBool("repair", false);
        FlipControl(archeryPos.x);
        anim.speed = 1.5f;
        archeryPosition = archeryPos;
        goTrain = 2;
        if (objHealth != null)
        {
            objHealth.repairVillagersCnt--;
            objHealth = null;
        }
        walkDust.SetActive(true);
    }

    /// <summary>
    /// flipLeft records the current facing, so the x scale is mirrored only when the facing
    /// actually changes. Calling this repeatedly with the same side leaves the sprite alone.
    /// </summary>
    public void FlipControl(float x)
    {
        if (transform.position.x < x)
        {

            randomNum = Random.Range(-1f, -0.6f);
            if (flipLeft)
                transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);

            flipLeft = false;
        }
        else
        {
            randomNum = Random.Range(0.6f, 1f);
            if (!flipLeft)
                transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
            flipLeft = true;
        }
    }


    public void GoRepairWall(WallController wall)
    {
        // Farmers already heading off to train ignore repair orders.
        if (wall != null && goTrain != 1 && goTrain != 2)
        {
            // A farmer sent on from another wall leaves that wall's repairer count.
            if (objHealth != null)
            {
                objHealth.repairVillagersCnt--;
            }
            wall.objHealth.repairVillagersCnt++;
            objHealth = wall.GetComponentInChildren<ObjectHealth>();
            FlipControl(wall.transform.position.x);
            anim.speed = 1.5f;

            // Example: a wall at x=10 with level 4, approached from the left with randomNum -0.8,
            // gives 10 + (-0.8 × 4 / 2) = 8.4.
            wallVector = new Vector3(wall.transform.position.x + randomNum * wall.level / 2f, 0.75f, 0);
            goTrain = 3;
            walkDust.SetActive(true);
        }
    }
    /// <summary>
    /// Calls SetRepair on the held wall. When it returns false, the repair is treated as finished
    /// and the farmer goes back to wandering.
    /// </summary>
    public void Repair()
    {
        if (objHealth != null)
        {
            if (!objHealth.SetRepair())
            {
                // repair is finished
                StopRepairing();
            }
        }

    }

    public void StopRepairing()
    {
        // objHealth is held only while the farmer counts among the wall's repairers.
        if (objHealth != null)
        {
            objHealth.repairVillagersCnt--;
            objHealth = null;
        }
        anim.SetBool("repair", false);
        repairing = false;
        goTrain = 0;
        ResetDestination();
        walkDust.SetActive(true);

    }
    /// <summary>
    /// Invoked 0.2 s after repairing starts, hiding the walking dust while the farmer stands still.
    /// </summary>
    public void HideDust()
    {
        walkDust.SetActive(false);
    }
}
