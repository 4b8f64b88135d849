/*
 * Runs a paged encyclopedia popup: each time it is enabled it opens page 4, tab buttons switch
 * pages, and the encyclopedia, exit or call archer input closes it. Closing hides the object,
 * unpauses input and has the game controller restore time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EncyclopediaController : MonoBehaviour
{
    public List<GameObject> pages;
    private Button soldiersBtn;
    private Button buildingsBtn;
    private Button DefenceBtn;
    private Button InfoBtn;
    public PlayerControl inputs;
    public GAMEController gameController;
    private AudioSource aud;
    public AudioClip[] sounds; // 0 = close,  1 = tabturn,   2 = tabhighlight

    private int currentPage;

    private void Awake()
    {
        aud = GetComponent<AudioSource>();
    }

    private void Start()
    {
        aud.PlayOneShot(sounds[0]);
    }

    private void OnEnable()
    {
        SetPage(4);
    }

    private void Update()
    {
        if (inputs.pControls.Encyclopedia.WasPressed || inputs.pControls.Exit.WasPressed || inputs.pControls.CallArcher.WasPressed)
        {
            CancelPopUp();
        }
    }

    /// <summary>
    /// Shows only the page at the given index and hides the rest; an index outside the list hides
    /// every page.
    /// </summary>
    public void SetPage(int page)
    {
        aud.PlayOneShot(sounds[1]);
        for (int i=0; i<pages.Count;i++)
        {
            if (i==page)
            {
                pages[i].SetActive(true);
            }
            else
            {
                pages[i].SetActive(false);
            }
        }
    }


    public void CancelPopUp()
    {
        // The close sound plays through the game controller's source because this object is
        // deactivated on the next line, which would stop its own AudioSource.
        gameController.globalSounds.PlayOneShot(sounds[0]);
        gameObject.SetActive(false);
        inputs.paused = false;
        gameController.NormalTime2();
    }

    public void PlayHighlightSound()
    {
        aud.PlayOneShot(sounds[2]);
    }
}
