/*
 * Runs the four-level blacksmith, which is upgraded with Build like the other buildings and gives
 * soldiers an attack bonus per level. LateUpdate pays bsmiths[level + 1].cost and starts a timed
 * upgrade. After buildTime, Upgrade calls SetBlacksmith, which hands the level's bonus to
 * gameController, swaps the sprite and shadow, and at level 3 shows smoke and sets maxed. The
 * trigger callbacks and SetBlacksmith keep the shared key prompts and the sign text current.
 */
using InControl;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BlacksmithController : MonoBehaviour
{
	public int typeId = 8;

	public int cost = 20;

	public int level;

	public float soldiersAttackBonus = 1f;

	public float buildTime = 5f;

	/// <summary>
	/// Each upgrade waits for the build time of the entry being left: 0 to 1 waits 5 seconds, 1 to
	/// 2 waits 5, and 2 to 3 waits 6.
	/// </summary>
	public Blacksmith[] bsmiths = new Blacksmith[4]
	{
		new Blacksmith(0, 0, 0f, 5f, false, 0),
		new Blacksmith(1, 8, 0.1f, 5f, false, 1),
		new Blacksmith(2, 10, 0.1f, 6f, false, 2),
		new Blacksmith(3, 12, 0.15f, 7f, false, 3)
	};

	public bool upgrading;

	public int spriteNum;

	public Sprite[] bSmithSprites;

	private bool playerInside;

	private SpriteRenderer spriteRenderer;

	private Blacksmith bsmith;

	public GameObject upgradeAnim;

	private GameObject upgAnim;

	public GAMEController gameController;

	private bool maxed;

	public GameObject smoke;

	public BuildingsSign bSign;

	public string signTitle;

	private string signText2;

	private BuildingShadow shadows;

	private void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		shadows = GetComponentInChildren<BuildingShadow>();
		SetSignText();
	}

	private void LateUpdate()
	{
		// As in the other buildings, an upgrade in progress also leads to the no-money sound.
		if (gameController.player.pControls.Build.WasPressed && playerInside && !maxed && !gameController.player.paused)
		{
			if (!upgrading && gameController.coins - bsmiths[level + 1].cost >= 0f)
			{
				gameController.PayCoins(bsmiths[level + 1].cost);
				gameController.PlayBuildingUpgrade();
				UpgradeBuilding();
			}
			else
			{
				gameController.PlayNoMoneySound();
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.CompareTag("Player"))
		{
			if (!maxed)
			{
				gameController.BuildKey.SetActive(true);
				gameController.TrainKey.SetActive(false);
				spriteRenderer.color = new Color(0.909f, 1f, 0.24f);
				playerInside = true;
				bSign.SetTitle(signTitle, signText2);
			}
			else
			{
				gameController.BuildKey.SetActive(false);
				gameController.TrainKey.SetActive(false);
				bSign.SetTitle("Blacksmith", "  MAXED");
			}
		}
	}

	private void OnTriggerExit2D(Collider2D collision)
	{
		if (!collision.CompareTag("Player")) return;
		gameController.BuildKey.SetActive(false);
		gameController.TrainKey.SetActive(false);
		bSign.SetTitle(string.Empty, string.Empty);
		spriteRenderer.color = Color.white;
		playerInside = false;
	}

	private void UpgradeBuilding()
	{
		level++;
		upgAnim = Instantiate(upgradeAnim, transform.position, transform.rotation);
		upgrading = true;
		Invoke("Upgrade", buildTime);
	}

	private void Upgrade()
	{
		SetBlacksmith(level, startGame: false);
		try
		{
			SteamUserStats.SetStat("buildings", 1);
			SteamUserStats.StoreStats();
		}
		catch
		{
		}
	}

	public void SetBlacksmith(int lvl, bool startGame)
	{
		level = lvl;
		bsmith = bsmiths[lvl];
		soldiersAttackBonus = bsmith.soldiersAttackBonus;
		// Smoke is only turned on at level 3 and is not turned off here.
		if (level == 3)
		{
			smoke.SetActive(true);
		}
		// Passes this level's table bonus, such as 0.15 at level 3, but not during a startup
		// restore.
		if (!startGame)
		{
			gameController.SetMoreSoldierAttack(soldiersAttackBonus);
			gameController.Play_Built();
		}
		buildTime = bsmith.buildTime;
		upgrading = false;
		spriteNum = bsmith.spriteNum;
		spriteRenderer.sprite = bSmithSprites[spriteNum];
		shadows.ShowShadow(level);
		Destroy(upgAnim);
		if (lvl == 3)
		{
			maxed = true;
			if (playerInside)
			{
				gameController.BuildKey.SetActive(false);
				gameController.TrainKey.SetActive(false);
				bSign.SetTitle("Blacksmith", "  MAXED");
			}
		}
		else
		{
			SetSignText();
			if (playerInside)
			{
				gameController.BuildKey.SetActive(true);
				gameController.TrainKey.SetActive(false);
				bSign.SetTitle(signTitle, signText2);
			}
		}
	}

	public void SetSignText()
	{
		// At level 2 this gives "Blacksmith lvl. 2" and the cost of entry 3, which is 12.
		signTitle = "Blacksmith " + ((level > 0) ? ("lvl. " + level) : string.Empty);
		signText2 = "Upgrade <sprite=0>" + bsmiths[level + 1].cost + "\n\n";
	}
}
