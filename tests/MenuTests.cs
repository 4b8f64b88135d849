/*
 * Walks from the logo to the main menu and through a new game, reading the screen with show.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void AfterTheLogoHoldingAKeyLoadsTheMainMenu()
    {
        string screen = Do("wait 3", "hold E 2", "show");
        Assert.StartsWith("scene MainMenu", screen);
    }

    [Fact]
    public void ANewGameInAnEmptySlotAtNormalDifficultyStartsTheLevel()
    {
        string screen = Do("wait 3", "hold E 2", "click NewGame", "click Slot1", "click Normal", "wait 2", "show");
        Assert.StartsWith("scene Level", screen);
        Assert.Contains("text GoldText: x 25", screen);
        Assert.Contains("sprite Hero x=", screen);
        // Normal difficulty is stored as 2, and a new game starts with 25 gold.
        Assert.Equal(2, Find<GAMEController>().difficulty);
    }
}
