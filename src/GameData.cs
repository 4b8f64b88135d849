/*
 * Holds the state of one save as plain public fields, so the whole object can be written and read
 * in one call. Numbered fields hold one value per wall, tower or house, and the rest are grouped
 * by buildings, troops, wheel bonuses and skills, and game progress. BinaryFormatter accepts only
 * types marked [Serializable] and stores fields by name, so renaming or removing a field can stop
 * older slot files from loading.
 */
using System;

/// <summary>
/// One saved game, written to and read from the slot files with BinaryFormatter. The soldier,
/// archer, gladiator and villager lists are kept as comma separated strings.
/// </summary>
[Serializable]
public class GameData
{
    public int musicInd;
    public int musicWaves;

    /// <summary>
    /// Walls and towers are numbered 1 to 4: walllvl1 goes with wallhp1 and towerlvl1, and so on.
    /// </summary>
    public int walllvl1, walllvl2, walllvl3, walllvl4;
    public float wallhp1, wallhp2, wallhp3, wallhp4;
    public int towerlvl1, towerlvl2, towerlvl3, towerlvl4;

    public int blacksmithlvl;
    public int armorylvl1;
    public int stoneMinelvl;
    public int woodCutterylvl;
    public int farmlvl;
    public int arenalvl;

    public int house1lvl, house2lvl, house3lvl, house4lvl, house5lvl, house6lvl;
    /// <summary>
    /// Each houseNvilWave goes with houseNlvl of the same number, from 1 to 6.
    /// </summary>
    public int house1vilWave, house2vilWave, house3vilWave, house4vilWave, house5vilWave, house6vilWave;

    public int barackslvl;
    public int archerylvl;
    public int catapultFactlvl;
    public int healerHouselvl;
    public int healers;

    public string villagers;
    public string villagersActions;

    public string soldiersLevel;
    public string soldiersPosX;
    public string soldiersHP;
    public string soldiersAction;

    public string gladiatorsPosX;
    public string gladiatorsHP;
    public int vikingsCnt;

    public string archersLevel;
    public string archersPosX;
    public string archersHP;
    public string archersAction;
    public string balistaPos;

    public float bonusSoldiersHP;
    public float bonusSoldiersDamage;
    public float bonusSoldiersDefense;
    public int bonusSpears;
    public float repairPoints;
    public float bonusTowerDamage;
    public float bonusWallHP;
    public float bonusHeroSpeed;
    public int bonusDog;
    public int skillArrowRain;
    public int skillViking;
    public int skillEagles;
    public int bonusWaveTime;
    /// <summary>
    /// The three wave fields go with the three skill fields above, in the same order: arrow rain,
    /// viking, eagles.
    /// </summary>
    public int arrowRainWave;
    public int vikingWave;
    public int eaglesWave;

    public float life;
    public float coins;
    public int diffic;
    public int bonusCoinsNextWave;
    public int wave;
    public int kids;
    public int skull_cnt;
    public int waveReached;

    /// <summary>
    /// TimeSpan and DateTime are serializable structs, so BinaryFormatter stores them along with
    /// the other fields.
    /// </summary>
    public TimeSpan playedTime;
    public DateTime lastSaveTime;
}
