/*
 * Holds the data for one blacksmith level: build cost, soldier attack bonus, build time, upgrading
 * flag and sprite index, copied from the constructor, which always replaces the 1f default on the
 * bonus; bsmithSprites is not set by it.
 */
using UnityEngine;

public class Blacksmith
{
	public int typeId = 8;

	public int cost = 20;

	public int level;

	public float soldiersAttackBonus = 1f;

	public float buildTime = 5f;

	public bool upgrading;

	public int spriteNum;

	public Sprite[] bsmithSprites;

	public Blacksmith(int level_id, int build_cost, float s_attack_bonus, float build_time, bool is_upgrading, int spriteN)
	{
		level = level_id;
		cost = build_cost;
		soldiersAttackBonus = s_attack_bonus;
		buildTime = build_time;
		upgrading = is_upgrading;
		spriteNum = spriteN;
	}
}
