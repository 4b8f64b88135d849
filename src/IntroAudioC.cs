/*
 * Keeps one intro audio object alive across scene loads: the first instance registers itself and
 * survives loads, and any later copy destroys its own GameObject. The audios array is filled from
 * this object's AudioSources before that check.
 */
using UnityEngine;

public class IntroAudioC : MonoBehaviour
{
    private static IntroAudioC instance = null;
    /// <summary> 0 - Skip Text UI 
    /// 1 - Keep holding text UI 
    /// </summary>
    public AudioSource[] audios;

    public static IntroAudioC Instance { get { return instance; } }

    void Awake()
    {
        audios = GetComponents<AudioSource>();
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);

            return;
        }
        else
        {
            instance = this;
        }
        DontDestroyOnLoad(this.gameObject);
    }

    public void StopAudioClip(int index)
    {
        audios[index].Stop();
    }
}
