/*
 * Switches between the main menu's panels. Each Show method records its panel in NewestMenu,
 * closes the active panels with a reversed slide, then activates its own panel and plays the
 * slide-in. A closing panel is switched off a second later unless it has since become NewestMenu.
 * The IAP shop sits outside the closing list, so it opens over the current panel. Garage visits
 * and shop closes add to a PlayerPrefs counter before the special offer checks run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CG_MainMenu : MonoBehaviour
{
    public static CG_MainMenu Instance;

    public GameObject MENU_MainMenu;
    public GameObject MENU_Garage;
    public GameObject MENU_IapShop;
    public GameObject MENU_Weapons;
    public GameObject MENU_Boosts;
    public GameObject MENU_Characters;
    public GameObject MENU_Settings;
    public GameObject MENU_Customize;
    public GameObject MENU_Areas;

    /// <summary>
    /// Most recently opened panel; DisableAfterSecond checks it so that reopening a panel quickly
    /// isn't undone by its pending close.
    /// </summary>
    GameObject NewestMenu;

    public CG_IAP_SpecialOffer SpecialOffer_Garage;
    public CG_IAP_SpecialOffer SpecialOffer_Shop;

    void Awake()
    {
        if (Instance != null)
            Destroy(this);

        Instance = this;
    }

    void Start()
    {
        // The instant close at start skips the delayed coroutine, so every listed panel is hidden
        // before the main menu opens.
        CloseAllMenus(true);
        ShowMENU_MainMenu();
        PlayerPrefs.SetInt("GameMode", 0);
    }

    public void MoreGames()
    {
        CG_GameManager.Instance.MoreGames();
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Only active panels are touched. With Instant false, each one gets a one-second delayed
    /// disable and has Reverse set on every TCS_ButtonSlideAnimation beneath it.
    /// </summary>
    public void CloseAllMenus(bool Instant = false)
    {
        List<GameObject> Menus = new List<GameObject> {
            MENU_MainMenu,
            MENU_Garage,
            MENU_Weapons,
            MENU_Boosts,
            MENU_Characters,
            MENU_Settings,
            MENU_Customize,
            MENU_Areas

        };
        for (int i = 0; i < Menus.Count; i++)
        {
            if (Menus[i].activeSelf)
            {
                if (Instant)
                {
                    Menus[i].SetActive(false);
                }
                else
                {
                    StartCoroutine(DisableAfterSecond(Menus[i]));
                    TCS_ButtonSlideAnimation[] SlideAnims = Menus[i].GetComponentsInChildren<TCS_ButtonSlideAnimation>();
                    for (int s = 0; s < SlideAnims.Length; s++)
                    {
                        SlideAnims[s].Reverse = true;
                    }
                }

            }
        }
    }

    IEnumerator DisableAfterSecond(GameObject GO)
    {
        yield return new WaitForSeconds(1);
        if (GO != NewestMenu)
            GO.SetActive(false);
    }
    void AnimateMenu(GameObject GO)
    {
        TCS_ButtonSlideAnimation[] SlideAnims = GO.GetComponentsInChildren<TCS_ButtonSlideAnimation>();
        for (int s = 0; s < SlideAnims.Length; s++)
        {
            SlideAnims[s].AnimateNow();
        }
    }

    public void ShowMENU_MainMenu()
    {
        // NewestMenu must be set before CloseAllMenus so the delayed disable spares the panel
        // being shown.
        NewestMenu = MENU_MainMenu;
        CloseAllMenus(false);
        MENU_MainMenu.SetActive(true);
        CG_Garage.Instance.Resetvehicle();
        AnimateMenu(MENU_MainMenu);
    }

    public void ShowMENU_Garage()
    {
        // Counts garage visits in "CG_IAP_SpecialOffer" before the garage offer is checked.
        PlayerPrefs.SetInt("CG_IAP_SpecialOffer", PlayerPrefs.GetInt("CG_IAP_SpecialOffer") + 1);
        SpecialOffer_Garage.CheckSpecialOffer();

        NewestMenu = MENU_Garage;
        CloseAllMenus(false);
        MENU_Garage.SetActive(true);
        CG_Garage.Instance.ShowVehicle(CG_Garage.Instance.SelectedVehicle);
        AnimateMenu(MENU_Garage);
    }

    public void HideMENU_IapShop()
    {
        PlayerPrefs.SetInt("CG_IAP_SpecialOffer", PlayerPrefs.GetInt("CG_IAP_SpecialOffer") + 1);
        SpecialOffer_Shop.CheckSpecialOffer();
        MENU_IapShop.SetActive(false);
    }

    public void ShowMENU_IapShop()
    {
        MENU_IapShop.SetActive(true);
    }

    public void ShowMENU_Weapons()
    {
        NewestMenu = MENU_Weapons;
        CloseAllMenus(false);
        MENU_Weapons.SetActive(true);
        AnimateMenu(MENU_Weapons);
    }

    public void ShowMENU_Boosts()
    {
        NewestMenu = MENU_Boosts;
        CloseAllMenus(false);
        MENU_Boosts.SetActive(true);
        AnimateMenu(MENU_Boosts);
    }

    public void ShowMENU_Characters()
    {
        NewestMenu = MENU_Characters;
        CloseAllMenus(false);
        MENU_Characters.SetActive(true);
        AnimateMenu(MENU_Characters);
    }

    public void ShowMENU_Settings()
    {
        NewestMenu = MENU_Settings;
        CloseAllMenus(false);
        MENU_Settings.SetActive(true);
    }

    public void ShowMENU_Customize()
    {
        NewestMenu = MENU_Customize;
        CloseAllMenus(false);
        MENU_Customize.SetActive(true);
        CG_Garage.Instance.Resetvehicle();
        AnimateMenu(MENU_Customize);
    }

    /// <summary>
    /// Modes 1 and 2 are saved as GameMode; any other value keeps whatever is stored. The Areas
    /// panel isn't activated here, and scene 2 is loaded through MoveToScene.
    /// </summary>
    public void ShowMENU_Areas(int gameMode)
    {
        if (gameMode == 1)
        {
            PlayerPrefs.SetInt("GameMode", 1);
        }
        else if (gameMode == 2)
        {
            PlayerPrefs.SetInt("GameMode", 2);
        }

        NewestMenu = MENU_Areas;
        CloseAllMenus(false);
        CG_Garage.Instance.Resetvehicle();
        AnimateMenu(MENU_Areas);
        MoveToScene.Instance.ChangeScene(2);
    }
}
