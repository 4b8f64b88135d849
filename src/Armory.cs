/*
 * Holds one serializable armory level row: upgrade cost, a soldier defense value, build time,
 * sprite index and a smoke offset.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Steamworks;

[System.Serializable]
public class Armory
{
    public int level;
    public int cost = 20;
    public int typeId = 8;
    public float soldiersDef = 1f;
    public float buildTime = 5f;
    public bool upgrading;
    public int spriteNum;
    public Sprite[] armorySprites;
    public float smokeX;
    public float smokeY;

    /// <summary>
    /// Copies each argument into its field; typeId and armorySprites keep their defaults.
    /// </summary>
    public Armory(int level_id, int build_cost, float soldiers_def, float build_time, bool is_upgrading, int spriteN, float smoke_x, float smoke_y)
    {
        level = level_id;
        cost = build_cost;
        soldiersDef = soldiers_def;
        buildTime = build_time;
        upgrading = is_upgrading;
        spriteNum = spriteN;
        smokeX = smoke_x;
        smokeY = smoke_y;
    }
}
