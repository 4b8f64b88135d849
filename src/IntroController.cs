/*
 * Intro screen that goes to the main menu once any key has been held for 1.3 seconds, counted only
 * after a 1 second countdown. On skip it stops the hold-prompt audio on the intro audio object
 * first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroController : MonoBehaviour
{
    private const float timeToHold = 1.3f;

    private float holdTimer;

    public IntroAudioC soundControl;

    public float countdown = 1;

    // Update is called once per frame
    void Update()
    {
        countdown -= Time.deltaTime;

        if (Input.anyKey && countdown <= 0)
        {
            // holdTimer is not reset when keys are released, so holds add up: 0.8 s, a release,
            // then 0.5 s more skips the intro.
            holdTimer += Time.deltaTime;
            if (holdTimer >= timeToHold)
            {
                holdTimer -= timeToHold;
                soundControl.StopAudioClip(1);
                GoToMainMenu();
            }
        }
    }
    public void GoToMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void ContinueWithIntro()
    {
        // Activating this object is what starts Update, and with it the countdown.
        gameObject.SetActive(true);
    }
}
