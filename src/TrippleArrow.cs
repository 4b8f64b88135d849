using UnityEngine;

/// <summary>
/// Child of the archer boss. With the arched shot the boss moves it 7.5 units ahead, and three
/// arrows fall from it onto that spot. It stays active, since the boss finds it with
/// GetComponentInChildren in Awake.
/// </summary>
public class TrippleArrow : MonoBehaviour
{
    public BossDamageObject2 tArrow;
    public float spacing = 0.8f;
    public float fallSpeed = 12f;

    public void SetXPositionAndEnable(float x)
    {
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
        gameObject.SetActive(true);

        for (int i = -1; i <= 1; i++)
        {
            // Rotated 90 degrees, the arrow (which flies along -x at rotation 0) points down.
            BossDamageObject2 arrow = Instantiate(tArrow, new Vector3(x + i * spacing, transform.position.y,
                transform.position.z), Quaternion.Euler(0f, 0f, 90f));
            arrow.rb.velocity = new Vector2(0f, -fallSpeed);
        }
    }
}
