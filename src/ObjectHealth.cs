/*
 * Tracks a wall's health and shows it as a bar whose x scale is health times scalePerHealth,
 * reporting back to the parent's WallController. SetHealth subtracts damage, updates wc.damaged,
 * and switches to the damage1 and damage2 sprites as the scale drops below 0.35 and 0.2. On
 * destruction it switches to the damage3 sprite and disables the collider. The SetRepair overloads
 * add health up to wc.health and re-enable the collider when repairing from zero. wallDamageLevel,
 * from 0 to 3, records which sprite is showing.
 */
using UnityEngine;

public class ObjectHealth : MonoBehaviour
{
    public GameObject parent;
    private WallController wc;

    public float health;
    public float scaleX = 0.45f;
    public float repairSp = 1;

    /// <summary>
    /// Hides the inherited transform property and is assigned in Awake.
    /// </summary>
    private Transform transform;
    public float scalePerHealth;

    public int repairVillagersCnt = 0;

    public int wallDamageLevel;

    private void Awake()
    {
        transform = gameObject.transform;
        wc = parent.GetComponent<WallController>();
        // The bar starts at zero scale until SetHealth or SetRepair first resizes it.
        transform.localScale = Vector3.zero;
    }

    private void Start()
    {
        // Runs once in Start, so the default repairSp of 1 becomes 10 health per SetRepair call.
        repairSp *= 10f;
    }

    // Update is called once per frame
    void Update()
    {
   
    }
    public bool SetHealth(float damage)
    {
        // Damage that leaves exactly 0 health falls into the destroyed branch.
        if (health - damage > 0)
        {
            wc.PlaySound(0);
            health -= damage;
            if (health < wc.health)
            {
                wc.damaged = true;
            }
            else
            {
                wc.damaged = false;
            }


            // For example, a scalePerHealth of 0.0045 with 50 health gives a scaleX of 0.225,
            // which falls between 0.2 and 0.35 and shows the first damage sprite.
            scaleX = health * scalePerHealth;
            transform.localScale = new Vector3(scaleX, 0.45f, 0);
            
            // The bounds are exclusive, so a scaleX of exactly 0.35 or 0.2 changes no sprite. The
            // level check makes each threshold switch sprites only once.
            if (scaleX < 0.35f &&  scaleX > 0.2f)
            {
                if (wallDamageLevel < 1)
                {
                    wallDamageLevel = 1;
                    wc.ChangeSprite(wc.damage1Sprites[wc.level - 1], damage);
                }
               
            }
            else if (scaleX < 0.2f && scaleX > 0)
            {
                if (wallDamageLevel < 2)
                {
                    wallDamageLevel = 2;
                    wc.ChangeSprite(wc.damage2Sprites[wc.level - 1], damage);
                }
                
            }
        }
        else
        {
            // When wc.level is 0, health is left as it is and only false is returned.
            if (wc.level > 0)
            {
                wc.damaged = true;

                // The smoke and sound play only on the hit that takes health from positive to
                // zero. Later hits on a destroyed wall skip them.
                if (health > 0)
                {
                    wallDamageLevel = 3;
                    wc.damageSmoke.SetActive(true);
                    wc.PlaySound(1);
                }

                health = 0;

                wc.ChangeSprite(wc.damage3Sprites[wc.level - 1], damage);

                wc.DisableCollider();

                // A zero-damage call forces level 3 even when health was already 0.
                if (damage == 0)
                {
                    wallDamageLevel = 3;
                }
            }

            return false;
        }
        return true;
    }

    public bool SetRepair()
    {
        if (health < wc.health)
        {
            if (health <= 0)
            {
                wc.EnableCollider();
            }

            health += repairSp;
            if (health > wc.health)
            {
                health = wc.health;
            }

            scaleX = health * scalePerHealth;
            transform.localScale = new Vector3(scaleX, 0.45f, 0);

            // The sprite only ever moves to a less damaged one, and only when wallDamageLevel is
            // above the new band.
            if (scaleX > 0.35f)
            {
                if (wallDamageLevel > 0)
                {
                    wc.ChangeSprite(wc.wallSprites[wc.level - 1]);
                    wallDamageLevel = 0;
                }
              
            }
            else if (scaleX < 0.35f && scaleX > 0.2f)
            {
                if (wallDamageLevel > 1)
                {
                    wc.ChangeSprite(wc.damage1Sprites[wc.level - 1]);
                    wallDamageLevel = 1;
                }
                  
            }
            else if (scaleX < 0.2f && scaleX > 0)
            {
                if (wallDamageLevel > 2)
                {
                    wc.ChangeSprite(wc.damage2Sprites[wc.level - 1]);
                    wallDamageLevel = 2;
                }
                   
            }
        }
        else
        {
            wc.damaged = false;
            // At full health, health is pinned to wc.health and false is returned.
            health = wc.health;
            return false;
        }
        return true;
    }

    public bool SetRepair(int timeLeft)
    {
        if (health < wc.health)
        {
            if (health <= 0)
            {
                wc.EnableCollider();
            }

            // Bulk repair scales with the villager count, for example 3 × 10 × 2 = 60 health. With
            // zero villagers it adds nothing but still returns true.
            health += timeLeft*repairSp*repairVillagersCnt;

            if(health > wc.health)
            {
                health = wc.health;
            }

            scaleX = health * scalePerHealth;
            transform.localScale = new Vector3(scaleX, 0.45f, 0);

            // Unlike SetRepair(), this sets the level and sprite every time, without comparing to
            // the current level.
            if (scaleX > 0.35f)
            {
                wallDamageLevel = 0;
                wc.ChangeSprite(wc.wallSprites[wc.level - 1]);
            }
            else if (scaleX < 0.35f && scaleX > 0.2f)
            {
                wallDamageLevel = 1;
                wc.ChangeSprite(wc.damage1Sprites[wc.level - 1]);
            }
            else if (scaleX < 0.2f && scaleX > 0)
            {
                wallDamageLevel = 2;
                wc.ChangeSprite(wc.damage2Sprites[wc.level - 1]);
            }
        }
        else
        {
            wc.damaged = false;
            return false;
        }
        return true;
    }

    public bool isWallDamaged()
    {
        return wc.damaged;
    }


}
