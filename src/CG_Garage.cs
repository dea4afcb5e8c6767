/*
 * Runs the garage shop, where vehicles, weapons, boosts and characters are bought with gold from
 * CG_GameManager. Ownership flags and selections live in PlayerPrefs. Vehicles use
 * "OwnedCarIndex"+index and "SelectedVehicleIndex". The other kinds share TrySelectCustomizable,
 * which builds keys from the ArrayName field: Kind_ID for ownership and "Selected"+Kind for the
 * choice. After each change the labels are redrawn and CG_VehicleCustomization shows the stored
 * setup again.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

/// <summary>
/// One shop entry: its price and the two labels that SetCustomizableTexts rewrites for its owned,
/// selected or locked state.
/// </summary>
[System.Serializable]
public class Customizable
{
    public string Name = "Item";
    public int price = 100;
    public Text SelectedOrUnlock;
    public Text PriceText;
}

public class CG_Garage : MonoBehaviour
{
    public static CG_Garage Instance;

    /// <summary>
    /// Index into TCS_PlayerVehicles.Instance.vehicles that the garage is browsing; it becomes the
    /// stored choice only when TrySelectVehicle saves it.
    /// </summary>
    public int SelectedVehicle;
    public GameObject SpawnedVehicle;
    public Transform VehicleSpawn;
    public Text BuyOrSelect;
    public Text Price;
    public Text VehicleTitle;
    public Customizable[] Weapons;
    public Customizable[] Boosts;
    public Customizable[] Characters;
    public CG_VehicleCustomization MainVehicle;
    /// <summary>
    /// Character and vehicle indices used by PreviewCustomization, which can differ from the saved
    /// choices while the player browses.
    /// </summary>
    [HideInInspector]
    public int PreviewSelectedCharacter;
    [HideInInspector]
    public int PreviewSelectedVehicle;

    /// <summary>
    /// Key prefix for the item kind being bought; each TrySelect wrapper sets it before
    /// TrySelectCustomizable reads it.
    /// </summary>
    string ArrayName = string.Empty;

    void Awake()
    {
        if (Instance != null)
            Destroy(this);

        Instance = this;

        // Item zero of every kind and vehicle zero are marked owned on each Awake, so the default
        // index 0 read from an empty save points at an owned item.
        PlayerPrefs.SetInt("Boost_0", 1);
        PlayerPrefs.SetInt("Character_0", 1);
        PlayerPrefs.SetInt("Weapon_0", 1);
        PlayerPrefs.SetInt("OwnedCarIndex0", 1);

        SelectedVehicle = PlayerPrefs.GetInt("SelectedVehicleIndex");

        PreviewSelectedCharacter = PlayerPrefs.GetInt("SelectedCharacter");
        PreviewSelectedVehicle = SelectedVehicle;
    }

    void Start()
    {
        SetCustomizableTexts(Characters, "Character");
        SetCustomizableTexts(Boosts, "Boost");
        SetCustomizableTexts(Weapons, "Weapon");
    }

    /// <summary>
    /// If the browsed vehicle is not owned, the browse index goes back to the saved
    /// SelectedVehicleIndex; the stored setup is then shown again.
    /// </summary>
    public void Resetvehicle()
    {
        if (PlayerPrefs.GetInt("OwnedCarIndex" + SelectedVehicle) == 1)
        {
            SelectedVehicle = SelectedVehicle;
        }
        else
        {
            SelectedVehicle = PlayerPrefs.GetInt("SelectedVehicleIndex");
        }
        MainVehicle.SetCustomizations();
    }

    /// <summary>
    /// Steps by i and wraps at both ends; with 5 vehicles, -1 from 0 gives 4 and +1 from 4 gives 0.
    /// </summary>
    public void SwitchVehicle(int i)
    {
        SelectedVehicle += i;

        if (SelectedVehicle < 0)
        {
            SelectedVehicle = TCS_PlayerVehicles.Instance.vehicles.Length - 1;
        }

        if (SelectedVehicle >= TCS_PlayerVehicles.Instance.vehicles.Length)
        {
            SelectedVehicle = 0;
        }

        ShowVehicle(SelectedVehicle);
    }

    public void ShowVehicle(int i)
    {
        PreviewSelectedVehicle = i;

        MainVehicle.PreviewCustomization(MainVehicle.Vehicles, i);

        // DontRequireReceiver lets the message pass without error when no component on the preview
        // handles DisableController.
        MainVehicle.SendMessage("DisableController", SendMessageOptions.DontRequireReceiver);
        VehicleTitle.text = TCS_PlayerVehicles.Instance.vehicles[i].VehicleName;

        // A vehicle counts as owned through its PlayerPrefs flag or its unlocked field.
        if (PlayerPrefs.GetInt("OwnedCarIndex" + i) == 1 || TCS_PlayerVehicles.Instance.vehicles[i].unlocked)
        {
            BuyOrSelect.text = "Select";
            Price.text = string.Empty;
        }
        else
        {
            BuyOrSelect.text = "Buy";
            Price.text = TCS_PlayerVehicles.Instance.vehicles[i].price.ToString();
        }
    }

    /// <summary>
    /// An owned vehicle is saved as the choice and the customize menu opens. Otherwise its price is
    /// taken from gold and the owned flag is set. The method then calls itself, so the owned branch
    /// does the selecting. Without enough gold the IAP shop opens instead.
    /// </summary>
    public void TrySelectVehicle()
    {
        if (PlayerPrefs.GetInt("OwnedCarIndex" + SelectedVehicle) == 1 || TCS_PlayerVehicles.Instance.vehicles[SelectedVehicle].unlocked)
        {
            PlayerPrefs.SetInt("SelectedVehicleIndex", SelectedVehicle);
            CG_MainMenu.Instance.ShowMENU_Customize();
            MainVehicle.SetCustomizations();
        }
        else
        {
            if (CG_GameManager.Instance.Gold >= TCS_PlayerVehicles.Instance.vehicles[SelectedVehicle].price)
            {
                AudioManager.Instance.playSingleShot(AudioManager.Instance.Audio_BuyIAP);
                CG_GameManager.Instance.AddGold(-TCS_PlayerVehicles.Instance.vehicles[SelectedVehicle].price);
                PlayerPrefs.SetInt("OwnedCarIndex" + SelectedVehicle, 1);
                TrySelectVehicle();
                FirebaseAnalytics.LogEvent("Shop", new Parameter[] { new Parameter("Garage", "Bought vehicle " + SelectedVehicle) });
            }
            else
            {
                Debug.Log("Not enough gold");
                AudioManager.Instance.playSingleShot(AudioManager.Instance.Audio_NotEnoughCurrency);
                CG_MainMenu.Instance.ShowMENU_IapShop();
            }
        }


        // Runs the previewed character through the usual select path, so it is saved if owned, or
        // bought if gold allows.
        TrySelectCharacter(PreviewSelectedCharacter);
    }

    public void TrySelectWeapon(int ID)
    {
        ArrayName = "Weapon";
        TrySelectCustomizable(Weapons, ID);
    }

    public void TrySelectBoost(int ID)
    {
        ArrayName = "Boost";
        TrySelectCustomizable(Boosts, ID);
    }

    public void TrySelectCharacter(int ID)
    {
        ArrayName = "Character";
        PreviewSelectedCharacter = ID;
        TrySelectCustomizable(Characters, ID);
    }

    /// <summary>
    /// For an owned item this only stores the selection. A purchase sets the owned flag and
    /// recurses once, and the owned branch then selects the item. Example: price 100 with 250 gold
    /// leaves 150 and the item selected; with 80 gold nothing changes and the IAP shop opens.
    /// </summary>
    public void TrySelectCustomizable(Customizable[] array, int ID)
    {
        if (PlayerPrefs.GetInt(ArrayName + "_" + ID) == 1)
        {
            PlayerPrefs.SetInt("Selected" + ArrayName, ID);
        }
        else
        {
            if (CG_GameManager.Instance.Gold >= array[ID].price)
            {
                AudioManager.Instance.playSingleShot(AudioManager.Instance.Audio_BuyIAP);
                CG_GameManager.Instance.AddGold(-array[ID].price);
                PlayerPrefs.SetInt(ArrayName + "_" + ID, 1);
                TrySelectCustomizable(array, ID);


                // Which menu is open decides the kind in the event text; the value logged is the
                // bought item's ID.
                if (CG_MainMenu.Instance.MENU_Weapons.activeSelf)
                {
                    FirebaseAnalytics.LogEvent("Shop", new Parameter[] { new Parameter("Garage", "Bought weapon " + ID) });
                }
                if (CG_MainMenu.Instance.MENU_Boosts.activeSelf)
                {
                    FirebaseAnalytics.LogEvent("Shop", new Parameter[] { new Parameter("Garage", "Bought boost " + ID) });
                }
                if (CG_MainMenu.Instance.MENU_Characters.activeSelf)
                {
                    FirebaseAnalytics.LogEvent("Shop", new Parameter[] { new Parameter("Garage", "Bought character " + ID) });
                }
            }
            else
            {
                Debug.Log("Not enough gold");
                AudioManager.Instance.playSingleShot(AudioManager.Instance.Audio_NotEnoughCurrency);
                CG_MainMenu.Instance.ShowMENU_IapShop();
            }

        }

        SetCustomizableTexts(array, ArrayName);
        MainVehicle.SetCustomizations();
    }

    /// <summary>
    /// Each entry shows Select when owned, or Unlock and its price when not. The stored selected
    /// index then overrides its own entry with Selected. The parameter hides the ArrayName field.
    /// </summary>
    public void SetCustomizableTexts(Customizable[] array, string ArrayName)
    {
        for (int i = 0; i < array.Length; i++)
        {
            if (PlayerPrefs.GetInt(ArrayName + "_" + i) == 1)
            {
                array[i].SelectedOrUnlock.text = "Select";
                array[i].PriceText.text = "Select";
            }
            else
            {
                array[i].SelectedOrUnlock.text = "Unlock";
                array[i].PriceText.text = array[i].price.ToString();
            }

            if (i == PlayerPrefs.GetInt("Selected" + ArrayName))
            {
                array[i].SelectedOrUnlock.text = "Selected";
                array[i].PriceText.text = "Selected";
            }
        }
    }
}
