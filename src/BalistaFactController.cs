/*
 * Runs the two-level balista factory: from level 0 the player pays balistaFacts[1].cost to upgrade
 * once, after which Train spends trainCost coins to spawn a balista, at most two at a time.
 * LateUpdate reads the Build and Train inputs while playerInside is set, UpgradeBuilding starts a
 * timed upgrade that ends in SetBalistaFact, and TrainBalista spawns the unit and picks its slot.
 * The trigger callbacks and SetBalistaFact keep the shared Build and Train key prompts and the
 * sign in step with level, maxed and gameController.balistasCnt.
 */
using InControl;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BalistaFactController : MonoBehaviour
{
	public int typeId = 8;

	public int cost = 20;

	/// <summary>
	/// Training always charges this field, not the table's trainCost.
	/// </summary>
	private int trainCost = 6;

	public int level;

	public float buildTime = 5f;

	public BalistaFact[] balistaFacts = new BalistaFact[2]
	{
		new BalistaFact(0, 0, 0, 7f, false, 0),
		new BalistaFact(1, 15, 6, 7f, false, 1)
	};

	public bool upgrading;

	public int spriteNum;

	public Sprite[] balistaFactSprites;

	private bool playerInside;

	private SpriteRenderer spriteRenderer;

	private BalistaFact balistaFact;

	public GameObject upgradeAnim;

	private GameObject upgAnim;

	public GAMEController gameController;

	private bool maxed;

	public BuildingsSign bSign;

	public string signTitle;

	private string signText2;

	private AudioSource aud;

	public ArcherController balista;

	private BuildingShadow shadows;

	private void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		SetSignText();
		aud = GetComponent<AudioSource>();
		shadows = GetComponentInChildren<BuildingShadow>();
	}

	private void LateUpdate()
	{
		if (gameController.player.pControls.Build.WasPressed && playerInside && !maxed && !gameController.player.paused)
		{
			if (!upgrading && gameController.coins - balistaFacts[level + 1].cost >= 0f)
			{
				gameController.PayCoins(balistaFacts[level + 1].cost);
				gameController.PlayBuildingUpgrade();
				UpgradeBuilding();
			}
			else
			{
				gameController.PlayNoMoneySound();
			}
		}
		// level > 0 alone is not enough, because level rises as soon as an upgrade starts, so
		// !upgrading is checked as well.
		if (gameController.player.pControls.Train.WasPressed && playerInside && level > 0 && !upgrading && !gameController.player.paused)
		{
			// Low coins and an existing pair of balistas both lead to the no-money sound.
			if (gameController.coins - trainCost >= 0f && gameController.balistasCnt < 2)
			{
				gameController.PlayBuildingUpgrade();
				TrainBalista();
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
			// playerInside is set before the maxed check, so Train input still works once the
			// factory is maxed.
			if (!maxed)
			{
				gameController.BuildKey.SetActive(true);
				if (level == 0)
				{
					gameController.TrainKey.SetActive(false);
				}
				else if (!upgrading)
				{
					gameController.TrainKey.SetActive(true);
				}
				bSign.SetTitle(signTitle, signText2);
			}
			else
			{
				gameController.BuildKey.SetActive(false);
				if (gameController.balistasCnt >= 2)
				{
					gameController.TrainKey.SetActive(false);
					bSign.SetTitle("Balista Factory", "  MAXED \nMax 2 Balistas");
				}
				else
				{
					gameController.TrainKey.SetActive(true);
					bSign.SetTitle("Balista Factory", "  MAXED \nTrain <sprite=0>" + balistaFact.trainCost);
				}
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
		SetBalistaFact(level, startGame: false);
		try
		{
			SteamUserStats.SetStat("buildings", 1);
			SteamUserStats.StoreStats();
		}
		catch
		{
		}
	}

	/// <summary>
	/// Index 1 is the last table entry, so reaching it sets maxed. The sign then shows either the
	/// train price or the two-balista limit.
	/// </summary>
	public void SetBalistaFact(int lvl, bool startGame)
	{
		level = lvl;
		balistaFact = balistaFacts[lvl];
		buildTime = balistaFact.buildTime;
		upgrading = false;
		spriteNum = balistaFact.spriteNum;
		spriteRenderer.sprite = balistaFactSprites[spriteNum];
		shadows.ShowShadow(level);
		Destroy(upgAnim);
		if (lvl == 1)
		{
			maxed = true;
			if (playerInside)
			{
				gameController.BuildKey.SetActive(false);
				gameController.TrainKey.SetActive(true);
				if (gameController.balistasCnt >= 2)
				{
					gameController.TrainKey.SetActive(false);
					bSign.SetTitle("Balista Factory", "  MAXED \nMax 2 Balistas");
				}
				else
				{
					gameController.TrainKey.SetActive(true);
					bSign.SetTitle("Balista Factory", "  MAXED \nTrain <sprite=0>" + balistaFact.trainCost);
				}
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

	public void SetSignText()
	{
		signTitle = "Balista Factory " + ((level > 0) ? ("lvl. " + level) : string.Empty);
		// At level 0 the train line is replaced by two line breaks.
		signText2 = "Upgrade <sprite=0>" + balistaFacts[level + 1].cost;
		if (level > 0)
		{
			signText2 = signText2 + "\nTrain <sprite=0>" + balistaFacts[level + 1].trainCost;
		}
		else
		{
			signText2 += "\n\n";
		}
	}

	public void TrainBalista()
	{
		gameController.PayCoins(trainCost);
		// Spawns at the factory's x at a fixed height of 1.72. Health is the prefab's baseHealth
		// scaled by gameController.moreSoldiersHP.
		ArcherController newBalista = Instantiate(balista, new Vector2(transform.position.x, 1.72f), transform.rotation);
		aud.Play();
		newBalista.health = newBalista.baseHealth * gameController.moreSoldiersHP;
		newBalista.SetSoldierBonuses();
		gameController.AddBalista(newBalista.GetComponent<ArcherController>());
		// balistasCnt is read after AddBalista. With one or fewer, the new unit takes slot 1.
		// Otherwise it takes the slot opposite the first other non-null archer of level 3: if that
		// archer is in slot 1 the new one gets slot 2, and any other slot gives slot 1. If no
		// archer matches, balistaPos keeps the prefab's value.
		if (gameController.balistasCnt <= 1)
		{
			newBalista.balistaPos = 1;
		}
		else
		{
			foreach (ArcherController archer in gameController.GetArchers())
			{
				if (archer == null || archer.level != 3 || newBalista == archer)
				{
					continue;
				}
				if (archer.balistaPos == 1)
				{
					newBalista.balistaPos = 2;
				}
				else
				{
					newBalista.balistaPos = 1;
				}
				break;
			}
		}
		// After the second unit the prompt and sign switch to the limit view at once, without
		// waiting for the player to re-enter.
		if (gameController.balistasCnt >= 2)
		{
			gameController.TrainKey.SetActive(false);
			bSign.SetTitle("Balista Factory", "  MAXED \nMax 2 Balistas");
		}
	}
}
