/*
 * Builds each scene's objects in code when SceneManager reports a load: Open hooks Build to
 * sceneLoaded and loads an index, and Build picks Splash, Menu or Game by that index. The builders
 * make objects with Make, Hidden and Trigger, add components, then fill their fields, private ones
 * through SetPrivate. Every scene gets a MoveToScene loader aimed at the next index: the splash
 * goes to 1, the menu to 2, and the game or arena back to 1.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part of Unity: the game's scenes, which Unity would read from its scene files,
/// built in code when SceneManager loads them, with the fields set as the inspector would.
/// 0 the splash, 1 the menu, 2 "Game" (free-roam for GameMode 1, highway for 2), and 3 the same
/// road as an arena with AI cars.
/// </summary>
public static class Scenes
{
    public static readonly string[] Names = { "Splash", "Menu", "Game", "Arena" };

    public static void Open(int buildIndex)
    {
        SceneManager.scenesInBuild = Names;
        // Removing before adding keeps a single subscription however often Open runs; otherwise
        // each call would build every later scene once more.
        SceneManager.sceneLoaded -= Build;
        SceneManager.sceneLoaded += Build;
        SceneManager.LoadScene(buildIndex);
    }

    public static string Active => SceneManager.GetActiveScene().name;

    static void Build(Scene scene, LoadSceneMode mode)
    {
        if (scene.buildIndex == 0) Splash();
        else if (scene.buildIndex == 1) Menu();
        else Game(scene.buildIndex == 3);
    }

    static void Splash()
    {
        Make<FirebaseHandler>("Firebase");
        Loader(1).LoadSceneOnAwake = true;
    }

    static void Menu()
    {
        Make<CG_GameManager>("GameManager");
        Audio();
        var canvas = Make("Canvas").transform;
        Make<Text>("Gold", canvas).gameObject.tag = "GoldTextField";
        var menu = Make<CG_MainMenu>("MainMenu", canvas);
        // Each panel is a child of MainMenu with one SlideButton. The eight MENU_ panels start
        // active, while the IAP shop and the offers' pop-ups start hidden.
        GameObject Menu(string name)
        {
            var panel = Make(name, menu.transform);
            Make<TCS_ButtonSlideAnimation>("SlideButton", panel.transform);
            return panel;
        }
        menu.MENU_MainMenu = Menu("MENU_MainMenu");
        menu.MENU_Garage = Menu("MENU_Garage");
        menu.MENU_Weapons = Menu("MENU_Weapons");
        menu.MENU_Boosts = Menu("MENU_Boosts");
        menu.MENU_Characters = Menu("MENU_Characters");
        menu.MENU_Settings = Menu("MENU_Settings");
        menu.MENU_Customize = Menu("MENU_Customize");
        menu.MENU_Areas = Menu("MENU_Areas");
        menu.MENU_IapShop = Hidden("MENU_IapShop", canvas);
        menu.SpecialOffer_Garage = Offer("SpecialOffer_Garage", canvas);
        menu.SpecialOffer_Shop = Offer("SpecialOffer_Shop", canvas);

        var garage = Make<CG_Garage>("Garage");
        garage.VehicleTitle = Make<Text>("VehicleTitle", menu.MENU_Garage.transform);
        garage.BuyOrSelect = Make<Text>("BuyOrSelect", menu.MENU_Garage.transform);
        garage.Price = Make<Text>("Price", menu.MENU_Garage.transform);
        // Prices are in index order: Weapon0 is free, Weapon1 costs 300 and Weapon2 costs 600.
        garage.Weapons = Items(menu.MENU_Weapons, "Weapon", 0, 300, 600);
        garage.Boosts = Items(menu.MENU_Boosts, "Boost", 0, 200);
        garage.Characters = Items(menu.MENU_Characters, "Character", 0, 250, 500);

        var car = Make<CG_VehicleCustomization>("MainVehicle");
        // The vehicle count comes from TCS_PlayerVehicles.Instance, which must give an object by
        // the time the menu is built.
        int vehicles = TCS_PlayerVehicles.Instance.vehicles.Length;
        garage.MainVehicle = car;
        garage.VehicleSpawn = car.transform;
        // Characters, boosts and weapons get one model per garage entry and vehicles one per
        // TCS_PlayerVehicles entry, so an index names the same item in both lists.
        car.Vehicles = Models(car, "Vehicle", vehicles);
        car.Characters = Models(car, "Character", garage.Characters.Length);
        car.Boosts = Models(car, "Boost", garage.Boosts.Length);
        car.Weapons = Models(car, "Weapon", garage.Weapons.Length);
        // There is one seat per vehicle, raised 0.25 and scaled 0.1 more per index: vehicle 2
        // seats its character at (0, 1.5, -0.5) at scale 1.2.
        car.CharacterPositions = Enumerable.Range(0, vehicles)
            .Select(i => new CharacterPosition { Pos = new Vector3(0, 1 + i * 0.25f, -0.5f), Scale = Vector3.one * (1 + i * 0.1f) }).ToArray();
        Loader(2);
    }

    static void Game(bool arena)
    {
        var gameplay = Make<TCS_GameplayHandler>("Gameplay");
        // GameMode is read only outside the arena: a stored 2 gives the highway and any other
        // value gives free-roam.
        gameplay._gameType = arena ? TCS_GameplayHandler.GameType.arenaMode
            : PlayerPrefs.GetInt("GameMode") == 2 ? TCS_GameplayHandler.GameType.highwayMode : TCS_GameplayHandler.GameType.freeRoamMode;
        gameplay.GameOverPanel = Hidden("GameOverPanel", gameplay.transform);
        gameplay.WinPanel = Hidden("WinPanel", gameplay.transform);
        gameplay.gameObject.AddComponent<CG_EndlessManager>().MENU_Revive = Hidden("MENU_Revive", gameplay.transform);
        Audio();
        var particles = Make<ParticleHandler>("Particles");
        // Enum.GetNames returns the PS names in value order, so Effects[i] is the object for PS
        // value i, as SpawnParticles indexes it; a new PS value gets its object here without more
        // code.
        particles.Effects = Enum.GetNames(typeof(ParticleHandler.PS)).Select(name => Hidden(name, particles.transform)).ToArray();

        var hud = Make("HUD").transform;
        var healthbar = Make<Slider>("Healthbar", hud);
        healthbar.value = 1;
        healthbar.gameObject.tag = "Healthbar";
        Make<TCS_Viewport>("Viewport", hud).PointsText = Make<Text>("Points", hud);
        Make<HitText>("HitText", hud).Label = Make<Text>("HitLabel", hud);
        // The ground's top face is at y 0 (centre -0.5, height 1), and the dead zone lies 20 below
        // it; both span 1000 across and 100000 along the road.
        Make<BoxCollider>("Ground", null, 0, -0.5f, 0).size = new Vector3(1000, 1, 100000);
        var deadZone = Trigger("DeadZone", null, 0, -20, 0);
        deadZone.size = new Vector3(1000, 1, 100000);
        deadZone.gameObject.AddComponent<MeshRenderer>();
        deadZone.gameObject.AddComponent<DisableRenderer>();
        Trigger("MagicBox", null, 0, 1, 2000);

        var player = Make("Player", null, 0, 5, 0);
        player.AddComponent<Rigidbody>();
        player.AddComponent<BoxCollider>().size = new Vector3(2, 1, 4);
        player.AddComponent<RCC_CarControllerV3>();
        var wheel = Make<WheelCollider>("Wheel", player.transform, 0, -0.4f, 1.2f);
        wheel.radius = 0.35f;
        wheel.suspensionDistance = 0.2f;
        Make<TCS_ProjectorRotation>("ShadowProjector", player.transform, 0, 3, 0);
        var driver = player.AddComponent<TCS_PlayerHandler>();
        // RocketSpawn is 2.5 ahead of the player's centre, past the front of its 4-long box at z
        // 2, so a rocket starts outside the car's collider.
        driver.RocketSpawn = Make("RocketSpawn", player.transform, 0, 0.5f, 2.5f).transform;
        driver.ArrowPointers = new[] { Make("Arrow0", player.transform, 0, 2, 0).transform, Make("Arrow1", player.transform, 0, 2, 0).transform };
        driver.TrainHitCounter = Hidden("HitCounter", hud);
        driver.CounterText = Make<Text>("Hits", driver.TrainHitCounter.transform);
        driver.Clock = Hidden("Clock", hud);

        var weapons = Make<WeaponsAndPowerUps>("Weapons");
        // Each rocket is hidden at first, so its scripts get no Awake until it is activated, which
        // FireRocket does when it launches it.
        weapons.Rockets = Enumerable.Range(0, 3).Select(i =>
        {
            var rocket = Hidden("Rocket" + i, weapons.transform);
            rocket.AddComponent<BoxCollider>().isTrigger = true;
            return rocket.AddComponent<Rocket>();
        }).ToArray();

        var road = Make<CG_PoolManager>("Road");
        road.Target = player.transform;
        road.StartSpawn = Make("StartSpawn", road.transform, 0, 0, -10).transform;
        road.Pool_RoadPieces = Enumerable.Range(0, 5).Select(i => Piece(i, road.transform)).ToArray();
        // Each pickup is named and tagged after its kind and starts inactive at the Road's origin,
        // so a search for active items finds only those activated since.
        road.Pool_Items = new[] { "PU_Speed", "PU_Health", "PU_Damage", "PU_Coin", "TwentyFiveCoins", "FiftyCoins", "HundredCoins", "FiveHundredCoins", "Battery" }
            .Select(tag => { var item = Trigger(tag, road.transform, 0, 0, 0); item.gameObject.SetActive(false); return item.transform; }).ToArray();
        // Eight cars are parked in a row off the road, at x 100, 105, … 135.
        road.Pool_TrafficVehicles = Enumerable.Range(0, 8).Select(i => Traffic(i, road.transform)).ToArray();
        Loader(1);

        if (!arena) return;
        var arenaHandler = Make<TCS_ArenaHandler>("Arena");
        // There is a single level, so TCS_ArenaHandler.Start, which indexes Levels by
        // CurrentLevel, needs CurrentLevel 0; its two AI cars start 30 ahead, 20 to each side.
        arenaHandler.Levels = new[] { new TCS_ArenaHandler.Level { AiCars = new[] { AiCar(-20), AiCar(20) } } };
    }

    static RoadPiece Piece(int i, Transform parent)
    {
        var piece = Make("Piece" + i, parent).transform;
        Trigger("SpawnNewRoad", piece, 0, 1, 5);
        // The next piece's spawn point lies 50 ahead. Items spawn at z 10, 25 and 40 across x -2,
        // 0 and 2, and vehicles at z 20 and 35 in lanes x -2 and 2.
        return new RoadPiece
        {
            PieceTranform = piece,
            NextPieceSpawn = Make("Next", piece, 0, 0, 50).transform,
            ItemSpawns = new[] { Make("Item", piece, -2, 0.5f, 10).transform, Make("Item", piece, 0, 0.5f, 25).transform, Make("Item", piece, 2, 0.5f, 40).transform },
            VehicleSpawns = new[] { Make("Lane", piece, -2, 0.75f, 20).transform, Make("Lane", piece, 2, 0.75f, 35).transform },
        };
    }

    static CG_TrafficVehicle Traffic(int i, Transform parent)
    {
        // Parked off the road, its script disabled until the pool spawns it.
        var car = Make("Traffic" + i, parent, 100 + 5 * i, 0.75f, 0);
        car.tag = "TrafficCar";
        car.layer = LayerMask.NameToLayer("TrafficCar");
        car.AddComponent<Rigidbody>().isKinematic = true;
        car.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4);
        var traffic = car.AddComponent<CG_TrafficVehicle>();
        traffic.Ani = car.AddComponent<Animator>();
        // Disabled here, the script runs no Start or Update until something sets enabled again.
        traffic.enabled = false;
        return traffic;
    }

    static GameObject AiCar(float x)
    {
        var car = Make("AiCar", null, x, 0.75f, 30);
        car.tag = "AiCar";
        car.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4);
        car.AddComponent<RCC_AICarController>().CarHealth = 20;
        return car;
    }

    static MoveToScene Loader(int sceneID)
    {
        var loader = Make<MoveToScene>("SceneLoader");
        loader.SceneID = sceneID;
        loader.LoadingScreen = Make("LoadingScreen", loader.transform);
        loader.LoadingScreen.AddComponent<ScreenFader>();
        loader.PermissionPopUp = Make("PermissionPopUp", loader.transform);
        // Private fields are found by name, so renaming one in MoveToScene makes GetField return
        // null and SetPrivate throw.
        SetPrivate(loader, "loadingProgbar", Make<Slider>("LoadingBar", loader.LoadingScreen.transform));
        SetPrivate(loader, "loadingText", Make<Text>("LoadingText", loader.LoadingScreen.transform));
        return loader;
    }

    static void Audio()
    {
        // Each scene builds its own AudioManager; its Awake sets Instance, so the latest one
        // awoken is the one others reach.
        var audio = Make<AudioManager>("Audio");
        audio.Source = audio.gameObject.AddComponent<AudioSource>();
        // Blank clips named after their fields stand for the sound files.
        foreach (var field in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            field.SetValue(audio, new AudioClip { name = field.Name });
    }

    /// <summary>
    /// There is one entry per price, named kind plus index, with State and Price texts in the menu:
    /// Items(menu, "Boost", 0, 200) gives Boost0 at 0 and Boost1 at 200.
    /// </summary>
    static Customizable[] Items(GameObject menu, string kind, params int[] prices) =>
        prices.Select((price, i) => new Customizable
        {
            Name = kind + i,
            price = price,
            SelectedOrUnlock = Make<Text>(kind + i + "State", menu.transform),
            PriceText = Make<Text>(kind + i + "Price", menu.transform),
        }).ToArray();

    static GameObject[] Models(Component owner, string kind, int count) =>
        Enumerable.Range(0, count).Select(i => Make(kind + i, owner.transform)).ToArray();

    static CG_IAP_SpecialOffer Offer(string name, Transform parent)
    {
        var offer = Make<CG_IAP_SpecialOffer>(name, parent);
        offer.OfferPopup = Hidden(name + "Popup", parent);
        return offer;
    }

    static BoxCollider Trigger(string tag, Transform parent, float x, float y, float z)
    {
        var box = Make<BoxCollider>(tag, parent, x, y, z);
        box.isTrigger = true;
        box.gameObject.tag = tag;
        return box;
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static T Make<T>(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) where T : Component, new() =>
        Make(name, parent, x, y, z).AddComponent<T>();

    static GameObject Hidden(string name, Transform parent)
    {
        // The object is deactivated before any component is added, so components added later get
        // no Awake until it is activated.
        var go = Make(name, parent);
        go.SetActive(false);
        return go;
    }

    // Unity's loader fills private [SerializeField] fields too.
    static void SetPrivate(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
