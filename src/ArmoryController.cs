/*
 * Runs an armory that the player upgrades by standing in its trigger and pressing Build, paying
 * the next level's cost from a four-entry level table. LateUpdate checks the input and the coins,
 * UpgradeBuilding raises level at once and schedules Upgrade after buildTime, and Upgrade calls
 * SetArmory, which applies the level's defense bonus, sprite, shadow and smoke and refreshes the
 * sign. The trigger callbacks switch the Build and Train key prompts on gameController and the
 * sign text, and playerInside links them to input handling. Level 3, the last entry, sets maxed,
 * which stops further upgrades.
 */
using InControl;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class ArmoryController : MonoBehaviour
{
	public int typeId = 8;

	public int cost = 20;

	public int level;

	public float buildTime = 5f;

	/// <summary>
	/// Indexed by level, with index 3 as the maxed level. Lookups use level + 1 for the next
	/// upgrade, so every level that is not maxed needs an entry after it.
	/// </summary>
	public Armory[] armories = new Armory[4]
	{
		new Armory(0, 0, 0f, 5f, false, 0, 88.92f, 3.1f),
		new Armory(1, 8, 0.1f, 5f, false, 1, 88.92f, 3.1f),
		new Armory(2, 10, 0.1f, 6f, false, 2, 88.92f, 5.2f),
		new Armory(3, 12, 0.1f, 7f, false, 3, 90.1f, 5.2f)
	};

	public float soldiersDefenseBonus;

	public bool upgrading;

	public int spriteNum;

	public Sprite[] armorySprites;

	private bool playerInside;

	private SpriteRenderer spriteRenderer;

	private Armory armory;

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

	/// <summary>
	/// The else branch also runs while an upgrade is in progress, so pressing Build mid-upgrade
	/// plays the no-money sound even when coins suffice.
	/// </summary>
	private void LateUpdate()
	{
		if (gameController.player.pControls.Build.WasPressed && playerInside && !maxed && !gameController.player.paused)
		{
			if (!upgrading && gameController.coins - armories[level + 1].cost >= 0f)
			{
				gameController.PayCoins(armories[level + 1].cost);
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
				bSign.SetTitle("Armory", "  MAXED");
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

	/// <summary>
	/// Level is raised before the delay, so during the wait it already names the target level. The
	/// wait uses buildTime as SetArmory set it for the level being left.
	/// </summary>
	private void UpgradeBuilding()
	{
		level++;
		upgAnim = Instantiate(upgradeAnim, transform.position, transform.rotation);
		upgrading = true;
		Invoke("Upgrade", buildTime);
	}

	private void Upgrade()
	{
		SetArmory(level, startGame: false);
		try
		{
			SteamUserStats.SetStat("buildings", 1);
			SteamUserStats.StoreStats();
		}
		catch
		{
		}
	}

	public void SetArmory(int lvl, bool startGame)
	{
		level = lvl;
		armory = armories[lvl];
		// From level 1 on, the smoke is moved to coordinates stored in the level's entry and
		// shown.
		if (level > 0)
		{
			smoke.transform.position = new Vector2(armory.smokeX, armory.smokeY);
			smoke.SetActive(true);
		}
		soldiersDefenseBonus = armory.soldiersDef;
		// When restoring at startup the bonus is only stored, not passed to gameController, and
		// the built sound is skipped.
		if (!startGame)
		{
			gameController.SetMoreSoldierDefense(soldiersDefenseBonus);
			gameController.Play_Built();
		}
		buildTime = armory.buildTime;
		upgrading = false;
		spriteNum = armory.spriteNum;
		spriteRenderer.sprite = armorySprites[spriteNum];
		shadows.ShowShadow(level);
		Destroy(upgAnim);
		if (lvl == 3)
		{
			maxed = true;
			if (playerInside)
			{
				gameController.BuildKey.SetActive(false);
				gameController.TrainKey.SetActive(false);
				bSign.SetTitle("Armory", "  MAXED");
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
		signTitle = "Armory " + ((level > 0) ? ("lvl. " + level) : string.Empty);
		signText2 = "Upgrade <sprite=0>" + armories[level + 1].cost + "\n\n";
	}
}
