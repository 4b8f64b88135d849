/*
 * Holds a save-slot button's details panel and the text fields that LevelSelectController fills.
 */
using TMPro;
using UnityEngine;

public class LevelSelectButton : MonoBehaviour
{
    public GameObject loadData;

    public TextMeshProUGUI[] texts;
}
