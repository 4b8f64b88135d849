/*
 * Holds the data for one barracks level: build cost, cost to train a soldier, build time,
 * upgrading flag and sprite index, copied from the constructor; BarracksSprites is not set by it.
 */
using UnityEngine;

public class Barracks
{
	public int cost = 20;

	public int trainCost = 5;

	public int level;

	public float buildTime = 2f;

	public bool upgrading;

	public int spriteNum;

	public Sprite[] BarracksSprites;

	public Barracks(int level_id, int build_cost, int train_cost, float build_time, bool is_upgrading, int spriteN)
	{
		level = level_id;
		cost = build_cost;
		trainCost = train_cost;
		buildTime = build_time;
		upgrading = is_upgrading;
		spriteNum = spriteN;
	}
}
