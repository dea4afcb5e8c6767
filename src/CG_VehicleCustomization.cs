/*
 * Shows the garage model with one vehicle, character, boost and weapon object active.
 * SetCustomizations shows the choices saved in PlayerPrefs. PreviewCustomization shows a browsed
 * entry from one array without saving it. Both place the character using the CharacterPositions
 * entry for a vehicle index held by CG_Garage.
 */
using UnityEngine;

[System.Serializable]
public class CharacterPosition
{
    public Vector3 Pos;
    public Vector3 Scale;
}

public class CG_VehicleCustomization : MonoBehaviour
{
    public GameObject[] Vehicles, Characters, Boosts, Weapons;
    public CharacterPosition[] CharacterPositions;
    void Start()
    {
        SetCustomizations();

    }
    /// <summary>
    /// Hides every object in Array and shows only Array[ID]. It then moves the previewed character
    /// to the previewed vehicle's position and scale.
    /// </summary>
    public void PreviewCustomization(GameObject[] Array, int ID)
    {
        for (int i = 0; i < Array.Length; i++)
        {
            Array[i].SetActive(false);
        }
        Array[ID].SetActive(true);

        Characters[CG_Garage.Instance.PreviewSelectedCharacter].transform.localPosition = CharacterPositions[CG_Garage.Instance.PreviewSelectedVehicle].Pos;
        Characters[CG_Garage.Instance.PreviewSelectedCharacter].transform.localScale = CharacterPositions[CG_Garage.Instance.PreviewSelectedVehicle].Scale;
    }

    public void SetCustomizations()
    {
        for (int i = 0; i < Vehicles.Length; i++)
        {
            Vehicles[i].SetActive(false);
        }
        for (int i = 0; i < Characters.Length; i++)
        {
            Characters[i].SetActive(false);
        }
        for (int i = 0; i < Boosts.Length; i++)
        {
            Boosts[i].SetActive(false);
        }
        for (int i = 0; i < Weapons.Length; i++)
        {
            Weapons[i].SetActive(false);
        }


        Vehicles[PlayerPrefs.GetInt("SelectedVehicleIndex")].SetActive(true);
        Characters[PlayerPrefs.GetInt("SelectedCharacter")].SetActive(true);
        Boosts[PlayerPrefs.GetInt("SelectedBoost")].SetActive(true);
        Weapons[PlayerPrefs.GetInt("SelectedWeapon")].SetActive(true);

        // The seat position comes from CG_Garage.SelectedVehicle rather than the stored vehicle
        // index.
        Characters[PlayerPrefs.GetInt("SelectedCharacter")].transform.localPosition = CharacterPositions[CG_Garage.Instance.SelectedVehicle].Pos;
        Characters[PlayerPrefs.GetInt("SelectedCharacter")].transform.localScale = CharacterPositions[CG_Garage.Instance.SelectedVehicle].Scale;
    }
}
