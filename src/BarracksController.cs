/*
 * Runs the four-level barracks: Build upgrades it through the barracks table and, from level 1 on,
 * Train turns a villager into a soldier. CallSoldier pays trainCost, sends the first villager in
 * gameController.villagers toward barrackPos and drops it from that list; TrainSoldier then spawns
 * and registers the soldier. SetBarracks applies a level and copies it into
 * gameController.barracksLvl, and finishing an upgrade at level 2 opens tutorial 6.
 */
using InControl;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BarracksController : MonoBehaviour
{
	public int typeId = 7;

	public int cost = 20;

	/// <summary>
	/// Training charges this field, while the sign shows the table's trainCost.
	/// </summary>
	public int trainCost = 2;

	public int level;

	public float buildTime = 5f;

	public Barracks[] barracks = new Barracks[4]
	{
		new Barracks(0, 0, 0, 6f, false, 0),
		new Barracks(1, 6, 2, 6f, false, 1),
		new Barracks(2, 8, 2, 7f, false, 2),
		new Barracks(3, 9, 2, 8f, false, 3)
	};

	public bool upgrading;

	public int spriteNum;

	public Sprite[] barracksSprites;

	private bool playerInside;

	/// <summary>
	/// Villagers walk to this point: the building's x at a fixed height of 0.75, set once in Awake.
	/// </summary>
	private Vector3 barrackPos;

	private SpriteRenderer spriteRenderer;

	private Barracks barrack;

	public GameObject upgradeAnim;

	private GameObject upgAnim;

	public GAMEController gameController;

	private bool maxed;

	public InfantryController soldiersPrefab;

	private FarmerController villager;

	public BuildingsSign bSign;

	public string signTitle;

	private string signText2;

	private AudioSource aud;

	private BuildingShadow shadows;

	private void Awake()
	{
		barrackPos = new Vector3(transform.position.x, 0.75f, 0f);
		spriteRenderer = GetComponent<SpriteRenderer>();
		SetSignText();
		aud = GetComponent<AudioSource>();
		shadows = GetComponentInChildren<BuildingShadow>();
	}

	private void LateUpdate()
	{
		if (gameController.player.pControls.Build.WasPressed && playerInside && !maxed && !gameController.player.paused)
		{
			if (!upgrading && gameController.coins - barracks[level + 1].cost >= 0f)
			{
				gameController.PayCoins(barracks[level + 1].cost);
				gameController.PlayBuildingUpgrade();
				UpgradeBuilding();
			}
			else
			{
				gameController.PlayNoMoneySound();
			}
		}
		if (gameController.player.pControls.Train.WasPressed && playerInside && level > 0 && !upgrading && !gameController.player.paused)
		{
			// Only coins are checked here. A missing villager is handled inside CallSoldier, which
			// plays a different sound.
			if (gameController.coins - trainCost >= 0f)
			{
				CallSoldier();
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
			spriteRenderer.color = new Color(0.909f, 1f, 0.24f);
			playerInside = true;
			if (!maxed)
			{
				gameController.BuildKey.SetActive(true);
				if (level == 0)
				{
					gameController.TrainKey.SetActive(false);
				}
				else if (!upgrading || level > 1)
				{
					gameController.TrainKey.SetActive(true);
				}
				bSign.SetTitle(signTitle, signText2);
			}
			else
			{
				gameController.BuildKey.SetActive(false);
				gameController.TrainKey.SetActive(true);
				bSign.SetTitle("Barracks", "  MAXED \nTrain <sprite=0>" + barrack.trainCost);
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
		SetBarracks(level, startGame: false);
		// This runs after SetBarracks, so it fires each time an upgrade finishes at level 2, but
		// not when SetBarracks restores a level at startup.
		if (level == 2)
		{
			gameController.tutorialC.gameObject.SetActive(true);
			gameController.tutorialC.ShowTutorial(6);
		}
		try
		{
			SteamUserStats.SetStat("buildings", 1);
			SteamUserStats.StoreStats();
		}
		catch
		{
		}
	}

	public void SetBarracks(int lvl, bool startGame)
	{
		barrack = barracks[lvl];
		// Level comes from the entry's own level, which equals its index in the table.
		level = barrack.level;
		buildTime = barrack.buildTime;
		upgrading = false;
		spriteNum = barrack.spriteNum;
		spriteRenderer.sprite = barracksSprites[spriteNum];
		shadows.ShowShadow(level);
		Destroy(upgAnim);
		gameController.barracksLvl = level;
		if (lvl == 3)
		{
			maxed = true;
			if (playerInside)
			{
				gameController.BuildKey.SetActive(false);
				gameController.TrainKey.SetActive(true);
				bSign.SetTitle("Barracks", "  MAXED \nTrain <sprite=0>" + barrack.trainCost);
			}
		}
		else
		{
			SetSignText();
			if (playerInside)
			{
				gameController.BuildKey.SetActive(true);
				gameController.TrainKey.SetActive(true);
				bSign.SetTitle(signTitle, signText2);
			}
		}
		if (!startGame)
		{
			gameController.Play_Built();
		}
	}

	private void CallSoldier()
	{
		if (gameController.villagers.Count > 0)
		{
			gameController.PayCoins(trainCost);
			// The villager is removed from gameController's list right after being sent, so the
			// next call picks a different one.
			villager = gameController.villagers[0];
			villager.GoTrainSoldier(barrackPos);
			gameController.RemoveVillager(villager);
			gameController.PlayBuildingUpgrade();
		}
		else
		{
			gameController.PlayNoMoneySound2();
		}
	}

	/// <summary>
	/// Spawns at the building's x at height 0.78, with health scaled by moreSoldiersHP. Any
	/// exception from CheckSoldiersCnt is swallowed, so the soldier stays registered.
	/// </summary>
	public void TrainSoldier()
	{
		InfantryController newSoldier = Instantiate(soldiersPrefab, new Vector2(transform.position.x, 0.78f), transform.rotation);
		aud.Play();
		newSoldier.health = newSoldier.baseHealth * gameController.moreSoldiersHP;
		newSoldier.SetSoldierBonuses();
		gameController.AddInfantry(newSoldier);
		try
		{
			gameController.CheckSoldiersCnt();
		}
		catch
		{
		}
	}

	public void SetSignText()
	{
		signTitle = "Barracks " + ((level > 0) ? ("lvl. " + level) : string.Empty);
		signText2 = "Upgrade <sprite=0>" + barracks[level + 1].cost;
		if (level > 0)
		{
			signText2 = signText2 + "\nTrain <sprite=0>" + barracks[level + 1].trainCost;
		}
		else
		{
			signText2 += "\n\n";
		}
	}
}
