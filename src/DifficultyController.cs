/*
 * Holds a difficulty number that lasts across scene loads, because Awake marks the object
 * DontDestroyOnLoad.
 */
using UnityEngine;

public class DifficultyController : MonoBehaviour
{
    public int difficulty;

    private void Awake()
    {
        DontDestroyOnLoad(this);
    }

    public void SetDifficulty(int diff)
    {
        difficulty = diff;
    }

    public int GetDifficulty()
    {
        return difficulty;
    }
}
