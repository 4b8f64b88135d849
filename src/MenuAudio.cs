/*
 * Keeps a single menu music player alive across scene loads. When IntroAudioC's first clip is not
 * playing, the first MenuAudio to wake becomes the instance, keeps its root object with
 * DontDestroyOnLoad and starts aud1. Any later duplicate destroys its whole root instead. While
 * that intro clip is playing, the instance is neither registered nor preserved.
 */
using UnityEngine;

public class MenuAudio : MonoBehaviour
{
    private static MenuAudio _instance = null;

    public static MenuAudio Instance
    {
        get { return _instance; }
    }

    private IntroAudioC soundController;

    public AudioSource aud1;

    private void Awake()
    {
        soundController = FindObjectOfType<IntroAudioC>();

        try
        {
            if (!soundController.audios[0].isPlaying)
            {
                if (_instance != null && _instance != this)
                {
                    Destroy(transform.root.gameObject);
                    return;
                }
                _instance = this;
                DontDestroyOnLoad(transform.root.gameObject);
                if (!aud1.isPlaying)
                {
                    aud1.Play();
                }
            }
        }
        catch
        {
            // Reached when no IntroAudioC exists or its audios array has no element 0. In that
            // case it takes the same singleton path as when the intro is silent.
            if (_instance != null && _instance != this)
            {
                Destroy(transform.root.gameObject);
                return;
            }
            _instance = this;
            DontDestroyOnLoad(transform.root.gameObject);
            if (!aud1.isPlaying)
            {
                aud1.Play();
            }
        }
    }
}
