/*
 * Holds the data for one mill level: build cost, health bonus, build time, upgrading flag and
 * sprite index, copied from the constructor; millSprites is not set by it.
 */
using UnityEngine;

public class Mill
{
	public int cost = 20;

	public int level;

	public float hpBonus;

	public float buildTime = 5f;

	public bool upgrading;

	public int spriteNum;

	public Sprite[] millSprites;

	public Mill(int level_id, int build_cost, float hp_bonus, float build_time, bool is_upgrading, int spriteN)
	{
		level = level_id;
		cost = build_cost;
		hpBonus = hp_bonus;
		buildTime = build_time;
		upgrading = is_upgrading;
		spriteNum = spriteN;
	}
}
