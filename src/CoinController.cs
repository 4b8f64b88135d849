/*
 * A coin pickup. When the player touches it, it plays its sound and is pushed up and to the left
 * at a fixed velocity every physics step. When it then reaches an object tagged CoinGainObject, it
 * credits five coins through GAMEController.GainCoins and destroys itself.
 */
using UnityEngine;

public class CoinController : MonoBehaviour
{
    private GAMEController gamecontroller;

    public AudioSource aud;
    public GameObject gainCoinObj;

    private Rigidbody2D rb;
    public bool gained;

    private void Awake()
    {
        gamecontroller = FindObjectOfType<GAMEController>();
        rb = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        if (gained)
        {
            // Velocity is reapplied every physics step, so gravity or collisions cannot slow the
            // coin's flight.
            rb.velocity = new Vector2(-15f, 15f);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            aud.Play();
            gained = true;
        }

        if (collision.CompareTag("CoinGainObject"))
        {
            gamecontroller.GainCoins(5, false);
            Destroy(gameObject);
        }
    }
}
