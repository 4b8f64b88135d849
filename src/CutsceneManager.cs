/*
 * Runs a cutscene: its audio starts on Awake, and buttons either return to the main menu or show a
 * loading screen and, 0.4 s later, start an async load of the gameplay scene. Cutscene number 3
 * picks the winter level; any other number picks the regular one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class CutsceneManager : MonoBehaviour
{
    public AudioSource aud;
    public AudioSource aud2;
    public bool skipAvailable;
    public AudioClip[] sounds;
    public GameObject loadingScreen;
    public int cutsceneNum;
    void Awake()
    {
        aud = GetComponent<AudioSource>();
        // Both fields get the first AudioSource on this object, so the cutscene music and the
        // indexed sounds share one source.
        aud2 = GetComponent<AudioSource>();
        PlaySound();
    }

    public void PlaySound()
    {
        aud.Play();
    }

    public void PlaySoundInd(int index)
    {
        aud2.PlayOneShot(sounds[index]);
    }

    public void GoToMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void LoadGame()
    {
        loadingScreen.SetActive(true);
        if (cutsceneNum == 3)
        {
            // winter world
            Invoke("LoadAsyncWinter", 0.4f);
        }
        else
        {
            Invoke("LoadAsync", 0.4f);
        }
        
    }

    public void LoadAsync()
    {
        SceneManager.LoadSceneAsync("Level");
    }

    public void LoadAsyncWinter()
    {
        SceneManager.LoadSceneAsync("LevelWinter");
    }
}
