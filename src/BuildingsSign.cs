/*
 * Shows a two-line building sign: building controllers fill it when the player enters, and Start
 * blanks it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BuildingsSign : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI title2;

    // Start is called before the first frame update
    void Start()
    {
        SetTitle(string.Empty, string.Empty);
    }

    public void SetTitle(string title_, string title2_)
    {
        // Concatenating with an empty string turns a null argument into empty text.
        title.text = string.Empty + title_;
        title2.text = string.Empty + title2_;
    }
}
