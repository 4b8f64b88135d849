using System;

/// <summary>
/// Makes the GameData a save starts from: the list strings empty rather than null (SaveData
/// appends to balistaPos), full life, the starting coins, and the spell waves at 1000 (not active),
/// as GAMEController has them before anything is loaded.
/// </summary>
public class SerializedData
{
    public GameData GetSerializedObject()
    {
        GameData data = new GameData();

        data.villagers = string.Empty;
        data.villagersActions = string.Empty;
        data.soldiersLevel = string.Empty;
        data.soldiersPosX = string.Empty;
        data.soldiersHP = string.Empty;
        data.soldiersAction = string.Empty;
        data.gladiatorsPosX = string.Empty;
        data.gladiatorsHP = string.Empty;
        data.archersLevel = string.Empty;
        data.archersPosX = string.Empty;
        data.archersHP = string.Empty;
        data.archersAction = string.Empty;
        data.balistaPos = string.Empty;

        data.life = 1000;
        data.coins = 25;
        data.arrowRainWave = 1000;
        data.vikingWave = 1000;
        data.eaglesWave = 1000;

        data.playedTime = TimeSpan.Zero;
        data.lastSaveTime = DateTime.Now;
        return data;
    }
}
