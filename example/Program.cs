/*
 * Host.Reset clears all state before Scenes.Open loads the splash. From then on each step is a
 * direct method call followed by frames run with Host.Step or Host.StepUntil, so one scene's work
 * is done before the next call. Host.Step raises no trigger or collision, which is why those
 * arrive by SendMessage.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the game at its splash scene and plays one short session as a player would, pressing
/// the buttons' methods and sending the physics messages that Unity would send. Argument: the
/// mode, 1 (free-roam) or 2 (highway). After each step it prints what is on screen.
/// </summary>
static class Program
{
    static int Main(string[] args)
    {
        int mode = args.Length > 0 ? int.Parse(args[0]) : 1;
        // Reset deletes every PlayerPref, so the saved gold must be written after it.
        Host.Reset();
        PlayerPrefs.SetInt("Gold", 1000); // a returning player's saved gold
        Scenes.Open(0);
        Show("splash");
        // StepUntil throws a TimeoutException after 5000 frames without the pop-up, which ends the
        // run.
        Host.StepUntil(() => MoveToScene.Instance.PermissionPopUp.activeSelf);
        Show("permission asked");
        MoveToScene.Instance.GivePermission();
        Host.StepUntil(() => Scenes.Active == "Menu");
        Step("menu");

        CG_MainMenu.Instance.ShowMENU_Garage();
        Step("garage");
        CG_Garage.Instance.SwitchVehicle(1);
        Step("next vehicle");
        CG_Garage.Instance.TrySelectVehicle();
        Step("buy vehicle");
        CG_MainMenu.Instance.ShowMENU_Weapons();
        CG_Garage.Instance.TrySelectWeapon(1);
        Step("buy weapon");

        CG_MainMenu.Instance.ShowMENU_Areas(mode);
        Show("mode " + mode + " chosen");
        Host.StepUntil(() => Scenes.Active == "Game");
        Step("game");

        var player = UnityEngine.Object.FindObjectOfType<TCS_PlayerHandler>();
        // Each frame Host.Step moves a non-kinematic body by velocity × Time.fixedDeltaTime; 25
        // units per second × 3.6 gives the 90 km/h.
        player.rigid.velocity = new Vector3(0, 0, 25); // 90 km/h
        Step("driving at 90 km/h");
        // ToList picks the three items before any pickup runs, so what the handlers do to the pool
        // cannot change the selection.
        foreach (var item in CG_PoolManager.Instance.Pool_Items.Where(i => i.gameObject.activeSelf).Take(3).ToList())
        {
            player.gameObject.SendMessage("OnTriggerEnter", item.GetComponent<Collider>());
            Show("pickup " + item.tag);
        }
        // The only collider under a road piece is its SpawnNewRoad trigger, so this delivers that
        // trigger; GetComponentInChildren gives null if piece 1 is inactive.
        player.gameObject.SendMessage("OnTriggerEnter", CG_PoolManager.Instance.Pool_RoadPieces[1].PieceTranform.GetComponentInChildren<Collider>());
        Show("next road piece");

        // First throws if no traffic car has been enabled by now, since all are built disabled.
        var traffic = CG_PoolManager.Instance.Pool_TrafficVehicles.First(t => t.enabled);
        if (mode == 2)
        {
            // The car spends one frame 1.5 units beside the player and then jumps 20 units ahead,
            // so it has passed alongside.
            traffic.transform.position = player.transform.position + new Vector3(1.5f, 0, 0);
            Host.Step();
            traffic.transform.position += new Vector3(0, 0, 20);
            Step("near miss");
        }
        WeaponsAndPowerUps.Instance.FireRocket();
        Step("rocket fired", 5);
        var rocket = WeaponsAndPowerUps.Instance.Rockets[0];
        Console.WriteLine("  rocket " + rocket.transform.position + ", player " + player.transform.position);
        rocket.gameObject.SendMessage("OnTriggerEnter", traffic.GetComponent<Collider>());
        Show("rocket hit " + traffic.name + ", its health " + traffic.Health);

        player.rigid.velocity = Vector3.zero;
        Step("slowed down");
        var crashInto = CG_PoolManager.Instance.Pool_TrafficVehicles.First(t => t.enabled);
        player.gameObject.SendMessage("OnCollisionEnter", new Collision(crashInto.gameObject, new Vector3(0, 0, -20), player.transform.position));
        Step("crashed into " + crashInto.name);

        MoveToScene.Instance.ChangeScene(1);
        Host.StepUntil(() => Scenes.Active == "Menu");
        Step("back at the menu");
        return 0;
    }

    static void Step(string step, int frames = 60)
    {
        Host.Step(frames);
        Show(step);
    }

    /// <summary>The active scene, the menus open and every text and bar on screen.</summary>
    static void Show(string step)
    {
        // FindObjectsOfType sees only objects active in the hierarchy, so a panel or pop-up is
        // listed just while it is open; the patterns match the names Scenes gives them.
        var menus = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("MENU_") || t.name.EndsWith("Panel") || t.name.EndsWith("Popup") || t.name.EndsWith("PopUp")).Select(t => t.name);
        var texts = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != "").Select(t => t.name + " " + t.text);
        var bars = UnityEngine.Object.FindObjectsOfType<Slider>().Select(s => s.name + " " + s.value.ToString("0.00"));
        Console.WriteLine($"[{step}] scene {Scenes.Active}; open: {string.Join(", ", menus)}");
        Console.WriteLine("  " + string.Join(" | ", texts.Concat(bars)));
    }
}
