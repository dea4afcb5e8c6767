/*
 * Plays sound effects through one AudioSource, reached by Instance, which each Awake overwrites.
 * PlayCoinSound starts the coin clip Times times in one call, so the sounds overlap; zero or less
 * plays nothing.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public AudioSource Source;
    public AudioClip Audio_BuyIAP;
    public AudioClip Audio_NotEnoughCurrency;
    public AudioClip Audio_SmallgExplosion;
    public AudioClip Audio_GetDiamonds;
    public AudioClip Audio_SmallCollision;
    public AudioClip Audio_BigExplosion;
    public AudioClip Audio_BigTrafficExplosion;
    public AudioClip Audio_Coin;

    void Awake()
    {
        Instance = this;
    }

    public void playSingleShot(AudioClip clip)
    {
        Source.PlayOneShot(clip);
    }

    public void PlayCoinSound(int Times)
    {
        for (int i = 0; i < Times; i++)
        {
            Source.PlayOneShot(Audio_Coin);
        }
    }
}
