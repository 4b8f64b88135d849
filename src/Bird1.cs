/*
 * Moves an object sideways by horSpeed on each physics step while it bobs on a sine of real time.
 */
using UnityEngine;

public class Bird1 : MonoBehaviour
{
    public float horSpeed;
    public float verSpeed;
    public float ampl;
    private Vector3 tempPosition;

    private void Start(){
        tempPosition = transform.position;
    }

    private void FixedUpdate()
    {
        tempPosition.x += horSpeed;
        // The height is absolute, so the starting y is replaced from the first step.
        tempPosition.y = Mathf.Sin(Time.realtimeSinceStartup * verSpeed)*ampl;
        transform.position = tempPosition;
    }
}
