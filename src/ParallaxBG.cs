/*
 * Shifts this background horizontally by parallaxSpeed times the camera's x movement each frame,
 * but only while the camera's x is at least 8.3 and below 32.3.
 */
using UnityEngine;

public class ParallaxBG : MonoBehaviour
{

    private Transform cameraTransform;

    public float parallaxSpeed;
   
    private float lastCameraX;
    private float viewZone = 15;

    // Start is called before the first frame update
    void Start()
    {
       
        cameraTransform = Camera.main.transform;
    }

    // Update is called once per frame
    void Update()
    {
       
        // lastCameraX starts at 0, so the first frame's deltaX equals the camera's whole x
        // position.
        float deltaX = cameraTransform.position.x - lastCameraX;

        lastCameraX = cameraTransform.position.x;
        if (lastCameraX >= 8.3 && lastCameraX < 32.3)
        {
            transform.position += Vector3.right * (deltaX * parallaxSpeed);
        }
    }
}
