/*
 * Reads the input actions each frame and turns them into actions: moving the hero, opening the
 * pause or encyclopedia screens, calling troops, throwing spears, changing the wave pace, spinning
 * the bonus wheel and casting spells. Almost all game state lives in the scene's GAMEController.
 * Awake must run before Update, because it builds the bindings and caches the controller, body and
 * animator. While paused is set, Update only stops the body and reads no input. Spells are gated
 * per wave: a cast sets the spell's next allowed wave to the current wave plus one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero. pControls holds the game's input actions; paused is set while a popup is open, and
/// the buildings ignore their keys then.
/// </summary>
public class PlayerControl : MonoBehaviour
{
    public PlayerControls pControls;
    public bool paused;

    /// <summary>
    /// baseSpeed stays fixed; speed is derived from it in SetPlayerBonuses.
    /// </summary>
    public float baseSpeed = 4f;
    public float speed = 4f;
    public Arrow spear;
    public float spearSpeed = 14f;
    public EaglesController eagles;
    public float eaglesDamage = 40f;

    private GAMEController gameController;
    private Rigidbody2D rb;
    private Animator anim;
    /// <summary>
    /// Keeps the last nonzero move value, so the hero keeps its direction when standing still. Its
    /// sign mirrors the sprite and picks the spear's direction.
    /// </summary>
    private float facing = 1f;

    void Awake()
    {
        pControls = PlayerControls.CreateWithDefaultBindings();
        gameController = FindObjectOfType<GAMEController>();
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        // Checked before any input is read, so no key, including skip and spells, works while a
        // popup is open.
        if (paused)
        {
            rb.velocity = Vector2.zero;
            return;
        }
        float move = pControls.Move.Value;
        // Only horizontal motion is set; vertical velocity is always zero.
        rb.velocity = new Vector2(move * speed, 0f);
        anim.SetBool("walk", move != 0f);
        if (move != 0f)
        {
            facing = move;
            // Abs keeps the sprite's size while facing supplies the sign: scale x 2 with facing -1
            // gives -2, a mirrored hero.
            transform.localScale = new Vector3(facing * Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }

        if (pControls.Exit.WasPressed)
        {
            paused = true;
            gameController.pauseGame.SetActive(true);
            // A time scale of 0 freezes physics and timed play while the pause screen is up. The
            // encyclopedia below pauses the hero without stopping time.
            Time.timeScale = 0f;
        }
        if (pControls.Encyclopedia.WasPressed)
        {
            paused = true;
            gameController.ShowEncyclopedia();
        }
        if (pControls.CallInfantry.WasPressed)
        {
            CallTroops(gameController.infantries);
        }
        if (pControls.CallArcher.WasPressed)
        {
            CallTroops(gameController.archers);
        }
        // Spears are checked before the decrement, so this code never takes the count below zero.
        if (pControls.ThrowSpear.WasPressed && gameController.spears > 0)
        {
            gameController.spears--;
            // A 180° turn about y points the spear left when the hero faces left.
            Arrow thrown = Instantiate(spear, transform.position, Quaternion.Euler(0f, facing > 0f ? 0f : 180f, 0f));
            // The velocity follows facing: facing -1 gives -14 on x.
            thrown.rb.velocity = new Vector2(facing * spearSpeed, 0f);
            gameController.ThrowSpear();
        }
        if (pControls.skipWave.WasPressed)
        {
            // The same key skips the wait between waves. During a wave it toggles fast forward,
            // but only while its button is shown: above 1x it returns to normal time, otherwise it
            // speeds up.
            if (gameController.betweenWaves)
            {
                gameController.waveC.SkipWave();
            }
            else if (gameController.fastForwardObj.activeSelf)
            {
                if (Time.timeScale > 1f)
                {
                    gameController.NormalTime();
                }
                else
                {
                    gameController.SpeedTime();
                }
            }
        }
        if (pControls.Build.WasPressed && gameController.wheel.activeSelf)
        {
            SpinWheel();
        }
        CastSpells();
    }

    /// <summary>
    /// One outcome at random among the bonuses, the skills and no luck; then the wheel hides.
    /// </summary>
    private void SpinWheel()
    {
        // Random.Range with ints excludes the maximum, so this draws 0 to 15. Cases 0 to 13 each
        // have a 1 in 16 chance, and 14 and 15 both fall to no luck, 2 in 16.
        switch (Random.Range(0, 16))
        {
            case 0: gameController.SetMoreSoldierHP(0.1f); break;
            case 1: gameController.SetMoreSoldierAttack(0.1f); break;
            case 2: gameController.SetMoreSoldierDefense(0.1f); break;
            case 3: gameController.SetMoreSpears(1); break;
            case 4: gameController.SetMoreWaveCoins(2); break;
            case 5: gameController.SetMoreRepairPoints(); break;
            case 6: gameController.SetMoreTowerAttack(0.1f); break;
            case 7: gameController.SetMoreHeroSpeed(); break;
            case 8: gameController.SetMoreWallHP(0.1f); break;
            case 9: gameController.SetMoreWaveTime(); break;
            case 10: gameController.UnlockDog(); break;
            case 11: gameController.UnlockArrowRain(); break;
            case 12: gameController.UnlockViking(); break;
            case 13: gameController.UnlockEagles(); break;
            default: gameController.WheelNoLuck(); break;
        }
        // The wheel hides after every outcome, so a second press finds it inactive and does
        // nothing.
        gameController.wheel.SetActive(false);
    }

    /// <summary>
    /// Calls every soldier in the list to the hero's position and highlights it; an empty list does
    /// nothing.
    /// </summary>
    private void CallTroops(List<Soldier> troops)
    {
        foreach (Soldier soldier in troops)
        {
            soldier.CallSoldier(transform.position);
            soldier.Highlight();
        }
    }

    /// <summary>
    /// Whether spell i (0 arrow rain, 1 summon warrior, 2 wrath of gods) can be cast: unlocked, its active wave
    /// reached, and for the warrior fewer than 3 out.
    /// </summary>
    public bool SpellReady(int i)
    {
        int wave = gameController.waveC.waveId;
        switch (i)
        {
            // An active wave at or below the current wave means the spell has recharged.
            case 0: return gameController.arrowRainUnlocked > 0 && gameController.arrowRainActiveWave <= wave;
            case 1: return gameController.vikingsUnlocked > 0 && gameController.vikingActiveWave <= wave && gameController.vikingsCount < 3;
            default: return gameController.eaglesUnlocked > 0 && gameController.eaglesActiveWave <= wave;
        }
    }

    /// <summary>
    /// Casting a ready spell spends it until the next wave.
    /// </summary>
    private void CastSpells()
    {
        int wave = gameController.waveC.waveId;
        float x = transform.position.x;
        if (pControls.ArrowRain.WasPressed && SpellReady(0))
        {
            gameController.CallArrowRain(x);
            // Casting on wave 4 sets the active wave to 5, so SpellReady(0) stays false until
            // waveId reaches 5.
            gameController.arrowRainActiveWave = wave + 1;
            gameController.disabledMagicsIcons[0].SetActive(true);
        }
        if (pControls.CallViking.WasPressed && SpellReady(1))
        {
            gameController.CallViking(x);
            // The count goes up before the cap check in SpellReady can see it, so the third
            // warrior is the last one allowed.
            gameController.vikingsCount++;
            gameController.vikingActiveWave = wave + 1;
            gameController.disabledMagicsIcons[1].SetActive(true);
        }
        if (pControls.CallEagles.WasPressed && SpellReady(2))
        {
            // The damage grows with the unlock level: 40 × 2 = 80 at level 2.
            eagles.CallEagles(eaglesDamage * gameController.eaglesUnlocked);
            gameController.eaglesActiveWave = wave + 1;
            gameController.disabledMagicsIcons[2].SetActive(true);
        }
    }

    public void SetPlayerBonuses()
    {
        // morePlayerSpeed adds 10% per point: a value of 2 gives 4 × 1.2 = 4.8.
        speed = baseSpeed * (1f + FindObjectOfType<GAMEController>().morePlayerSpeed / 10f);
    }
}
