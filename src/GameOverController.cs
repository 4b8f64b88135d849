/*
 * Game over screen: two audio sources start on Start, and the button handlers play a click or
 * hover clip through the third before returning to the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverController : MonoBehaviour
{
    public AudioSource aud1;
    public AudioSource aud2;
    public AudioSource aud3;
    public AudioClip[] sounds; // SFX1 = clickButton, SFX2 = hover

    private void Start()
    {
        aud1.Play();
        aud2.Play();
    }

    public void GoToMainMenu()
    {
        aud3.PlayOneShot(sounds[0]);
        SceneManager.LoadScene("MainMenu");
    }

    public void HighlightSound()
    {
        aud3.PlayOneShot(sounds[1]);
    }
}
