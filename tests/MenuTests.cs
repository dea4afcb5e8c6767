/*
 * Tests the menu scene (scene 1) and one run in scene 2: saved gold, switching between menu
 * panels, the shop overlay and special offers, and buying and selecting vehicles, weapons, boosts
 * and characters. OpenMenu resets the host, seeds Gold in PlayerPrefs, opens the menu and steps
 * once. The assembly attribute turns off parallel runs, which these tests rely on because they
 * share static singletons, PlayerPrefs and the logged analytics list.
 */
using System;
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Common;
using WelbeVel.MoreGames;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests
{
    /// <summary>
    /// Expression-bodied, so Instance is read on every use instead of holding one from an earlier
    /// scene.
    /// </summary>
    static CG_MainMenu Menu => CG_MainMenu.Instance;
    static CG_Garage Garage => CG_Garage.Instance;

    static void OpenMenu(int gold)
    {
        Host.Reset();
        PlayerPrefs.SetInt("Gold", gold);
        Scenes.Open(1);
        Host.Step();
    }

    [Fact]
    public void SavedGoldIsRestoredAndAddGoldSavesAndShowsIt()
    {
        OpenMenu(1000);
        var goldText = GameObject.FindGameObjectWithTag("GoldTextField").GetComponent<Text>();
        Assert.Equal(1000, CG_GameManager.Instance.Gold);
        Assert.Equal("1000", goldText.text);

        // AddGold takes a signed amount: 1000 - 300 gives 700 in PlayerPrefs and in the text
        // field.
        CG_GameManager.Instance.AddGold(-300);
        Assert.Equal(700, PlayerPrefs.GetInt("Gold"));
        Assert.Equal("700", goldText.text);
    }

    [Fact]
    public void EachMenuLeavesOnlyItsOwnOpenAfterTheSlideOut()
    {
        OpenMenu(0);
        // All eight panels are listed, including Areas, which no step opens, so every check also
        // proves it stays closed.
        var menus = new[] { Menu.MENU_MainMenu, Menu.MENU_Garage, Menu.MENU_Weapons, Menu.MENU_Boosts, Menu.MENU_Characters, Menu.MENU_Settings, Menu.MENU_Customize, Menu.MENU_Areas };
        Assert.Equal(new[] { Menu.MENU_MainMenu }, menus.Where(m => m.activeSelf));
        var shown = new (Action show, GameObject menu)[] {
            (Menu.ShowMENU_Garage, Menu.MENU_Garage), (Menu.ShowMENU_Settings, Menu.MENU_Settings), (Menu.ShowMENU_Weapons, Menu.MENU_Weapons),
            (Menu.ShowMENU_Boosts, Menu.MENU_Boosts), (Menu.ShowMENU_Characters, Menu.MENU_Characters), (Menu.ShowMENU_Customize, Menu.MENU_Customize),
            (Menu.ShowMENU_MainMenu, Menu.MENU_MainMenu) };
        var previous = Menu.MENU_MainMenu;
        foreach (var (show, menu) in shown)
        {
            // The slide button of the panel being left is read before show(), which must flip its
            // Reverse at once; 55 steps then let the slide-out finish before only the new panel
            // may be active. Each pass leaves from the previous panel, ending back at MainMenu.
            var button = previous.GetComponentsInChildren<TCS_ButtonSlideAnimation>().Single();
            show();
            Assert.True(button.Reverse);
            Host.Step(55);
            Assert.Equal(new[] { menu }, menus.Where(m => m.activeSelf));
            previous = menu;
        }
    }

    [Fact]
    public void ShopOverlaySpecialOfferMoreGamesAndQuit()
    {
        OpenMenu(0);
        Menu.ShowMENU_IapShop();
        Menu.ShowMENU_Garage();
        // The shop is opened before a panel switch and must still be active afterwards, so it
        // overlays the exclusive panels instead of being one of them.
        Host.Step(55);
        Assert.True(Menu.MENU_IapShop.activeSelf);
        Menu.HideMENU_IapShop();
        Assert.False(Menu.MENU_IapShop.activeSelf);
        Assert.False(Menu.SpecialOffer_Shop.OfferPopup.activeSelf);
        Menu.ShowMENU_Garage();
        Assert.True(Menu.SpecialOffer_Garage.OfferPopup.activeSelf);

        Menu.MoreGames();
        Assert.Equal(1, Singleton<MoreGamesManager>.Instance.Shown);
        bool quit = false;
        Application.quitting += () => quit = true;
        Menu.QuitGame();
        Assert.True(quit);
    }

    [Fact]
    public void SwitchVehicleWrapsBothWaysAndShowsTitleAndPrice()
    {
        OpenMenu(0);
        Menu.ShowMENU_Garage();
        // From vehicle 0, -1 wraps to index 3, the last one, shown with Buy and price 3000; +1
        // from 3 wraps back to 0, which shows Select and no price.
        Garage.SwitchVehicle(-1);
        Assert.Equal(3, Garage.SelectedVehicle);
        Assert.Equal(("Monster", "Buy", "3000"), (Garage.VehicleTitle.text, Garage.BuyOrSelect.text, Garage.Price.text));
        Garage.SwitchVehicle(1);
        Assert.Equal(0, Garage.SelectedVehicle);
        Assert.Equal(("Roadster", "Select", ""), (Garage.VehicleTitle.text, Garage.BuyOrSelect.text, Garage.Price.text));
    }

    /// <summary>
    /// Tries vehicle 1 in the garage with the given gold; 1000 is enough for its price of 500, 100
    /// is not.
    /// </summary>
    static void TryTheSecondVehicle(int gold)
    {
        OpenMenu(gold);
        Menu.ShowMENU_Garage();
        Garage.SwitchVehicle(1);
        Garage.TrySelectVehicle();
    }

    [Fact]
    public void AffordableVehicleIsBoughtAndSelected()
    {
        TryTheSecondVehicle(1000);
        Assert.Equal(500, PlayerPrefs.GetInt("Gold"));
        Assert.Equal(1, PlayerPrefs.GetInt("OwnedCarIndex1"));
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedVehicleIndex"));
        Assert.True(Menu.MENU_Customize.activeSelf);
        Assert.Contains("Shop: Garage=Bought vehicle 1", FirebaseAnalytics.Logged);
    }

    [Fact]
    public void VehicleShortOfGoldIsRefusedAndOpensTheShop()
    {
        // A refusal leaves Gold, ownership and selection untouched, opens the shop and plays the
        // not-enough-currency clip.
        TryTheSecondVehicle(100);
        Assert.Equal(100, PlayerPrefs.GetInt("Gold"));
        Assert.Equal(0, PlayerPrefs.GetInt("OwnedCarIndex1"));
        Assert.Equal(0, PlayerPrefs.GetInt("SelectedVehicleIndex"));
        Assert.True(Menu.MENU_IapShop.activeSelf);
        Assert.Contains(AudioManager.Instance.Audio_NotEnoughCurrency, AudioManager.Instance.Source.played);
    }

    [Fact]
    public void WeaponsBoostsAndCharactersAreBoughtSelectedAndLabelled()
    {
        OpenMenu(1000);
        // Each pair opens a panel, waits 55 steps for its slide, then buys item 1 of that kind.
        foreach (var (show, buy) in new (Action, Action<int>)[] {
            (Menu.ShowMENU_Weapons, Garage.TrySelectWeapon), (Menu.ShowMENU_Boosts, Garage.TrySelectBoost), (Menu.ShowMENU_Characters, Garage.TrySelectCharacter) })
        {
            show();
            Host.Step(55);
            buy(1);
        }
        // Prices 300, 200 and 250 leave 1000 - 750 = 250 gold.
        Assert.Equal(1000 - 300 - 200 - 250, PlayerPrefs.GetInt("Gold"));
        Assert.Equal(new[] { "Shop: Garage=Bought weapon 1", "Shop: Garage=Bought boost 1", "Shop: Garage=Bought character 1" }, FirebaseAnalytics.Logged);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedWeapon"));
        // After buying, weapon 1 reads Selected, weapon 0 Select, and weapon 2 still Unlock with
        // price 600.
        Assert.Equal(new[] { "Select", "Selected", "Unlock" }, Garage.Weapons.Select(w => w.SelectedOrUnlock.text));
        Assert.Equal(new[] { "Select", "Selected", "600" }, Garage.Weapons.Select(w => w.PriceText.text));

        // Switching back to weapon 0 costs nothing: gold stays 250 and only the labels swap.
        Garage.TrySelectWeapon(0);
        Assert.Equal(0, PlayerPrefs.GetInt("SelectedWeapon"));
        Assert.Equal(250, PlayerPrefs.GetInt("Gold"));
        Assert.Equal(new[] { "Selected", "Select", "Unlock" }, Garage.Weapons.Select(w => w.SelectedOrUnlock.text));
    }

    [Fact]
    public void SavedCustomizationIsShownWithTheCharacterPlacedForItsVehicle()
    {
        Host.Reset();
        // Selections are seeded before the scene opens so the garage's vehicle model shows them
        // from the start.
        foreach (var (key, value) in new[] { ("SelectedVehicleIndex", 2), ("SelectedCharacter", 1), ("SelectedBoost", 1), ("SelectedWeapon", 2) })
            PlayerPrefs.SetInt(key, value);
        Scenes.Open(1);
        Host.Step();
        var car = Garage.MainVehicle;
        string Shown(GameObject[] models) => string.Join(",", models.Where(m => m.activeSelf).Select(m => m.name));
        Assert.Equal("Vehicle2 Character1 Boost1 Weapon2", string.Join(" ", new[] { car.Vehicles, car.Characters, car.Boosts, car.Weapons }.Select(Shown)));
        // The character's height follows the CharacterPositions entry of the selected vehicle,
        // entry 2 here; switching to vehicle 3 moves it to entry 3.
        Assert.Equal(car.CharacterPositions[2].Pos.y, car.Characters[1].transform.localPosition.y);

        Menu.ShowMENU_Garage();
        Garage.SwitchVehicle(1);
        Assert.Equal("Vehicle3", Shown(car.Vehicles));
        Assert.Equal(car.CharacterPositions[3].Pos.y, car.Characters[1].transform.localPosition.y);
    }

    [Fact]
    public void CoinsBankedByARunAreAddedToTheGoldAtTheMenu()
    {
        Host.Reset();
        PlayerPrefs.SetInt("Gold", 1000);
        PlayerPrefs.SetInt("GameMode", 1);
        Scenes.Open(2);
        Host.Step();
        var player = UnityEngine.Object.FindObjectOfType<TCS_PlayerHandler>();
        // A HundredCoins item is taken from the pool and OnTriggerEnter is sent straight to the
        // player, as if it drove into it.
        var coins = CG_PoolManager.Instance.Pool_Items.First(i => i.CompareTag("HundredCoins"));
        player.gameObject.SendMessage("OnTriggerEnter", coins.GetComponent<Collider>());
        // A car disabled and enabled again banks its coins only once.
        player.gameObject.SetActive(false);
        player.gameObject.SetActive(true);
        // Back at the menu, 1000 + 100 banked coins gives 1100 gold and PlayerCoins reads 0.
        Scenes.Open(1);
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerCoins"));
        Assert.Equal(1100, CG_GameManager.Instance.Gold);
    }
}
