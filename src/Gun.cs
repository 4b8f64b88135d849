/*
 * Fires arrows from an archer tower at the first enemy inside its trigger area. The trigger
 * callbacks keep enemiesInside current, and FixedUpdate shoots at the first entry when the parent
 * ArcherTowerController has a level above 0, is not upgrading and its fireRate cooldown has
 * passed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
public class Gun : MonoBehaviour
{
    public List<EnemyController> enemiesInside = new List<EnemyController>();
    public Arrow[] arrows;

    ArcherTowerController tower;

    float lastShot;
    void Awake()
    {
        tower =  gameObject.GetComponentInParent(typeof(ArcherTowerController)) as ArcherTowerController;
    }
    void FixedUpdate()
    {
        // tylko jesli ma wrogow w zasiegu i odnowil sie i wieza jest na 1 lvl
        // oraz gdy wrog nie zostal zabity w trakcie lotu strzaly
        if (enemiesInside.Count > 0 && tower.level > 0 && !tower.upgrading && Time.time > tower.fireRate + lastShot 
                                    && enemiesInside[0] != null)
        {
            // Aims at a fixed height of 1.62 under the enemy's x, not at the enemy's own y.
            Vector3 tDir = new Vector3(enemiesInside[0].transform.position.x, 1.62f, 0f) - transform.position;
            tDir.Normalize();
            float tAngle = Mathf.Atan2(tDir.y, tDir.x) * Mathf.Rad2Deg;
            // Example: an enemy straight to the right gives direction (1,0) and angle 0, so the
            // arrow spawns rotated -180 degrees.
            Arrow tBullet = Instantiate(arrows[0],this.transform.position, Quaternion.Euler (0, 0, tAngle-180));
            tBullet.damage = tower.damage;
            tower.PlaySound(0);
            // Speed is 13 units per second along the normalized direction.
            tBullet.rb.velocity = new Vector2(tDir.x*13, tDir.y*13);

            Destroy(tBullet.gameObject, 10);
            lastShot = Time.time;


        }

    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy") || collision.CompareTag("ArcherEnemy"))
        {
            // The Contains check keeps an enemy whose several colliders enter from being listed
            // twice.
            if(!enemiesInside.Contains(collision.GetComponentInParent<EnemyController>()))
                enemiesInside.Add(collision.GetComponentInParent<EnemyController>());
            
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy") || collision.CompareTag("ArcherEnemy"))
        {
            enemiesInside.Remove(collision.gameObject.GetComponentInParent<EnemyController>());
        }
    }
    
}
