/*
 * Only holds two public GameObject arrays, covers and lights.
 */
using UnityEngine;

public class BonusMenu : MonoBehaviour
{
    public GameObject[] covers;
    public GameObject[] lights;
}
