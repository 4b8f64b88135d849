/*
 * Data for one woodcutter level: upgrade cost, gold earned, spears gained, build time and sprite
 * index, filled by the constructor in argument order.
 */
using UnityEngine;

public class Woodcutter
{
    public int level;
    public int cost = 20;
    public int goldEarn = 2;
    public int spearGain;
    public float buildTime = 5;
    public bool upgrading;
    public int spriteNum;
    public Sprite[] wCutterSprites;
    public Woodcutter(int level_id, int build_cost, int gold_earn, int spear_gain, float build_time, bool is_upgrading, int spriteN)
    {
        level = level_id;
        cost = build_cost;
        goldEarn = gold_earn;
        spearGain = spear_gain;
        buildTime = build_time;
        upgrading = is_upgrading;
        spriteNum = spriteN;
    }
}
