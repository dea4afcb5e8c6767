using UnityEngine;
using System.Collections;

public class WeaponsAndPowerUps : MonoBehaviour
{
    public static WeaponsAndPowerUps Instance;

    public bool Power_DoubleSpeed;
    public bool Power_DoubleDamage;
    public float PowerUpDuration = 10;
    // Pooled rockets; each deactivates itself and is launched again in turn.
    public Rocket[] Rockets;
    int LatestRocket;

    void Awake()
    {
        Instance = this;
    }

    public void ActivatePowerUp_DoubleSpeed()
    {
        StartCoroutine(DoubleSpeed());
    }

    public void ActivatePowerUp_DoubleDamage()
    {
        StartCoroutine(DoubleDamage());
    }

    IEnumerator DoubleSpeed()
    {
        Power_DoubleSpeed = true;
        yield return new WaitForSeconds(PowerUpDuration);
        Power_DoubleSpeed = false;
    }

    IEnumerator DoubleDamage()
    {
        Power_DoubleDamage = true;
        yield return new WaitForSeconds(PowerUpDuration);
        Power_DoubleDamage = false;
    }

    /// <summary>
    /// The fire button: places the next pooled rocket at the player's RocketSpawn, facing its way,
    /// and activates it.
    /// </summary>
    public void FireRocket()
    {
        Transform Spawn = FindObjectOfType<TCS_PlayerHandler>().RocketSpawn;
        Rocket NextRocket = Rockets[LatestRocket];
        LatestRocket++;
        if (LatestRocket >= Rockets.Length)
        {
            LatestRocket = 0;
        }

        NextRocket.transform.position = Spawn.position;
        NextRocket.transform.eulerAngles = Spawn.eulerAngles;
        NextRocket.gameObject.SetActive(true);
    }
}
