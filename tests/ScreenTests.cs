/*
 * Exercises the screens around a level through the Play helpers. Clicks and key presses go in
 * through Do, and each test reads back the active scene, the returned screen text, Time.timeScale
 * or the save files in dataDir. Popups and overlays must stop time at 0 and restore it to 1 on
 * close. Saves are made by building a level with Level(slot) and calling SaveData, after which the
 * LoadLevel scene reads them.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The menus and screens around a level: main menu, slot screen, pause, encyclopedia, fast-forward,
/// game-over screen and cutscene.</summary>
public class ScreenTests : Play
{
    /// <summary>
    /// Name of the active scene, read after each transition.
    /// </summary>
    private static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void MainMenuNewGameOpensTheSlotsAndQuitAsksThenNoClosesThePopup()
    {
        Engine.LoadScene("MainMenu");
        Assert.Contains("text QuitQuestion", Do("click Quit", "show"));
        Assert.Equal(0f, Time.timeScale);
        Assert.DoesNotContain("QuitQuestion", Do("click QuitNo", "show"));
        Assert.Equal(1f, Time.timeScale);
        // Answering no must leave the application running.
        Assert.False(Application.quitRequested);
        Do("click NewGame");
        Assert.Equal("LoadLevel", Scene);
    }

    [Fact]
    public void SettingsApplyOnConfirmAreKeptForTheNextStartAndCancelDropsTheChoices()
    {
        Engine.LoadScene("MainMenu");
        ButtonsManager menu = Find<ButtonsManager>();
        string[] change = { "click Settings", "click QualityNext", "click ResolutionNext", "click FullscreenToggle" };
        Do(change);
        Assert.Equal(0f, Time.timeScale);
        Do("click Cancel");
        // Cancel drops the changes, and the dropdowns return to quality 4, resolution 2 and
        // fullscreen on.
        Assert.Equal((4, 2, true), (menu.qualityDropdown.value, menu.resolutionDropdown.value, menu.fullscreen.isOn));
        Assert.False(menu.settings.activeSelf);
        Do("click Settings", "click Confirm");
        // Confirming the untouched choices applies 1920x1080 fullscreen at quality 4. The changed
        // choices then give 1280x720 windowed at quality 5.
        Assert.Equal((1920, 1080, true, 4), (Screen.width, Screen.height, Screen.fullScreen, QualitySettings.level));
        Do(change);
        Do("click Confirm");
        Assert.Equal((1280, 720, false, 5), (Screen.width, Screen.height, Screen.fullScreen, QualitySettings.level));
        Assert.Equal(1f, Time.timeScale);
        // Restarting the program reapplies the confirmed settings. The menu reopens on them, so
        // confirming again keeps quality 5.
        Program.Start();
        Assert.Equal((1280, 720, false, 5), (Screen.width, Screen.height, Screen.fullScreen, QualitySettings.level));
        Engine.LoadScene("MainMenu");
        Do("click Settings", "click Confirm");
        Assert.Equal(5, QualitySettings.level);
    }

    [Fact]
    public void ASavedSlotShowsLifeCoinsWavePlayedTimeAndLastSaveTime()
    {
        GAMEController game = Level(2);
        game.health = 750;
        game.coins = 88;
        game.waveC.waveId = 4;
        game.SaveData();
        Engine.LoadScene("LoadLevel");
        string screen = Do("show");
        // Health 750 shows as 75 %, against 100 % for the fresh slot in ErasingASlot. The played
        // time stays under a minute, and the save stamp is within a minute of now.
        Assert.Contains("text Life2: 75 %", screen);
        Assert.Contains("text Coins2: 88", screen);
        Assert.Contains("text Wave2: 4", screen);
        Assert.Matches(@"text Time2: 00:00:\d\d", screen);
        DateTime saved = DateTime.Parse(Regex.Match(screen, "text Saved2: (.*)").Groups[1].Value);
        Assert.InRange(DateTime.Now - saved, TimeSpan.Zero, TimeSpan.FromMinutes(1));
        Assert.DoesNotContain("Life1", screen);
    }

    [Fact]
    public void ASavedSlotContinuesInLevelOrFromWave59InLevelWinter()
    {
        // Slot 1 is saved at wave 58 and slot 2 at wave 59. Wave 59 picks the LevelWinter scene.
        foreach ((int slot, int wave) in new[] { (1, 58), (2, 59) })
        {
            GAMEController game = Level(slot);
            game.waveC.waveId = wave;
            game.SaveData();
        }
        Engine.LoadScene("LoadLevel");
        Do("click Slot1", "wait 1");
        Assert.Equal("Level", Scene);
        Assert.Equal(58, Find<GAMEController>().waveC.waveId);
        Engine.LoadScene("LoadLevel");
        Do("click Slot2", "wait 1");
        Assert.Equal("LevelWinter", Scene);
        Assert.Equal(59, Find<GAMEController>().waveC.waveId);
    }

    [Fact]
    public void ErasingASlotAsksThenDeletesItsSaveAndCheckpoints()
    {
        GAMEController game = Level(1);
        foreach (int wave in new[] { 10, 13, 16 })
        {
            game.waveC.waveId = wave;   // checkpoints _1, _2, _3
            game.SaveData();
        }
        // Slot 1 wrote autosave1 and its three checkpoints, and slot 2 writes autosave2 and
        // autosave2_1, six files in all.
        Level(2).SaveData();   // wave 0: with checkpoint _1
        Assert.Equal(6, Directory.GetFiles(dataDir, "autosave*").Length);
        Engine.LoadScene("LoadLevel");
        Assert.Contains("text EraseQuestion", Do("click Erase1", "show"));
        // Only the question shows. Nothing is deleted until EraseYes.
        Assert.Equal(6, Directory.GetFiles(dataDir, "autosave*").Length);
        // The last click fails because Erase1 is inactive once slot 1 is empty, and that failure
        // appears in the returned text.
        string screen = Do("click EraseYes", "wait 0.5", "show", "click Erase1");
        // The ordinal sort fixes the file order before comparing.
        Assert.Equal(new[] { "autosave2.dat", "autosave2_1.dat" }, Directory.GetFiles(dataDir, "autosave*").Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
        Assert.DoesNotContain("Life1", screen);
        Assert.Contains("text Life2: 100 %", screen);
        Assert.Contains("no active button Erase1", screen);
    }

    [Fact]
    public void EscapePausesAndResumesAndBuildInThePauseQuitsToTheMainMenu()
    {
        GAMEController game = Level();
        Do("press Escape");
        Assert.True(game.pauseGame.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Do("press Escape", "wait 0.2");
        Assert.False(game.pauseGame.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(game.player.paused);
        // Escape opens the pause menu, and E inside it quits to MainMenu with time back at 1.
        Do("press Escape", "press E");
        Assert.Equal("MainMenu", Scene);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheEncyclopediaOpensOnItsFirstPageStopsTimeSwitchesPagesAndClosingResumes()
    {
        GAMEController game = Level();
        EncyclopediaController book = game.encyclopedia.GetComponent<EncyclopediaController>();
        Func<string[]> shown = () => book.pages.Where(p => p.activeSelf).Select(p => p.name).ToArray();
        Do("press I");
        Assert.True(game.encyclopedia.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new[] { "PageStart" }, shown());
        Do("click TabBuildings");
        Assert.Equal(new[] { "PageBuildings" }, shown());
        Do("press I");
        Assert.False(game.encyclopedia.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(game.player.paused);
    }

    [Fact]
    public void SkipStartsTheWaveThenKTogglesFastForward()
    {
        GAMEController game = Level();
        // The first K only starts the wave and shows the fast-forward button. Later presses toggle
        // the time scale between 1.8 and 1.
        Do("press K");
        Assert.False(game.betweenWaves);
        Assert.True(game.fastForwardObj.activeSelf);
        Do("press K");
        Assert.Equal(1.8f, Time.timeScale);
        Assert.Equal("speed_fast", game.fastForwardIconSR.sprite.name);
        Do("press K");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("speed_normal", game.fastForwardIconSR.sprite.name);
    }

    [Fact]
    public void TheGameOverScreenPlaysItsSoundsAndItsButtonReturnsToTheMainMenu()
    {
        Engine.LoadScene("GameOver");
        // One step lets the sounds start before they are checked.
        Engine.Step();
        GameOverController screen = Find<GameOverController>();
        Assert.True(screen.aud1.isPlaying && screen.aud2.isPlaying);
        Do("click MainMenu");
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void TheFirstCutsceneLeadsIntoTheLevel()
    {
        Engine.LoadScene("Cutscene");
        // The cutscene ends within 11 seconds and loads Level.
        Do("wait 11");
        Assert.Equal("Level", Scene);
    }
}
