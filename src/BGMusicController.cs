/*
 * Switches the background clip by stopping the source, assigning the new clip and playing it.
 */
using UnityEngine;

public class BGMusicController : MonoBehaviour
{
    private AudioSource aud;
    public AudioClip[] musics;

    private void Awake(){
        aud = GetComponent<AudioSource>();
    }

    public void PlayMusic(int ind){
        aud.Stop();
        aud.clip = musics[ind];
        aud.Play();
    }

    public void PlayBossMusic(int waveId){
        aud.Stop();
        // Waves below 60 use clip 4; wave 60 and later use clip 5.
        if(waveId < 60){
            aud.clip = musics[4];
            aud.Play();
        }else{
            aud.clip = musics[5];
            aud.Play();
        }
        
    }
}
