/*
 * Keeps running totals of four player stats and sends each change to Steam; achievements are set
 * by the enum member's name. Awake publishes the instance for static access and loads the stored
 * totals, so counting continues from them. Every Steam call sits in an empty catch, so a failed
 * call leaves the local count changed and play going on.
 */
using Steamworks;
using UnityEngine;

/// <summary>
/// Unlocks achievements and keeps the counted stats through SteamUserStats. The level scene holds
/// one; its counts go on from the stats stored for the player.
/// </summary>
public class SteamStatsAndAchievements : MonoBehaviour
{
    public enum Achievement
    {
        /// <summary>
        /// Each member's ToString() is sent as the achievement's API name, so renaming a member
        /// changes the name sent to Steam.
        /// </summary>
        attack_30,
        defense_30,
        attackwheel,
        dog,
        arrowrain,
        allSpells,
        summonsoldier,
        soldiers_12,
        lv5towerwall,
        healer
    }

    public static SteamStatsAndAchievements instance;

    public int income;
    public int killedEnemies;
    public int spearKills;
    public int wheelSkulls;

    private void Awake()
    {
        instance = this;
        try
        {
            SteamUserStats.GetStat("income", out income);
            SteamUserStats.GetStat("killed_enemies", out killedEnemies);
            SteamUserStats.GetStat("spear_kills", out spearKills);
            SteamUserStats.GetStat("wheel_skulls", out wheelSkulls);
        }
        catch { }
    }

    public void UnlockAchievement(Achievement achievement)
    {
        try
        {
            SteamUserStats.SetAchievement(achievement.ToString());
            SteamUserStats.StoreStats();
        }
        catch { }
    }

    /// <summary>
    /// Adds to the running total, then stores it right away, as the other counters do.
    /// </summary>
    public void statIncome(int gold)
    {
        income += gold;
        StoreStat("income", income);
    }

    public void statKilledEnemies()
    {
        killedEnemies++;
        StoreStat("killed_enemies", killedEnemies);
    }

    public void statSpearKills()
    {
        spearKills++;
        StoreStat("spear_kills", spearKills);
    }

    public void statWheelSkulls()
    {
        wheelSkulls++;
        StoreStat("wheel_skulls", wheelSkulls);
    }

    /// <summary>
    /// Sets the stat first, then calls StoreStats so the change is saved to Steam.
    /// </summary>
    private void StoreStat(string name, int value)
    {
        try
        {
            SteamUserStats.SetStat(name, value);
            SteamUserStats.StoreStats();
        }
        catch { }
    }
}
