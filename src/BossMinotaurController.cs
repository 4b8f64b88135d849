/*
 * Runs a boss enemy that walks toward emperorPos and fights whatever its trigger collider touches.
 * It also takes damage from arrows, arrow rain and hazard floors. OnTriggerEnter2D sets the hit
 * code: 1 is a building, 2 a soldier, 3 the emperor and 4 a dog. Any nonzero code halts walking in
 * FixedUpdate. PerformAttack rolls the attack and its damage, and MakeDamage schedules the strike
 * by method name after hitRate. After a soldier or dog falls, the trigger radius drops to 0 until
 * RestoreRange brings back radius and walking.
 */
using UnityEngine;

public class BossMinotaurController : EnemyController
{
	/// <summary>
	/// Roll from 1 to 10 made by PerformAttack; 1 to 3 picks the 70-damage attack2.
	/// </summary>
	private int randomAttack;

	private float lastFloorTick;

	public GameObject walkingDust;

	private ParticleSystem green_blood;

	public GameObject fireEffect;

	public override void Awake()
	{
		base.Awake();
		aud = GetComponent<AudioSource>();
		gameController.StartHeavySnow();
		mCollider = GetComponent<CircleCollider2D>();
		// The trigger radius equals range; it is zeroed after a killing blow and restored by
		// RestoreRange.
		mCollider.radius = range;
		anim = GetComponent<Animator>();
		rb = GetComponent<Rigidbody2D>();
		green_blood = GetComponent<ParticleSystem>();
	}

	public void Start()
	{
		// Fixed spawn height for this boss.
		transform.position = new Vector3(transform.position.x, 1.44f, transform.position.z);
		anim.SetBool("moving", true);
		walkingDust.SetActive(true);
		// Delay, in seconds, between MakeDamage and the strike it schedules.
		hitRate = 0.35f;
	}

