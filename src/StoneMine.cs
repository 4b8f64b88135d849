/*
 * Data for one stone mine level: upgrade cost, gold earned, build time and sprite index, filled by
 * the constructor in argument order.
 */
using UnityEngine;

public class StoneMine
{
    public int level;
    public int cost = 20;
    public int goldEarn = 3;
    public float buildTime = 5;
    public bool upgrading;
    public int spriteNum;
    public Sprite[] sMineSprites;

    public StoneMine(int level_id, int build_cost, int gold_earn, float build_time, bool is_upgrading, int spriteN)
    {
        level = level_id;
        cost = build_cost;
        goldEarn = gold_earn;
        buildTime = build_time;
        upgrading = is_upgrading;
        spriteNum = spriteN;
    }
}
