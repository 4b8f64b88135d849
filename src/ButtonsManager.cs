/*
 * Drives the main menu: starting a game, a quit popup, and a settings panel for resolution,
 * quality and fullscreen. Start fills the resolution dropdown from the screen's supported modes
 * and syncs both dropdowns with the current state. The dropdown and toggle callbacks only store
 * pending choices. ConfirmSettings applies them and records them as the applied state, while
 * CancelSettings puts the controls back. Opening the popup or panel sets the time scale to zero,
 * and closing sets it to one. Sounds come from the sounds array: index 0 for highlight and toggle,
 * index 1 for button clicks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonsManager : MonoBehaviour
{
    public AudioSource aud;

    public GameObject quitPopup;
    public GameObject settings;
    /// <summary>
    /// Pending choices written by the UI callbacks and applied only by ConfirmSettings.
    /// </summary>
    private int qualityInd = 4;
    private bool isFullscreenInd = true;
    public Dropdown qualityDropdown;
    public Dropdown resolutionDropdown;
    public Toggle fullscreen;
    Resolution[] resolutions;
    int resolutionInd;
    /// <summary>
    /// The last applied resolution index and quality level, used by CancelSettings to reset the
    /// controls.
    /// </summary>
    private int currentRes;
    private int currQuality;
    private bool currFullscreen;
    /// <summary>
    /// While the quit popup is open, hover sounds are silenced.
    /// </summary>
    private bool isPopupOpened = false;

    public AudioClip[] sounds;

    EventSystem m_EventSystem;

    public Button startBtn;
    public Button quitYesBtn;
    public Button confirmSettingsBtn;

    // Start is called before the first frame update
    void Start()
    {
        isFullscreenInd = Screen.fullScreen;
        resolutions = Screen.resolutions;

        resolutionDropdown.ClearOptions();

        List<string> options = new List<string>();
        currentRes = 0;
        for (int i = 0; i < resolutions.Length; i++)
        {
            options.Add(resolutions[i].width + " x " + resolutions[i].height);
            // Only width and height are compared, so when several modes share a size the last
            // match wins.
            if (resolutions[i].width == Screen.currentResolution.width && resolutions[i].height == Screen.currentResolution.height)
            {
                currentRes = i;
            }
        }

        resolutionDropdown.AddOptions(options);
        // Set after AddOptions so the index refers to the newly built list.
        resolutionDropdown.value = currentRes;
        resolutionDropdown.RefreshShownValue();
        resolutionInd = currentRes;
        aud = GetComponent<AudioSource>();
        currQuality = QualitySettings.GetQualityLevel();
        qualityDropdown.value = currQuality;
        qualityDropdown.RefreshShownValue();
        qualityInd = currQuality;
    }

    public void NewGameBtn(string level)
    {
        PlaySound(1);
        // The level argument is not read, and LoadLevel is always loaded.
        ToLoadLevelScene();
    }

    public void QuitGameBtn()
    {
        PlaySound(1);
        isPopupOpened = true;
        quitPopup.SetActive(true);
        // Moves keyboard or gamepad focus onto the popup's confirm button.
        quitYesBtn.Select();
        Time.timeScale = 0;
    }

    public void SettingsBtn()
    {
        PlaySound(1);
        settings.SetActive(true);
        Time.timeScale = 0;
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void CancelPopup()
    {
        PlaySound(1);
        isPopupOpened = false;
        quitPopup.SetActive(false);
        Time.timeScale = 1;
        try
        {
            // Any exception from selecting the start button is swallowed; the popup is already
            // closed by then.
            startBtn.Select();
        }
        catch { }
    }

    public void ConfirmSettings()
    {
        PlaySound(1);
        Screen.fullScreen = isFullscreenInd;
        QualitySettings.SetQualityLevel(qualityInd);
        // resolutionInd indexes the array read in Start, which matches the dropdown order.
        Resolution res = resolutions[resolutionInd];
        Screen.SetResolution(res.width, res.height, isFullscreenInd);
        currQuality = qualityInd;
        currentRes = resolutionInd;
        settings.SetActive(false);
        Time.timeScale = 1;
    }

    public void CancelSettings()
    {
        PlaySound(1);
        // The controls are reset to the applied state; their value-changed events set the pending
        // fields back with them.
        fullscreen.isOn = Screen.fullScreen;
        qualityDropdown.value = currQuality;
        resolutionDropdown.value = currentRes;
        settings.SetActive(false);
        Time.timeScale = 1;
        try
        {
            startBtn.Select();
        }
        catch { }
    }

    public void SetFullscreen(bool isFullscreen)
    {
        PlaySound(0);
        // Only stored; nothing changes on screen until ConfirmSettings.
        isFullscreenInd = isFullscreen;
    }

    public void SetQuality(int qIndex)
    {
        qualityInd = qIndex;

    }

    public void SetResolution(int resIndex)
    {
        resolutionInd = resIndex;
    }

    private void ToLoadLevelScene()
    {
        SceneManager.LoadScene("LoadLevel");
    }

    private void PlaySound(int index)
    {
        aud.clip = sounds[index];
        aud.Play();
    }

    public void PlayHighlightSound()
    {
        // The hover sound is skipped while the quit popup is open.
        if (!isPopupOpened)
        {
            aud.PlayOneShot(sounds[0]);
        }
    }
}
