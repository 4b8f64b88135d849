/*
 * An eagle strike effect. CallEagles activates the object, starts its sound, resets the emission
 * rates of four particle systems and records every EnemyController in the scene. One second later
 * it deals the given damage to each recorded enemy. SetEmission is public and not called here; it
 * deactivates the object four seconds after it is called.
 */
using UnityEngine;

public class EaglesController : MonoBehaviour
{
    public ParticleSystem ps1;
    public ParticleSystem ps2;
    public ParticleSystem ps3;
    public ParticleSystem ps4;
    /// <summary>
    /// The modules are cached in Awake; setting rateOverTime on them changes their particle systems
    /// directly.
    /// </summary>
    public ParticleSystem.EmissionModule emission1;
    public ParticleSystem.EmissionModule emission2;
    public ParticleSystem.EmissionModule smoke1;
    public ParticleSystem.EmissionModule smoke2;

    private AudioSource aud;
    private EnemyController[] allEnemies;
    private float dmg;

    public float startEmission1 = 17f;
    public float startEmissionSmoke = 100f;

    private void Awake()
    {
        aud = GetComponent<AudioSource>();
        emission1 = ps1.emission;
        emission2 = ps2.emission;
        smoke1 = ps3.emission;
        smoke2 = ps4.emission;
    }

    public void CallEagles(float damage)
    {
        gameObject.SetActive(true);
        aud.Play();
        emission1.rateOverTime = startEmission1;
        emission2.rateOverTime = startEmission1;
        smoke1.rateOverTime = startEmissionSmoke;
        smoke2.rateOverTime = startEmissionSmoke;
        // Enemies spawned during the one-second delay are not in this list and take no damage.
        allEnemies = FindObjectsOfType<EnemyController>();
        dmg = damage;
        Invoke("MakeDamage", 1f);
    }

    public void SetEmission()
    {
        Invoke("HideParticle", 4f);
    }

    private void HideParticle()
    {
        gameObject.SetActive(false);
    }

    public void MakeDamage()
    {
        try
        {
            if (allEnemies.Length > 0)
            {
                foreach (EnemyController enemy in allEnemies)
                {
                    enemy.TakeDamage(dmg);
                }
            }
        }
        catch {}
    }
}