	private void FixedUpdate()
	{
		// Hit codes 1 to 4 all stop the march; inside FixedUpdate, Time.deltaTime returns the
		// fixed timestep.
		if (hit == 0)
		{
			rb.MovePosition(Vector3.MoveTowards(transform.position, emperorPos, speed * Time.deltaTime));
		}
		// Poison and fire share lastFloorTick. When both are set, only the 1-damage poison tick applies,
		// at most once every 1.1 s.
		if (poisoned && Time.time > 1.1f + lastFloorTick)
		{
			TakeDamage(1f);
			lastFloorTick = Time.time;
		}
		if (onfire && Time.time > 1.1f + lastFloorTick)
		{
			TakeDamage(1.5f);
			lastFloorTick = Time.time;
		}
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag("BuildingFrontBox"))
		{
			objHealth = col.GetComponentInChildren<ObjectHealth>();
			if (objHealth.health > 0f)
			{
				speed = 0f;
				FlipControl(objHealth.transform.position.x);
				anim.SetBool("moving", false);
				Invoke("HideWalkDust", 0.2f);
				anim.SetBool("hit", true);
				hit = 1;
			}
		}
		if (col.CompareTag("BoxSoldier") && (fightSoldier == null || fightSoldier.health <= 0f))
		{
			// This branch runs only when no current soldier is alive, so a second soldier arriving
			// mid-fight is ignored.
			fightSoldier = col.GetComponentInParent<Soldier>();
			if (fightSoldier.health > 0f)
			{
				FlipControl(fightSoldier.transform.position.x);
				speed = 0f;
				anim.SetBool("moving", false);
				Invoke("HideWalkDust", 0.2f);
				anim.SetBool("hit", true);
				hit = 2;
			}
		}
		if (col.CompareTag("BoxDog") && (fightSoldier == null || fightSoldier.health <= 0f))
		{
			fightDog = col.GetComponentInParent<DogController>();
			if (!fightDog.dead && fightDog.health > 0f)
			{
				FlipControl(fightDog.transform.position.x);
				speed = 0f;
				anim.SetBool("moving", false);
				Invoke("HideWalkDust", 0.2f);
				anim.SetBool("hit", true);
				hit = 4;
			}
		}
		// Speed is not zeroed here; the nonzero hit code still stops movement.
		if (col.CompareTag("Emperor"))
		{
			emperor = col.GetComponent<EmperorController>();
			anim.SetBool("moving", false);
			Invoke("HideWalkDust", 0.2f);
			anim.SetBool("hit", true);
			hit = 3;
		}
		if (col.CompareTag("FireFloor"))
		{
			ColorOrange();
		}
		if (col.CompareTag("IceFloor"))
		{
			ColorBlue();
		}
		if (col.CompareTag("PoisonFloor"))
		{
			ColorGreen();
		}
		if (col.CompareTag("Arrow"))
		{
			Arrow arrow = col.gameObject.GetComponent<Arrow>();
			if (!aud.isPlaying)
			{
				aud.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
			}
			Hitted(arrow.damage);
			if (arrow.pierceEnemies <= 0)
			{
				// An arrow with no pierce left sticks in a living boss: it turns kinematic, moves
				// 0.2 along z, becomes a child, stops, and is destroyed after 0.5 s.
				if (health > 0f)
				{
					col.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
					if (arrow.hasHitAnimation)
					{
						arrow.PlayHitAnimation();
					}
					col.transform.Translate(0.2f * Vector3.forward);
					col.transform.parent = transform;
					col.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
					TakeDamage(arrow.damage);
					Destroy(col.gameObject, 0.5f);
				}
			}
			else if (arrow.pierceEnemies > 1000)
			{
				// A large pierce count loses one per enemy, and the arrow keeps flying after
				// dealing damage.
				arrow.pierceEnemies--;
				TakeDamage(arrow.damage);
			}
		}
		if (col.CompareTag("ArrowRainDamage") && health > 0f)
		{
			// Both bounds shift up by arrowRainUnlocked; with 1 they become 4 and 8.
			randomRainDamage = Random.Range(3 + gameController.arrowRainUnlocked, 7 + gameController.arrowRainUnlocked);
			TakeDamage(randomRainDamage);
		}
	}

	private void OnTriggerExit2D(Collider2D col)
	{
		if (col.CompareTag("BuildingFront"))
		{
			// Only the hit code is cleared; animation flags and speed are left as they were.
			hit = 0;
		}
		// Leaving any hazard floor clears both poison and fire together.
		if (col.CompareTag("IceFloor") || col.CompareTag("PoisonFloor") || col.CompareTag("FireFloor"))
		{
			poisoned = false;
			onfire = false;
			ReturnColor();
		}
	}

	/// <summary>
	/// A freezed boss keeps 70% of mspeed after leaving a floor; otherwise full speed returns.
	/// </summary>
	private void ReturnColor()
	{
		if (freezed)
		{
			speed = mspeed * 0.7f;
		}
		else
		{
			speed = mspeed;
		}
	}

	/// <summary>
	/// Negates localScale.x only when the facing must change, tracked by flipLeft. Example: facing
	/// left at x 5, a target at x 8 flips the scale and clears flipLeft.
	/// </summary>
	private void FlipControl(float x)
	{
		if (transform.position.x < x)
		{
			if (flipLeft)
			{
				transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
			}
			flipLeft = false;
		}
		else
		{
			if (!flipLeft)
			{
				transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
			}
			flipLeft = true;
		}
	}

	private void StopHitting()
	{
		// Faces the emperor again and resumes the march at full mspeed.
		FlipControl(emperorPos.x);
		anim.SetBool("hit", false);
		anim.SetBool("attack1", false);
		anim.SetBool("attack2", false);
		anim.SetBool("moving", true);
		walkingDust.SetActive(true);
		speed = mspeed;
	}

	private void DestroyGameObject()
	{
		Destroy(gameObject);
	}

	public void MakeDamage()
	{
		if (hit == 1)
		{
			// When SetHealth returns false, the building fight ends.
			if (!objHealth.SetHealth(damage))
			{
				hit = 0;
				StopHitting();
			}
		}
		else if (hit == 2)
		{
			if (fightSoldier != null && fightSoldier.health > 0f)
			{
				// Includes defense. Example: health 60, damage 45, defense 3 gives 18, a normal
				// strike; health 40 gives -2, the killing blow.
				if (fightSoldier.health - damage + fightSoldier.defense > 0f)
				{
					Invoke("CheckAndAttack", hitRate);
					return;
				}
				// The zero radius blocks new contacts. Flags clear at 0.3 s, CheckAndAttack2 lands
				// at 0.35 s and clears fightSoldier, and walking resumes at 2 s.
				mCollider.radius = 0f;
				if (fightSoldier.health > 0f)
				{
					Victory();
				}
				Invoke("CheckAndAttack2", hitRate);
				Invoke("StopHit", 0.3f);
				Invoke("RestoreRange", 2f);
			}
			else
			{
				// The soldier is already gone, so the boss stops at once and resumes after 1 s.
				mCollider.radius = 0f;
				StopHit();
				Invoke("RestoreRange", 1f);
			}
		}
		else if (hit == 4)
		{
			if (fightDog != null)
			{
				// A living dog gets the next strike after hitRate.
				if (fightDog != null && !fightDog.dead)
				{
					Invoke("CheckAndAttackDog", hitRate);
					return;
				}
				mCollider.radius = 0f;
				if (fightDog.health > 0f)
				{
					Victory();
				}
				Invoke("CheckAndAttackDog", hitRate);
				Invoke("StopHit", 0.3f);
				Invoke("RestoreRange", 2f);
			}
			else
			{
				mCollider.radius = 0f;
				StopHit();
				Invoke("RestoreRange", 1f);
			}
		}
		else
		{
			// Hit code 3, and any other code reaching here, strikes the emperor.
			Invoke("CheckAndAttackEmperor", hitRate);
		}
	}

	public void PerformAttack()
	{
		if (anim.GetBool("hit"))
		{
			anim.SetBool("moving", false);
			Invoke("HideWalkDust", 0.2f);
			// Integer Random.Range excludes 11, so the roll is 1 to 10. Rolls 4 to 10 (70%) do 45
			// damage with attack1; rolls 1 to 3 (30%) do 70 with attack2.
			randomAttack = Random.Range(1, 11);
			speed = 0f;
			if (randomAttack > 3)
			{
				damage = 45f;
				anim.SetBool("attack2", false);
				anim.SetBool("attack1", true);
			}
			else
			{
				damage = 70f;
				anim.SetBool("attack1", false);
				anim.SetBool("attack2", true);
			}
		}
	}

	public override void TakeDamage(float dmg)
	{
		try
		{
			// Damage after death is ignored, so the death sequence runs once.
			if (health <= 0f)
			{
				return;
			}
			// Damage that leaves health above 0 is subtracted; 2 health hit for 1 leaves 1.
			if (health - dmg > 0f)
			{
				health -= dmg;
				return;
			}
			// Death zeroes stats, plays the particles, reports to waveC and calls KillEnemy.
			health = 0f;
			speed = 0f;
			damage = 0f;
			green_blood.Play();
			anim.SetBool("hurt", true);
			waveC.DestroyEnemy();
			KillEnemy();
		}
		catch
		{
		}
	}

	public override void KillEnemy()
	{
		try
		{
			// Stops the rain and clears the animation flags; health is already 0 when reached from
			// TakeDamage.
			gameController.StopRain();
			speed = 0f;
			damage = 0f;
			health = 0f;
			aud.PlayOneShot(dieSounds[Random.Range(0, dieSounds.Length)]);
			anim.SetBool("attack1", false);
			anim.SetBool("attack2", false);
			anim.SetBool("moving", false);
			Invoke("HideWalkDust", 0.2f);
			anim.SetBool("hit", false);
			anim.SetBool("hurt", true);
		}
		catch
		{
		}
	}

	public void RestoreRange()
	{
		StopHitting();
		// Restoring the radius lets new targets be engaged.
		mCollider.radius = range;
	}

	private void RemoveArrows()
	{
		// Deactivates every child object, not only stuck arrows.
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	private void CheckAndAttack()
	{
		aud.PlayOneShot(fightSounds[Random.Range(0, fightSounds.Length)]);
		fightSoldier.TakeDamage(damage);
	}

	private void CheckAndAttack2()
	{
		try
		{
			aud.PlayOneShot(fightSounds[Random.Range(0, fightSounds.Length)]);
			fightSoldier.TakeDamage(damage);
			// Clearing fightSoldier lets the next soldier trigger start a fight.
			fightSoldier = null;
		}
		catch
		{
		}
	}

	private void CheckAndAttackEmperor()
	{
		emperor.MakeEmperorDamage(damage);
	}

	private void CheckAndAttackDog()
	{
		aud.PlayOneShot(fightSounds[Random.Range(0, fightSounds.Length)]);
		fightDog.TakeDamage(damage);
	}

	private void Victory()
	{
		aud.PlayOneShot(victorySounds[Random.Range(0, victorySounds.Length)]);
	}

	private void StopHit()
	{
		anim.SetBool("attack1", false);
		anim.SetBool("attack2", false);
		anim.SetBool("hit", false);
		hit = 0;
	}

	public void ColorOrange()
	{
		onfire = true;
	}

	public void ColorBlue()
	{
		// Multiplies each time, so two ice entries leave 0.49 of the speed.
		speed *= 0.7f;
	}

	public void ColorGreen()
	{
		poisoned = true;
	}

	private void Hitted(float admg)
	{
		if (admg > 0f)
		{
			if (!aud.isPlaying)
			{
				aud.PlayOneShot(hurtSounds[Random.Range(0, hurtSounds.Length)]);
			}
			// The flinch lasts 0.3 s; an mspeed of 3 drops to 1.2.
			speed *= 0.4f;
			Invoke("ReturnColor2", 0.3f);
		}
	}

	private void ReturnColor2()
	{
		// A speed of 0 means the boss is fighting or dead, so it stays stopped.
		if (speed != 0f)
		{
			speed = mspeed;
		}
	}

	public void HideWalkDust()
	{
		walkingDust.SetActive(false);
	}

	public void ShowFireEffect()
	{
		try
		{
			fireEffect.SetActive(true);
			// The fire effect shows for 0.23 s per call.
			Invoke("HideFireEffect", 0.23f);
		}
		catch
		{
		}
	}

	public void HideFireEffect()
	{
		try
		{
			fireEffect.SetActive(false);
		}
		catch
		{
		}
	}
}
