using UnityEngine;

/// <summary>
/// The rain of the boss waves: its particles and, if set, its loop sound.
/// </summary>
public class RainController : MonoBehaviour
{
    public ParticleSystem rainParticles;
    public AudioSource rainSound;

    public void StartRain()
    {
        gameObject.SetActive(true);
        rainParticles.Play();
        if (rainSound != null)
        {
            rainSound.Play();
        }
    }

    public void StopRain()
    {
        rainParticles.Stop();
        if (rainSound != null)
        {
            rainSound.Stop();
        }
    }
}
