using UnityEngine;

/// <summary>
/// Runs the waves. waveId is the current wave, enemyCnt the enemies of it still alive.
/// </summary>
public class WaveController : MonoBehaviour
{
    public int waveId;
    public int enemyCnt;
    public int playMusicInd;
    public int playMusicWaves;

    public void DestroyEnemy()
    {
    }

    public void SkipWave()
    {
    }
}
