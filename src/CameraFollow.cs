using UnityEngine;

public class CameraFollow : MonoBehaviour
{

    public float xMargin = 1.0f;        // Distance in the x axis the player can move before the camera follows.
    public float xSmooth = 1.4f;        // How smoothly the camera catches up with it's target movement in the x axis.
    public float ySmooth = 1.4f;        // How smoothly the camera catches up with it's target movement in the y axis.
    public Vector2 maxXAndY;            // The maximum x and y coordinates the camera can have.
    public Vector2 minXAndY;            // The minimum x and y coordinates the camera can have.

    private Transform player;           // Reference to the player's transform.
    private Transform finishLevel;

    private float targetY;

    void Awake()
    {
        // Setting up the reference.
        player = FindObjectOfType<PlayerControl>().transform;
        // A GameObject named "finish_level" must exist in the scene, or reading .transform throws.
        finishLevel = GameObject.Find("finish_level").transform;
        // The vertical position stays at the camera's starting height.
        targetY = transform.position.y;
    }


    bool CheckXMargin()
    {
        // Returns true if the distance between the camera and the player in the x axis is greater than the x margin.
        return Mathf.Abs(transform.position.x - player.position.x) > xMargin;
    }

    void Update()
    {
        TrackPlayer();
    }

    void TrackPlayer()
    {
        float targetX = transform.position.x;


        if (CheckXMargin())
            targetX = Mathf.Lerp(transform.position.x, player.position.x, xSmooth * Time.deltaTime);

        // The right limit sits 5 units left of finish_level. For example, a finish at x 120 gives
        // a limit of 115.
        targetX = Mathf.Clamp(targetX, minXAndY.x, finishLevel.position.x - 5);

        transform.position = new Vector3(targetX, targetY, transform.position.z);
    }
}
