/*
 * Drives the hero through the Play helpers: it walks while the camera follows, throws the single
 * spear, and casts the arrow rain once per wave on frozen enemies.
 */
using UnityEngine;
using Xunit;

public class HeroTests : Play
{
    [Fact]
    public void TheHeroWalksAndTheCameraFollows()
    {
        GAMEController game = Level();
        float camera = Camera.main.transform.position.x;
        Do("hold D 3");
        // The hero starts at x 67 and moves 4 units a second. 3 seconds right gives 79, then 6
        // seconds left gives 55.
        Assert.Equal(67f + 12f, game.player.transform.position.x, 1);
        Assert.True(Camera.main.transform.position.x > camera);
        Do("hold A 6");
        Assert.Equal(67f - 12f, game.player.transform.position.x, 1);
    }

    [Fact]
    public void TheHeroThrowsHisOneSpearAndThenNone()
    {
        GAMEController game = Level();
        Do("press F");
        Assert.Single(Object.FindObjectsOfType<Arrow>());
        Assert.Equal("0", game.spearText.text);
        Do("press F");
        // With no spear left, a second F adds no Arrow.
        Assert.Single(Object.FindObjectsOfType<Arrow>());
    }

    [Fact]
    public void AnUnlockedArrowRainHitsTheEnemiesUnderItOncePerWave()
    {
        GAMEController game = Level();
        Do("press Key1");
        Assert.False(game.arrowRainObj.gameObject.activeSelf);
        game.UnlockArrowRain();
        // Escape closes the tutorial page that the first unlock opens.
        Do("wait 5", "press Escape");
        float x = game.player.transform.position.x;
        EnemyController near = Object.Instantiate(game.waveC.enemies[0], new Vector3(x + 1f, 0f, 0f), Quaternion.identity);
        EnemyController far = Object.Instantiate(game.waveC.enemies[0], new Vector3(x + 20f, 0f, 0f), Quaternion.identity);
        // Both enemies are frozen, so only distance decides which one the rain hits: 1 unit from
        // the hero versus 20.
        near.mspeed = near.speed = far.mspeed = far.speed = 0f;
        float health = near.health;
        Do("press Key1", "wait 3");
        Assert.True(near.health < health);
        Assert.Equal(health, far.health);
        Assert.True(game.disabledMagicsIcons[0].activeSelf);
        health = near.health;
        // A second cast in the same wave leaves health unchanged.
        Do("press Key1", "wait 3");
        Assert.Equal(health, near.health);
    }
}
