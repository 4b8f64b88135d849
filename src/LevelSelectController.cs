/*
 * Drives the three-slot save selection screen. In Awake, CheckButtonsForSave tests whether
 * autosave{n}.dat exists in the persistent data path for each slot and sets that button's sprite,
 * sprite state, erase button and click handler. For slots with a save, it also calls LoadData to
 * fill the texts and record the saved wave. Clicking a saved slot stores the slot id in
 * PlayerPrefs and loads "Level" or "LevelWinter", chosen by that wave. Clicking an empty slot
 * opens the difficulty popup, whose SetDifficultyAndStart loads "Level". Erasing deletes the
 * slot's files and loads "LoadLevel".
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LevelSelectController : MonoBehaviour
{
    private GameData data;

    private int saveFile = 1;

    public Sprite[] buttonsTypes;

    private Image btnImage;

    public Button[] buttons;
    public Button[] eraseButtons;

    public GameObject confirmPopup;
    public GameObject difficultyPopup;
    public DifficultyController diffController;

    /// <summary>
    /// Holds the slot picked in ShowConfirmPopup until the erase is confirmed or cancelled; 0 means
    /// no erase is pending.
    /// </summary>
    private int fileToErase = 0;

    private int saveFileType = 1;

    public SpriteState sprState1, sprState2;

    private GameObject mainCanvasData;

    public GameObject loadingScreen;

    public AudioClip[] sounds;
    public AudioSource aud;

    private IntroAudioC introAudio;
    private MenuAudio menuAudio;

    /// <summary>
    /// Saved wave per slot at index slot-1, written by LoadData. Empty slots keep 0.
    /// </summary>
    private int[] slotsWaves = new int[3];

    public Button firstLoadBtn, EraseNoBtn, normalDiffBtn;

    private void Awake()
    {
        data = new SerializedData().GetSerializedObject();

        CheckButtonsForSave();

        // mainCanvasData is this controller's own GameObject, so the SetActive calls below show
        // and hide it.
        mainCanvasData = gameObject;

        introAudio = FindObjectOfType<IntroAudioC>();
        menuAudio = FindObjectOfType<MenuAudio>();
    }

    /// <summary>
    /// A slot counts as used only by whether its file exists; the contents are not read here.
    /// </summary>
    public bool CheckIfSaveExist(int saveFileId)
    {
        if (File.Exists(Application.persistentDataPath + "/autosave" + saveFileId + ".dat"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void StartGame(int saveFileId, int buttonTypeId)
    {
        aud.PlayOneShot(sounds[1]);
        PlayerPrefs.SetInt("saveFileId", saveFileId);

        // CheckButtonsForSave passes 2 for slots that have a save and 1 for empty slots.
        if (buttonTypeId == 2)
        {
            loadingScreen.SetActive(true);

            // A saved wave of 58 or lower loads "Level", while 59 or higher loads "LevelWinter".
            // In both cases the load waits 0.4 seconds after the loading screen turns on.
            if (slotsWaves[saveFileId - 1] < 59)
            {
                Invoke("LoadAsync", 0.4f);
            }
            else
            {
                Invoke("LoadAsyncWinter", 0.4f);
            }
        }
        else
        {
            mainCanvasData.SetActive(false);
            difficultyPopup.SetActive(true);
            normalDiffBtn.Select();
        }
    }

    public void LoadData(int saveFileId)
    {
        // Index saveFileId-1 maps slots 1 to 3 onto array entries 0 to 2. If the file is missing,
        // nothing is updated.
        LevelSelectButton btnComponent = buttons[saveFileId - 1].GetComponent<LevelSelectButton>();

        if (File.Exists(Application.persistentDataPath + "/autosave" + saveFileId + ".dat"))
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            FileStream fileStream = File.Open(Application.persistentDataPath + "/autosave" + saveFileId + ".dat", FileMode.Open);

            try
            {
                data = (GameData)binaryFormatter.Deserialize(fileStream);

                // Life is shown as a share of 1000, for example a life of 750 shows "75 %".
                btnComponent.texts[0].text = Math.Round((data.life / 1000f) * 100, 0) + " %";
                btnComponent.texts[1].text = string.Empty + data.coins;
                btnComponent.texts[2].text = string.Empty + data.wave;

                slotsWaves[saveFileId - 1] = data.wave;

                // Formats playedTime with an hh:mm:ss pattern and keeps its first 8 characters.
                btnComponent.texts[3].text = string.Format("{0:hh\\:mm\\:ss}", data.playedTime).Substring(0, 8);
                btnComponent.texts[4].text = string.Empty + data.lastSaveTime;
            }
            catch (Exception e)
            {
                Debug.Log("ERROR: " + e.Message);
            }
            finally
            {
                fileStream.Close();
            }
        }
    }

    public void ShowConfirmPopup(int saveFileId)
    {
        fileToErase = saveFileId;
        // The game is frozen while the erase confirmation is open. CancelPopup and
        // ConfirmEraseData set the time scale back to 1.
        Time.timeScale = 0;
        mainCanvasData.SetActive(false);
        confirmPopup.SetActive(true);
        EraseNoBtn.Select();
    }

    public void CancelPopup()
    {
        Time.timeScale = 1;
        aud.PlayOneShot(sounds[1]);
        confirmPopup.SetActive(false);
        mainCanvasData.SetActive(true);
        fileToErase = 0;
        firstLoadBtn.Select();
    }

    public void CancelDiffPopup()
    {
        Time.timeScale = 1;
        aud.PlayOneShot(sounds[1]);
        difficultyPopup.SetActive(false);
        mainCanvasData.SetActive(true);
        firstLoadBtn.Select();
    }

    public void ConfirmEraseData()
    {
        aud.PlayOneShot(sounds[1]);
        // Deletes the slot's main file and then its _1, _2 and _3 companions. Each one is checked
        // on its own, so missing files are skipped.
        if (File.Exists(Application.persistentDataPath + "/autosave" + fileToErase + ".dat"))
        {
            File.Delete(Application.persistentDataPath + "/autosave" + fileToErase + ".dat");
        }
        if (File.Exists(Application.persistentDataPath + "/autosave" + fileToErase + "_1" + ".dat"))
        {
            File.Delete(Application.persistentDataPath + "/autosave" + fileToErase + "_1" + ".dat");
        }
        if (File.Exists(Application.persistentDataPath + "/autosave" + fileToErase + "_2" + ".dat"))
        {
            File.Delete(Application.persistentDataPath + "/autosave" + fileToErase + "_2" + ".dat");
        }

        if (File.Exists(Application.persistentDataPath + "/autosave" + fileToErase + "_3" + ".dat"))
        {
            File.Delete(Application.persistentDataPath + "/autosave" + fileToErase + "_3" + ".dat");
        }
        Time.timeScale = 1;
        confirmPopup.SetActive(false);
        fileToErase = 0;
        // ReloadAsync hides mainCanvasData and starts loading "LoadLevel". The two lines after it
        // then show the canvas again within the same call.
        ReloadAsync();

        mainCanvasData.SetActive(true);
        firstLoadBtn.Select();
    }

    public void CheckButtonsForSave()
    {
        for (int saveFileId = 1; saveFileId <= 3; saveFileId++)
        {
            // btnId copies the loop counter so each delegate captures its own slot number. A C#
            // for-loop variable is shared by every iteration, so capturing saveFileId directly
            // would make every listener see 4 once the loop ends.
            int btnId = saveFileId;

            if (CheckIfSaveExist(saveFileId))
            {
                //Load data to UI
                btnImage = buttons[saveFileId - 1].targetGraphic as Image;
                btnImage.sprite = buttonsTypes[1];
                // Listeners are only ever added here. Each further call of this public method
                // would stack another handler on the same buttons.
                buttons[saveFileId - 1].onClick.AddListener(delegate { StartGame(btnId, 2); });

                eraseButtons[saveFileId - 1].gameObject.SetActive(true);

                eraseButtons[saveFileId - 1].onClick.AddListener(delegate { ShowConfirmPopup(btnId); });

                buttons[saveFileId - 1].targetGraphic = btnImage;
                buttons[saveFileId - 1].spriteState = sprState2;

                buttons[saveFileId - 1].GetComponent<LevelSelectButton>().loadData.SetActive(true);

                LoadData(btnId);
            }
            else
            {
                //Load new slot
                btnImage = buttons[saveFileId - 1].targetGraphic as Image;
                btnImage.sprite = buttonsTypes[0];
                buttons[saveFileId - 1].onClick.AddListener(delegate { StartGame(btnId, 1); });


                buttons[saveFileId - 1].targetGraphic = btnImage;
                buttons[saveFileId - 1].spriteState = sprState1;


                eraseButtons[saveFileId - 1].gameObject.SetActive(false);
                buttons[saveFileId - 1].GetComponent<LevelSelectButton>().loadData.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Stops the intro clips and destroys the MenuAudio object, which survives scene loads through
    /// DontDestroyOnLoad, before switching scenes.
    /// </summary>
    public void LoadAsync()
    {
        if (introAudio != null)
        {
            introAudio.StopAudioClip(0);
            introAudio.StopAudioClip(1);
        }
        if (menuAudio != null)
        {
            menuAudio.aud1.Stop();
            Destroy(menuAudio.gameObject);
        }
        mainCanvasData.SetActive(false);
        SceneManager.LoadSceneAsync("Level");
    }

    public void LoadAsyncWinter()
    {
        if (introAudio != null)
        {
            introAudio.StopAudioClip(0);
            introAudio.StopAudioClip(1);
        }
        if (menuAudio != null)
        {
            menuAudio.aud1.Stop();
            Destroy(menuAudio.gameObject);
        }
        mainCanvasData.SetActive(false);
        SceneManager.LoadSceneAsync("LevelWinter");
    }

    public void ReloadAsync()
    {
        mainCanvasData.SetActive(false);
        SceneManager.LoadSceneAsync("LoadLevel");
    }

    public void PlayHighlightSound()
    {
        aud.PlayOneShot(sounds[0]);
    }

    public void PlayClickSound()
    {
        aud.PlayOneShot(sounds[1]);
    }

    public void DeselectAndPlayHighlightSound()
    {
        // Clears the current UI selection before playing the highlight sound.
        EventSystem.current.SetSelectedGameObject(null);
        aud.PlayOneShot(sounds[0]);
    }

    public void GoToMainMenu()
    {
        aud.PlayOneShot(sounds[1]);
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// A new game always loads "Level", whatever the difficulty chosen.
    /// </summary>
    public void SetDifficultyAndStart(int diff)
    {
        Time.timeScale = 1;
        diffController.SetDifficulty(diff);
        loadingScreen.SetActive(true);
        Invoke("LoadAsync", 0.4f);
    }

}
