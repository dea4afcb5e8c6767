/*
 * ScriptableObject holding shared gameplay settings: the over-speed threshold, soundtracks, effect
 * clips, the traffic layer name and ad options. Instance loads the Resources asset TCS_Properties
 * on first use and caches it in the static field.
 */
using UnityEngine;

[System.Serializable]
public class TCS_Properties : ScriptableObject {

    public static TCS_Properties instance;
    public bool _1MMoneyForTesting = false;
    /// <summary>
    /// Compared with speed in km/h for over-speed coins and near misses in TCS_PlayerHandler.
    /// </summary>
    public float minimumSpeedForOverSpeed = 60f;
    public float timeScale = 1.2f;

    [Header("Soundtracks")]
    public AudioClip[] mainMenuClips;
    public AudioClip[] gameplayClipsFreeRoam;
    public AudioClip[] gameplayClipsHighway;
    [Header("Sound FX")]
    public AudioClip buttonClickAudioClip;
    public AudioClip nearMissAudioClip;
    public AudioClip labelSlideAudioClip;
    public AudioClip earnedCoin;
    public AudioClip energyBuzz;
    public AudioClip lowBattery;
    [Header("Other")]
    public string trafficCarsLayer;

    [Header("Unity Ads (Be sure your Unity Ads is enabled in your services. Window --> Services.)")]
    public bool useUnityAdsForContinueTheGame;
    public bool useUnityAdsForFreeCoins;
    public int freeCoinsAmount = 1000;
    public float coolDownTimeForSecondAd = 60f;

    public static TCS_Properties Instance {

        get {

            if (instance == null)
            {
                instance = Resources.Load("TCS_Properties") as TCS_Properties;
            }
            return instance;
        }

    }
}
