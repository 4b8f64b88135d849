/*
 * Builds each scene's objects and wires the public fields of its controllers, as Inspector values
 * would, then binds buttons to controller methods. Each public method makes one scene. It creates
 * objects through Build, attaches the controller, and fills its references, audio sources, clips
 * and sprites. Popups are filled with their children first and deactivated afterwards, so they
 * start hidden. The menu and slot screens call EventSystemObj first, so that Selectable.Select has
 * a current event system to set the selection on.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The scenes before and after a level: intro, main menu, slot screen, game over, cutscene.</summary>
public static class MenuScenes
{
    /// <summary>Logo with a random quote; its clip calls ShowStages, which shows the intro ("hold a key to skip").</summary>
    public static void Intro()
    {
        GameObject audioObj = Build.Obj("IntroAudio");
        IntroAudioC introAudio = audioObj.AddComponent<IntroAudioC>();
        // audios[0]: the intro music, which plays on into the menus; audios[1]: the "keep holding" prompt sound.
        AudioSource music = Build.Audio(audioObj);
        music.clip = Build.Clip("intro_music");
        music.loop = true;
        AudioSource prompt = Build.Audio(audioObj);
        prompt.clip = Build.Clip("hold_prompt_sound");
        prompt.loop = true;
        // Both sources start together, so the looping prompt sound plays from the first frame
        // alongside the music.
        music.Play();
        prompt.Play();

        // The intro is built before the logo so that its controller can be handed to
        // logoController.introController. It then waits inactive until the logo's clip event runs.
        GameObject intro = Build.Obj("Intro");
        Build.Renderer(intro, "intro_stages");
        Build.Tmp("HoldText", intro, "Hold any key to skip");
        IntroController introController = intro.AddComponent<IntroController>();
        introController.soundControl = introAudio;
        Build.Inactive(intro);

        GameObject logo = Build.Obj("Logo");
        Build.Renderer(logo, "logo");
        GameObject quote = Build.Obj("Quote", logo, 0f, -2f);
        // The quote starts with no sprite; quotes holds ten placeholders, quote0 to quote9, for
        // the logo controller.
        Build.Renderer(quote, null);
        LogoController logoController = logo.AddComponent<LogoController>();
        logoController.introController = introController;
        logoController.quoteC = quote;
        logoController.quotes = Build.Sprs("quote", 10);
        Animator anim = Build.Anim(logo);
        anim.AddEvent("logo", 2.5f, 2f, "ShowStages");
        anim.Play("logo");
    }

    public static void MainMenu()
    {
        EventSystemObj();
        GameObject canvas = Build.Obj("Menu");
        Build.Tmp("Title", canvas, "Main menu");
        ButtonsManager bm = canvas.AddComponent<ButtonsManager>();
        bm.aud = Build.Audio(canvas);
        bm.sounds = new[] { Build.Clip("hover_sound"), Build.Clip("click_sound") };
        // The lambda passes the scene name to NewGameBtn. The same button is also kept as
        // startBtn.
        bm.startBtn = Build.Button("NewGame", canvas, () => bm.NewGameBtn("LoadLevel"));
        Build.Button("Settings", canvas, bm.SettingsBtn);
        Build.Button("Quit", canvas, bm.QuitGameBtn);

        bm.quitPopup = Build.Obj("QuitPopup", canvas);
        bm.quitPopup.AddComponent<QuitGamePopup>();
        Build.Tmp("QuitQuestion", bm.quitPopup, "Quit the game?");
        bm.quitYesBtn = Build.Button("QuitYes", bm.quitPopup, bm.QuitGame);
        Build.Button("QuitNo", bm.quitPopup, bm.CancelPopup);
        // Deactivated only after its question and buttons exist, so the popup and its children
        // start hidden together.
        Build.Inactive(bm.quitPopup);

        bm.settings = Build.Obj("SettingsPopup", canvas);
        Build.Tmp("SettingsTitle", bm.settings, "Settings");
        bm.qualityDropdown = Build.Obj("Quality", bm.settings).AddComponent<Dropdown>();
        bm.qualityDropdown.AddOptions(new List<string> { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" });
        // Index 4 is "Very High" in the list above. Setting it fires onValueChanged, but no
        // listener is bound yet.
        bm.qualityDropdown.value = 4;
        bm.qualityDropdown.RefreshShownValue();
        bm.resolutionDropdown = Build.Obj("Resolution", bm.settings).AddComponent<Dropdown>();
        bm.fullscreen = Build.Obj("Fullscreen", bm.settings).AddComponent<Toggle>();
        bm.fullscreen.isOn = Screen.fullScreen;
        // The listeners are bound only after the starting quality and fullscreen values are set.
        // Otherwise those assignments would call SetQuality and SetFullscreen during setup.
        bm.qualityDropdown.onValueChanged.AddListener(bm.SetQuality);
        bm.resolutionDropdown.onValueChanged.AddListener(bm.SetResolution);
        bm.fullscreen.onValueChanged.AddListener(bm.SetFullscreen);
        // These buttons pick the next option as a mouse choice in the list would.
        Build.Button("QualityNext", bm.settings, () => Next(bm.qualityDropdown));
        Build.Button("ResolutionNext", bm.settings, () => Next(bm.resolutionDropdown));
        // Flipping isOn fires the toggle's onValueChanged, so this button reaches SetFullscreen
        // through the listener bound above.
        Build.Button("FullscreenToggle", bm.settings, () => bm.fullscreen.isOn = !bm.fullscreen.isOn);
        bm.confirmSettingsBtn = Build.Button("Confirm", bm.settings, bm.ConfirmSettings);
        Build.Button("Cancel", bm.settings, bm.CancelSettings);
        Build.Inactive(bm.settings);

        GameObject music = Build.Obj("MenuAudio");
        MenuAudio menuAudio = music.AddComponent<MenuAudio>();
        menuAudio.aud1 = Build.Audio(music);
        menuAudio.aud1.clip = Build.Clip("menu_music");
        // The menu music source is set to loop but is not started here.
        menuAudio.aud1.loop = true;
    }

    /// <summary>The slot screen: three slots (new or saved game), erase buttons, erase and difficulty popups.</summary>
    public static void LoadLevel()
    {
        EventSystemObj();
        // The popups and the loading screen are outside the slot canvas, which the controller hides.
        GameObject confirm = Build.Inactive(Build.Obj("ErasePopup"));
        GameObject diffPopup = Build.Inactive(Build.Obj("DifficultyPopup"));
        GameObject loading = Build.Inactive(Build.Obj("LoadingScreen"));
        Build.Tmp("LoadingText", loading, "Loading...");
        // DifficultyController is kept across loads; one left from an earlier visit is used again, or the level
        // would find the stale one first.
        DifficultyController diff = Object.FindObjectOfType<DifficultyController>() ?? Build.Obj("Difficulty").AddComponent<DifficultyController>();

        GameObject canvas = Build.Obj("LevelSelect");
        LevelSelectController lsc = canvas.AddComponent<LevelSelectController>();
        lsc.aud = Build.Audio(canvas);
        lsc.sounds = new[] { Build.Clip("hover_sound"), Build.Clip("click_sound") };
        lsc.buttonsTypes = new[] { Build.Spr("slot_new"), Build.Spr("slot_saved") };
        lsc.sprState1 = new SpriteState { highlightedSprite = Build.Spr("slot_new_highlight") };
        lsc.sprState2 = new SpriteState { highlightedSprite = Build.Spr("slot_saved_highlight") };
        // Both arrays are indexed 0 to 2, while the object names and labels number the slots 1 to
        // 3.
        lsc.buttons = new Button[3];
        lsc.eraseButtons = new Button[3];
        // The object names join the field and the slot number, so slot 2's texts are Life2,
        // Coins2, Wave2, Time2 and Saved2. texts[f] keeps this order: texts[0] is life and
        // texts[4] is the saved time.
        string[] fields = { "Life", "Coins", "Wave", "Time", "Saved" };
        for (int i = 0; i < 3; i++)
        {
            string n = (i + 1).ToString();
            lsc.buttons[i] = Build.Button("Slot" + n, canvas);
            Build.Tmp("SlotLabel" + n, lsc.buttons[i].gameObject, "Slot " + n);
            LevelSelectButton lsb = lsc.buttons[i].gameObject.AddComponent<LevelSelectButton>();
            // The slot's data texts sit under one child object, loadData, so the button component
            // can show or hide them as a group.
            lsb.loadData = Build.Obj("SlotData" + n, lsc.buttons[i].gameObject);
            lsb.texts = new TextMeshProUGUI[fields.Length];
            for (int f = 0; f < fields.Length; f++)
            {
                lsb.texts[f] = Build.Tmp(fields[f] + n, lsb.loadData);
            }
            // The erase buttons get no click method here.
            lsc.eraseButtons[i] = Build.Button("Erase" + n, canvas);
        }
        // The first slot is kept as firstLoadBtn.
        lsc.firstLoadBtn = lsc.buttons[0];
        Build.Button("Back", canvas, lsc.GoToMainMenu);

        lsc.confirmPopup = confirm;
        Build.Tmp("EraseQuestion", confirm, "Erase this save?");
        Build.Button("EraseYes", confirm, lsc.ConfirmEraseData);
        lsc.EraseNoBtn = Build.Button("EraseNo", confirm, lsc.CancelPopup);

        lsc.difficultyPopup = diffPopup;
        lsc.diffController = diff;
        Build.Tmp("DifficultyQuestion", diffPopup, "Choose the difficulty");
        // Easy, Normal and Hard pass 1, 2 and 3 to SetDifficultyAndStart. The Normal button is
        // also kept as normalDiffBtn.
        Build.Button("Easy", diffPopup, () => lsc.SetDifficultyAndStart(1));
        lsc.normalDiffBtn = Build.Button("Normal", diffPopup, () => lsc.SetDifficultyAndStart(2));
        Build.Button("Hard", diffPopup, () => lsc.SetDifficultyAndStart(3));
        Build.Button("DiffBack", diffPopup, lsc.CancelDiffPopup);
        lsc.loadingScreen = loading;
    }

    public static void GameOver()
    {
        GameObject go = Build.Obj("GameOver");
        Build.Renderer(go, "game_over");
        GameOverController goc = go.AddComponent<GameOverController>();
        goc.aud1 = Build.Audio(go);
        goc.aud1.clip = Build.Clip("game_over_music");
        goc.aud2 = Build.Audio(go);
        goc.aud2.clip = Build.Clip("game_over_ambience");
        // The third source gets no clip here; the controller is handed the two short sounds in
        // sounds.
        goc.aud3 = Build.Audio(go);
        // Here sounds[0] is the click and sounds[1] the hover, the reverse of the order given on
        // the main menu and slot screen.
        goc.sounds = new[] { Build.Clip("click_sound"), Build.Clip("hover_sound") };
        Build.Button("MainMenu", go, goc.GoToMainMenu);
    }

    /// <summary>The story pictures: the clip plays sounds, then LoadGame shows the loading screen and loads the level.
    /// Each cutscene scene holds its number (the Inspector's cutsceneNum; the third leads into the winter level).</summary>
    public static void Cutscene(int num)
    {
        // The loading screen starts hidden and is handed to the manager for LoadGame to show.
        GameObject loading = Build.Inactive(Build.Obj("LoadingScreen"));
        Build.Tmp("LoadingText", loading, "Loading...");
        GameObject go = Build.Obj("Cutscene");
        Build.Renderer(go, "cutscene_pictures");
        Build.Audio(go).clip = Build.Clip("cutscene_music");
        CutsceneManager cm = go.AddComponent<CutsceneManager>();
        cm.sounds = new[] { Build.Clip("cutscene_page_sound") };
        cm.loadingScreen = loading;
        cm.cutsceneNum = num;
        Animator anim = Build.Anim(go);
        // Three page-turn events at 2, 5 and 8 each call PlaySoundInd with 0, the index of the one
        // clip in cm.sounds. LoadGame follows at 10.
        foreach (float t in new[] { 2f, 5f, 8f })
        {
            anim.AddEvent("cutscene", 12f, t, "PlaySoundInd", 0);
        }
        anim.AddEvent("cutscene", 12f, 10f, "LoadGame");
        anim.Play("cutscene");
        Build.Button("MainMenu", go, cm.GoToMainMenu);
    }

    private static void EventSystemObj()
    {
        // Each menu scene makes a new event system and replaces EventSystem.current with it.
        EventSystem.current = Build.Obj("EventSystem").AddComponent<EventSystem>();
    }

    private static void Next(Dropdown d)
    {
        // Steps to the next index and wraps around. With the six quality options, index 5 gives (5
        // + 1) % 6 = 0, "Very Low". The new value fires onValueChanged, and the caption is then
        // refreshed to match.
        d.value = (d.value + 1) % d.options.Count;
        d.RefreshShownValue();
    }
}
