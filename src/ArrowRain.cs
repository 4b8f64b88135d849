/*
 * Shows a particle arrow rain at a given position. CallArrowRain moves and enables it with sound
 * and full emission, and turns on the damage object 0.66 s later. SetEmission ends the rain.
 */
using UnityEngine;

public class ArrowRain : MonoBehaviour
{
    public ParticleSystem ps1;
    public ParticleSystem.EmissionModule emission1;
    public float startEmission1 = 30f;
    private AudioSource aud;
    public GameObject damageObj;
    private Transform trans;

    private void Awake(){
        aud = GetComponent<AudioSource>();
        emission1 = ps1.emission;
        emission1.rateOverTime = startEmission1;
    }

    public void CallArrowRain(Vector3 pos){
        Invoke("ShowDamageObj", 0.66f);
        transform.position = pos;
        gameObject.SetActive(true);
        aud.Play();
        // Puts back the rate that SetEmission set to zero, so the same object can be reused.
        emission1.rateOverTime = startEmission1;
    }

    public void SetEmission(){
        // Damage and new arrows stop at once; the object hides 3 s later so falling particles can
        // finish.
        HideDamageObj();
        emission1.rateOverTime = 0f;
        Invoke("HideParticle",3f);
    }

    private void HideParticle(){
        gameObject.SetActive(false);
    }

    public void ShowDamageObj(){
        damageObj.SetActive(true);
    }

    public void HideDamageObj(){
        damageObj.SetActive(false);
    }
}
