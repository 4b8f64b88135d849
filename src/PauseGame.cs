/*
 * Handles the pause menu. Each frame, Exit or CallArcher resumes the game and Build quits to
 * MainMenu. Resuming clears inputs.paused, calls gameController.NormalTime2 and hides this object
 * 0.1 seconds later.
 */
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseGame : MonoBehaviour
{
    private AudioSource aud;

    public AudioClip[] sounds;

    public PlayerControl inputs;
    public Button resumeBtn;

    public GAMEController gameController;

    private void OnBecameVisible()
    {
        // Puts controller selection on the resume button whenever the menu is rendered.
        resumeBtn.Select();
    }
    private void Awake()
    {
        aud = GetComponent<AudioSource>();
    }



    private void Update()
    {

        if (inputs.pControls.Exit.WasPressed || inputs.pControls.CallArcher.WasPressed)
        {
            CancelPopup();
        }

        if (inputs.pControls.Build.WasPressed)
        {
            QuitGametoMenu();
        }
    }

    public void CancelPopup()
    {
        aud.PlayOneShot(sounds[1]);
        Invoke("HideThisObject", 0.1f);
        inputs.paused = false;
        gameController.NormalTime2();
    }

    public void QuitGametoMenu()
    {
        aud.PlayOneShot(sounds[1]);
        SceneManager.LoadScene("MainMenu");
        // The time scale is reset after the load is requested, and LoadScene finishes on a later
        // frame, so MainMenu starts at normal speed.
        Time.timeScale = 1;
    }

    public void PlayHighlightSound()
    {
        aud.PlayOneShot(sounds[0]);
    }

    private void HideThisObject()
    {
        gameObject.SetActive(false);
    }
}
