using UnityEngine;

/// <summary>
/// One spell effect, driven by the animator's MagicNum integer.
/// </summary>
public class WarlockMagics : MonoBehaviour
{
    private Animator anim;
    private AudioSource aud;
    public AudioClip[] magicSounds;

    private void Awake()
    {
        anim = GetComponent<Animator>();
        aud = GetComponent<AudioSource>(); 
    }

    public void CastMagic(int magicId, float posX)
    {

        // Only id 1 moves to posX. Other ids play at the current spot and ignore posX.
        if (magicId == 1) //fball
        {
            aud.PlayOneShot(magicSounds[1]);

            transform.position = new Vector2(posX, transform.position.y); //sets position to the mage
            
            anim.SetInteger("MagicNum", 3);
            Invoke("ReturnMagicState", 0.35f);
            //attack happens on the animation event
        }
        else // regular magic shoot
        {
            aud.PlayOneShot(magicSounds[0]);

   
            anim.SetInteger("MagicNum", 1);
            Invoke("ReturnMagicState", 0.35f);
        }


    }

    


    private void ReturnMagicState()
    {
        // Back to 0 so the next cast changes MagicNum again and replays.
        anim.SetInteger("MagicNum", 0);
    }
}
