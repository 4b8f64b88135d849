using UnityEngine;

/// <summary>
/// One spell effect, driven by the animator's MagicNum integer.
/// </summary>
public class WarlockMagics : MonoBehaviour
{
    private Animator anim2;
    private AudioSource aud2;
    public AudioClip[] magicSounds;

    private void Awake()
    {
        anim2 = GetComponent<Animator>();
        aud2 = GetComponent<AudioSource>(); 
    }

    public void CastMagic(int magicId, float posX1)
    {

        // Only id 1 moves to posX1. Other ids play at the current spot and ignore posX1.
        if (magicId == 1) //fball
        {
            aud2.PlayOneShot(magicSounds[1]);

            transform.position = new Vector2(posX1, transform.position.y); //sets position to the mage
            
            anim2.SetInteger("MagicNum", 3);
            Invoke("ReturnMagicState", 0.35f);
            //attack happens on the animation event
        }
        else // regular magic shoot
        {
            aud2.PlayOneShot(magicSounds[0]);

   
            anim2.SetInteger("MagicNum", 1);
            Invoke("ReturnMagicState", 0.35f);
        }


    }

    


    private void ReturnMagicState()
    {
        // Back to 0 so the next cast changes MagicNum again and replays.
        anim2.SetInteger("MagicNum", 0);
    }
}
