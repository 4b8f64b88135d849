using UnityEngine;

/// <summary>
/// Snowfall of the winter level: its particles and, if set, its wind sound.
/// </summary>
public class SnowController : MonoBehaviour
{
    public ParticleSystem snowParticles;
    public AudioSource snowSound;

    public void StartSnow()
    {
        gameObject.SetActive(true);
        snowParticles.Play();
        if (snowSound != null)
        {
            snowSound.Play();
        }
    }

    public void StopSnow()
    {
        snowParticles.Stop();
        if (snowSound != null)
        {
            snowSound.Stop();
        }
    }
}
