/*
 * Holds the data for one balista factory level: build cost, cost to train one unit, build time,
 * upgrading flag and sprite index, all copied from the constructor; balistaFactSprites is not set
 * by it.
 */
using UnityEngine;

public class BalistaFact
{
	public int typeId = 8;

	public int cost = 20;

	public int trainCost = 6;

	public int level;

	public float buildTime = 5f;

	public bool upgrading;

	public int spriteNum;

	public Sprite[] balistaFactSprites;

	public BalistaFact(int level_id, int build_cost, int train_cost, float build_time, bool is_upgrading, int spriteN)
	{
		level = level_id;
		cost = build_cost;
		trainCost = train_cost;
		buildTime = build_time;
		upgrading = is_upgrading;
		spriteNum = spriteN;
	}
}
