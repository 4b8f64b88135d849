/*
 * Spawns count falling rocks at random x positions between -55 and 195 on this object's row.
 */
using UnityEngine;

public class SnowRocksController : MonoBehaviour
{
    private Transform transfrom;
    public BossDamageObject2 rockPrefab;
    public int count;

    public void StartSnowRocksFalling(){
        if(count > 0){
            for(int i = 0; i<count; i++){
                SetXPositionAndEnable(Random.Range(-55,195));
            }
        }
    }

    public void SetXPositionAndEnable(float x){
        // The controller itself moves to each x and is enabled, and each rock clone starts at its
        // position.
        transform.position = new Vector2(x, transform.position.y);
        gameObject.SetActive(true);

        BossDamageObject2 rock = Instantiate(rockPrefab, new Vector3(transform.position.x, transform.position.y, 
            transform.position.z), Quaternion.identity);
        // Each rock drifts left at 3 and falls at a random negative vertical speed.
        rock.rb.velocity = new Vector2(-3, Random.Range(-10,-15));

    }

}
