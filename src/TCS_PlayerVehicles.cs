/*
 * ScriptableObject listing player vehicles with price, name, unlock flag and per-mode
 * selectability; Instance loads the TCS_PlayerVehicles asset from Resources on first access and
 * caches it.
 */
using UnityEngine;

public class TCS_PlayerVehicles : ScriptableObject
{
    public static TCS_PlayerVehicles instance;
    public Vehicles[] vehicles;

    public static TCS_PlayerVehicles Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load("TCS_PlayerVehicles") as TCS_PlayerVehicles;
            }
            return instance;
        }
    }

    [System.Serializable]
    public class Vehicles
    {
        public GameObject vehicle;
        [Space]
        public int price;
        public string VehicleName;
        public bool unlocked;
        [Space]
        public bool selectableForHighway = true;
        public bool selectableForArena = true;
    }
}
