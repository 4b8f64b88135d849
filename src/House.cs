/*
 * Holds the data for one house level: build cost, build time, upgrading flag and sprite index from
 * the constructor; housesSprites is not set by it.
 */
using UnityEngine;

public class House
{
	public int cost = 20;

	public int level;

	public float buildTime = 2f;

	public bool upgrading;

	public int spriteNum;

	public Sprite[] housesSprites;

	public House(int level_id, int build_cost, float build_time, bool is_upgrading, int spriteN)
	{
		level = level_id;
		cost = build_cost;
		buildTime = build_time;
		upgrading = is_upgrading;
		spriteNum = spriteN;
	}
}
