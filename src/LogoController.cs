/*
 * Logo screen that shows a random quote sprite on Awake and, through ShowStages, hands control to
 * the intro controller and hides itself.
 */
using UnityEngine;

public class LogoController : MonoBehaviour
{
    public IntroController introController;
    public GameObject quoteC;
    private SpriteRenderer quoteRend;
    public Sprite[] quotes;

    void Awake()
    {
        // Random.Range with ints excludes the upper bound, so index is 0 to 9 and quotes needs at
        // least 10 sprites.
        int index = Random.Range(0, 10);
        quoteRend = quoteC.GetComponent<SpriteRenderer>();
        quoteRend.sprite = quotes[index];
    }

    public void ShowStages()
    {
        introController.ContinueWithIntro();
        gameObject.SetActive(false);
    }
}
