/*
 * Data for one wall level: upgrade cost, maximum health, build time and sprite index, filled by
 * the constructor in argument order.
 */
using UnityEngine;

public class Wall
{
    public int level;
    public int cost = 20;
    public int health = 500;
    public float buildTime = 5;
    public bool upgrading;
    public int spriteNum;
    public Sprite[] wallSprites;

    public Wall(int level_id, int build_cost, int b_health, float build_time, bool is_upgrading, int spriteN)
    {
        level = level_id;
        cost = build_cost;
        health = b_health;
        buildTime = build_time;
        upgrading = is_upgrading;
        spriteNum = spriteN;
    }
}
