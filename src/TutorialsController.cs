using UnityEngine;

/// <summary>
/// Tutorial popup. It starts inactive; the caller activates it and calls ShowTutorial, which shows
/// pages[id] alone and pauses the game. Exit or Call Archer (the gamepad's back button), or a
/// button calling CloseTutorial, hides it and ends the pause, as the other popups do.
/// </summary>
public class TutorialsController : MonoBehaviour
{
    public GameObject[] pages;
    public PlayerControl inputs;
    public GAMEController gameController;

    public void ShowTutorial(int id)
    {
        gameObject.SetActive(true);
        for (int i = 0; i < pages.Length; i++)
        {
            if (pages[i] != null)
            {
                pages[i].SetActive(i == id);
            }
        }
        inputs.paused = true;
        Time.timeScale = 0f;
    }

    private void Update()
    {
        if (inputs.pControls.Exit.WasPressed || inputs.pControls.CallArcher.WasPressed)
        {
            CloseTutorial();
        }
    }

    public void CloseTutorial()
    {
        gameObject.SetActive(false);
        inputs.paused = false;
        gameController.NormalTime2();
    }
}
