/*
 * Declares mouse enter and exit handlers with empty bodies.
 */
using UnityEngine;

public class QuitGamePopup : MonoBehaviour
{

    private void OnMouseEnter()
    {
    }

    private void OnMouseExit()
    {
    }
}
