/*
 * Runs a three-level house that the player upgrades with Build and that spawns villagers.
 * LateUpdate pays houses[level + 1].cost and starts a timed upgrade. Upgrade calls SetHouse with
 * farmerWave -1, while a startup restore passes a saved wave. SetHouse applies the level and
 * decides how many CreateVillager calls to make from farmerBorn, the current wave and a cap of
 * eight villagers. houseNum chooses which side's walls a villager created between waves goes to
 * repair.
 */
using InControl;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HouseController : MonoBehaviour
{
	public int typeId = 5;

	public int cost = 20;

	public int level;

	public float buildTime = 5f;

	public House[] houses = new House[3]
	{
		new House(0, 0, 5f, false, 0),
		new House(1, 9, 5f, false, 1),
		new House(2, 11, 5f, false, 2)
	};

	public bool upgrading;

	public int spriteNum;

	public Sprite[] housesSprites;

	private bool playerInside;

	private SpriteRenderer spriteRenderer;

	private House house;

	public GAMEController gameController;

	private bool maxed;

	public FarmerController[] villagers;

	public GameObject upgradeAnim;

	private GameObject upgAnim;

	/// <summary>
	/// Values below 4 send new villagers to the left walls, and other values to the right walls.
	/// Each villager is also stamped with this value as fromHouse.
	/// </summary>
	public int houseNum;

	public BuildingsSign bSign;

	public string signTitle;

	private string signText2;

	/// <summary>
	/// The earliest wave id at which an upgrade may spawn the wave-gated villager. It is set to the
	/// current wave + 3 each time that villager is spawned.
	/// </summary>
	public int farmerBorn;

	private BuildingShadow shadows;

	private void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		shadows = GetComponentInChildren<BuildingShadow>();
		SetSignText();
	}

	private void LateUpdate()
	{
		if (gameController.player.pControls.Build.WasPressed && playerInside && !maxed && !gameController.player.paused)
		{
			if (!upgrading && gameController.coins - houses[level + 1].cost >= 0f)
			{
				gameController.PayCoins(houses[level + 1].cost);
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
				bSign.SetTitle("House", "  MAXED");
			}
		}
	}

	private void OnTriggerExit2D(Collider2D collision)
	{
		if (!collision.CompareTag("Player")) return;
		gameController.BuildKey.SetActive(false);
		gameController.TrainKey.SetActive(false);
		spriteRenderer.color = Color.white;
		playerInside = false;
		bSign.SetTitle(string.Empty, string.Empty);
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
		SetHouse(level, -1, startGame: false);
		try
		{
			SteamUserStats.SetStat("buildings", 1);
			SteamUserStats.StoreStats();
		}
		catch
		{
		}
	}

	public void SetHouse(int lvl, int farmerWave, bool startGame)
	{
		level = lvl;
		house = houses[lvl];
		cost = house.cost;
		// A saved wave only restores farmerBorn. The -1 passed by Upgrade instead spawns one extra
		// villager on reaching level 2, flagged as a startup spawn so it skips wall repair.
		if (farmerWave != -1)
		{
			farmerBorn = farmerWave;
		}
		else if (lvl == 2 && gameController.villagers.Count < 8)
		{
			CreateVillager(setBornWave: false, isStartGame: true);
		}
		// Example: upgrading to level 1 during wave 4 with farmerBorn 0 and five villagers spawns
		// one villager and sets farmerBorn to 7, so the next gated spawn needs wave 7 or later.
		if (!startGame)
		{
			if (lvl == 1 && farmerBorn <= gameController.waveC.waveId && gameController.villagers.Count < 8)
			{
				CreateVillager(setBornWave: true, isStartGame: false);
			}
			if (lvl == 2 && farmerBorn <= gameController.waveC.waveId && gameController.villagers.Count < 8)
			{
				// Level 2 may add one more villager that leaves farmerBorn alone when fewer than
				// seven exist, followed by the villager that resets farmerBorn.
				if (gameController.villagers.Count < 7)
				{
					CreateVillager(setBornWave: false, isStartGame: false);
				}
				CreateVillager(setBornWave: true, isStartGame: false);
			}
			gameController.Play_Built();
		}
		buildTime = house.buildTime;
		upgrading = false;
		spriteNum = house.spriteNum;
		spriteRenderer.sprite = housesSprites[spriteNum];
		shadows.ShowShadow(level);
		Destroy(upgAnim);
		if (lvl == 2)
		{
			maxed = true;
			if (playerInside)
			{
				gameController.BuildKey.SetActive(false);
				gameController.TrainKey.SetActive(false);
				bSign.SetTitle("House", "  MAXED");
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

	public void CreateVillager(bool setBornWave, bool isStartGame)
	{
		// At level 0 no villager is made, so calls before the first upgrade do nothing.
		if (level <= 0)
		{
			return;
		}
		// Random.Range with int bounds excludes 3, so one of the first three prefabs is picked.
		FarmerController villager = Instantiate(villagers[Random.Range(0, 3)], new Vector3(transform.position.x, 0.76f, 0f), transform.rotation);
		villager.fromHouse = houseNum;
		if (setBornWave)
		{
			farmerBorn = gameController.waveC.waveId + 3;
		}
		gameController.AddVillager(villager);
		// A repair trip starts only between waves, outside startup, and for villagers whose
		// goTrain is 0. It is aimed at whatever the left or right wall check returns.
		if (gameController.betweenWaves && !isStartGame)
		{
			if (houseNum < 4)
			{
				if (villager.goTrain == 0)
				{
					villager.GoRepairWall(gameController.CheckIfLeftWallsDamaged());
				}
			}
			else if (villager.goTrain == 0)
			{
				villager.GoRepairWall(gameController.CheckIfRightWallsDamaged());
			}
		}
	}

	/// <summary>
	/// Spawns a villager at a given x instead of the house position, with no change to farmerBorn
	/// and no repair trip.
	/// </summary>
	public void CreateVillager(float x)
	{
		if (level > 0)
		{
			FarmerController villager = Instantiate(villagers[Random.Range(0, 3)], new Vector3(x, 0.76f, 0f), transform.rotation);
			villager.transform.position = new Vector3(x, 0.76f, 0f);
			villager.fromHouse = houseNum;
			gameController.AddVillager(villager);
		}
	}

	public void SetSignText()
	{
		signTitle = "House " + ((level > 0) ? ("lvl. " + level) : string.Empty);
		signText2 = "Upgrade <sprite=0>" + houses[level + 1].cost + "\n\n";
	}

	public void CheckNewVillagerToRepair(FarmerController villagerInstance)
	{
		if (gameController.betweenWaves)
		{
			if (houseNum < 4)
			{
				if (villagerInstance.goTrain == 0)
				{
				}
			}
			else if (villagerInstance.goTrain == 0)
			{
			}
		}
	}
}
