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
        StartCoroutine(PowerUp(On => Power_DoubleSpeed = On));
    }

    public void ActivatePowerUp_DoubleDamage()
    {
        StartCoroutine(PowerUp(On => Power_DoubleDamage = On));
    }

    // Switches the power-up on for PowerUpDuration seconds, then off.
    IEnumerator PowerUp(System.Action<bool> SetPower)
    {
        SetPower(true);
        yield return new WaitForSeconds(PowerUpDuration);
        SetPower(false);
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
