/*
 * Tracks the enemies inside a heal circle of radius 6.5 and heals them when the boss asks.
 */
using System.Collections.Generic;
using UnityEngine;

public class HealAreaController : MonoBehaviour
{
    public CircleCollider2D cColl;
    private float healRadius = 6.5f;
    public List<EnemyController> enemiesInRange = new List<EnemyController>();
    public float healPoints;
    private EnemyController tempEnemy;

    // Start is called before the first frame update
    void Start()
    {
        cColl.radius = healRadius;
        // The parent enemy is listed first, so the healer also heals itself.
        enemiesInRange.Add(GetComponentInParent<EnemyController>());
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("BoxEnemy"))
        {
            tempEnemy = col.GetComponentInParent<EnemyController>();
            // Only living enemies join the list. An enemy that enters twice is listed twice, and
            // each exit removes one entry.
            if(tempEnemy != null && tempEnemy.health > 0f){
                enemiesInRange.Add(tempEnemy);
            }
        }
    }
    private void OnTriggerExit2D(Collider2D col)
    {
         if (col.CompareTag("BoxEnemy"))
        {
            enemiesInRange.Remove(col.GetComponentInParent<EnemyController>());
        }
    }

    public void HealEnemiesInRange(){
        if(enemiesInRange.Count > 0 ){
            for(int i=0;i<enemiesInRange.Count;i++){
                // Each listing earns one HealEnemy call with healPoints.
                enemiesInRange[i].HealEnemy(healPoints);
            }
        }
    }
}
