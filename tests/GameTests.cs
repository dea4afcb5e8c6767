/*
 * Runs the game's scenes frame by frame through the host and checks the endless road, traffic,
 * weapons, pickups, scoring, health and arena rules by their visible results. Each test calls
 * Drive first. Drive resets the host, passes through the menu scene with a GameMode stored in
 * PlayerPrefs, opens the game scene and steps one frame. It also sets the static player that every
 * helper acts on. Enter, Pickup and Crash stand in for physics contacts by sending OnTriggerEnter
 * or OnCollisionEnter straight to the player, because the stub physics sends no contacts itself.
 * Time.deltaTime is fixed at 0.02 s, so fifty frames are one second of game time.
 */
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Rateme;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Expression-bodied, so each use reads the instance again and follows whichever scene Drive
    /// last opened.
    /// </summary>
    static CG_PoolManager Road => CG_PoolManager.Instance;
    /// <summary>
    /// Set by Drive; every helper below acts on this player, so a test must call Drive before using
    /// them.
    /// </summary>
    static TCS_PlayerHandler player;

    /// <summary>The menu, then the game scene in this GameMode (3 opens the arena), a frame in.</summary>
    static void Drive(int mode)
    {
        Host.Reset();
        Scenes.Open(1);
        PlayerPrefs.SetInt("GameMode", mode);
        // Mode 3 opens build index 3, the arena; modes 1 and 2 share build index 2.
        Scenes.Open(mode == 3 ? 3 : 2);
        // One frame runs the new scene's scripts once before any lookup or assertion.
        Host.Step();
        player = Object.FindObjectOfType<TCS_PlayerHandler>();
    }

    /// <summary>
    /// Sends the other object's own Collider, so the other object must carry one; road pieces are
    /// reached through a child collider instead.
    /// </summary>
    static void Enter(Component other) => player.gameObject.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
    /// <summary>
    /// Prefers an active object in the scene with the tag; failing that, takes the first pooled
    /// item with that tag even if it is inactive, and First throws when the pool has none.
    /// </summary>
    static void Pickup(string tag) => Enter(GameObject.FindGameObjectWithTag(tag)?.transform ?? Road.Pool_Items.First(i => i.CompareTag(tag)));
    /// <summary>
    /// The contact point is the other object's position, and the relative velocity points along -z
    /// at the given speed.
    /// </summary>
    static void Crash(Component other, float speed) =>
        player.gameObject.SendMessage("OnCollisionEnter", new Collision(other.gameObject, new Vector3(0, 0, -speed), other.transform.position));
    static string Hit => Object.FindObjectOfType<HitText>().Label.text;
    static string Points => TCS_Viewport.Instance.PointsText.text;

    static CG_TrafficVehicle Spawn(float x, float z)
    {
        // Takes the first disabled vehicle in the pool; First throws if every vehicle is already
        // in use.
        var traffic = Road.Pool_TrafficVehicles.First(t => !t.enabled);
        traffic.SpawnVehicle(new Vector3(x, 0.75f, z), Vector3.zero);
        return traffic;
    }

    [Fact]
    public void RoadPiecesChainFromStartSpawnAndSpawnNewRoadPlacesTheNextWithItsItems()
    {
        Drive(1);
        // The first two pieces sit at 0 and -10, then each further piece is 50 ahead: 40, 90, 140.
        Assert.Equal(new[] { 0f, -10, 40, 90, 140 }, Road.Pool_RoadPieces.Select(p => p.PieceTranform.position.z));
        Enter(Road.Pool_RoadPieces[1].PieceTranform.GetComponentInChildren<Collider>());
        Assert.Equal(0, Road.LatestRoadPiece);
        // Reaching piece 1 recycled piece 0 to the front: 140 + 50 = 190.
        Assert.Equal(190, Road.Pool_RoadPieces[0].PieceTranform.position.z);
        var spawns = Road.Pool_RoadPieces.SelectMany(p => p.ItemSpawns).Select(s => s.position).ToList();
        Assert.Contains(Road.Pool_Items, i => i.gameObject.activeSelf);
        // Each active item must stand on one of the pieces' item spawn points.
        Assert.All(Road.Pool_Items.Where(i => i.gameObject.activeSelf), i => Assert.Contains(i.position, spawns));
    }

    [Fact]
    public void TrafficAllowanceGrowsWithTheScore()
    {
        Drive(1);
        int Spawned()
        {
            // Freeing the whole pool first means the count is only what one new piece spawned.
            foreach (var t in Road.Pool_TrafficVehicles) t.DisableVehicle();
            Road.SpawnNewPiece();
            return Road.Pool_TrafficVehicles.Count(t => t.enabled);
        }
        // At score 0 no piece brings more than one car in ten tries; at 600 at least one try of
        // ten brings two.
        Assert.All(Enumerable.Range(0, 10).Select(i => Spawned()), n => Assert.True(n <= 1));
        CG_EndlessManager.Instance.GameScore = 600;
        Assert.Contains(2, Enumerable.Range(0, 10).Select(i => Spawned()));
    }

    [Fact]
    public void TrafficDrivesByLaneSideTakesDamageAndGoesBackToThePool()
    {
        Drive(1);
        var left = Spawn(-2, 100);
        var right = Spawn(2, 100);
        Host.Step(50);
        // After one second the car at x = -2 has moved toward -z and the one at x = 2 toward +z,
        // so the lane side sets the direction.
        Assert.True(left.transform.position.z < 99 && right.transform.position.z > 101);

        right.DoDamage(4);
        // 10 - 4 = 6, consistent with a fresh car at 10 health.
        Assert.Equal(6, right.Health);
        WeaponsAndPowerUps.Instance.ActivatePowerUp_DoubleDamage();
        // Only doubled do 3 points clear the remaining 6.
        right.DoDamage(3);
        Assert.True(right.Destroyed);
        // The destroy trigger may be either of two names.
        Assert.Matches("^Destroy_[12]$", right.Ani.triggers.Last());
        Assert.False(right.enabled || right.GetComponent<Collider>().enabled);

        // Dropping the car to y = -2 makes the next frame return it to the pool, disabled and
        // inactive.
        left.transform.position = new Vector3(-2, -2, 100);
        Host.Step();
        Assert.False(left.enabled || left.gameObject.activeSelf);
    }

    [Fact]
    public void RocketsFlyFromRocketSpawnDamageTrafficAndStop()
    {
        Drive(1);
        player.rigid.velocity = new Vector3(0, 0, 20);
        var weapons = WeaponsAndPowerUps.Instance;
        weapons.FireRocket();
        var rocket = weapons.Rockets[0];
        Assert.Equal(player.RocketSpawn.position, rocket.transform.position);
        // Three frames, 0.06 s, must carry the rocket more than 10 units past the spawn point.
        Host.Step(3);
        Assert.True(rocket.transform.position.z > player.RocketSpawn.position.z + 10);

        var traffic = Spawn(0, 60);
        rocket.gameObject.SendMessage("OnTriggerEnter", traffic.GetComponent<Collider>());
        // One rocket hit takes a fresh car from 10 to 9.
        Assert.Equal(9, traffic.Health);
        // The small explosion is placed where the rocket hit, and its sound is the last clip the
        // shared source played.
        Assert.Equal(rocket.transform.position, ParticleHandler.Instance.Effects[(int)ParticleHandler.PS.SmallExplosion].transform.position);
        Assert.Equal(AudioManager.Instance.Audio_SmallgExplosion, AudioManager.Instance.Source.played.Last());
        Assert.False(rocket.gameObject.activeSelf);

        // A bare object tagged Wall with only a box collider is enough to stop a rocket.
        var wall = new GameObject("Wall") { tag = "Wall" }.AddComponent<BoxCollider>();
        weapons.FireRocket();
        Host.Step();
        weapons.Rockets[1].gameObject.SendMessage("OnTriggerEnter", wall);
        Assert.False(weapons.Rockets[1].gameObject.activeSelf);
        weapons.FireRocket();
        // 1495 frames is 29.9 s and 1505 is 30.1 s, so a rocket that hits nothing is switched off
        // at about 30 s.
        Host.Step(1495);
        Assert.True(weapons.Rockets[2].gameObject.activeSelf);
        Host.Step(10);
        Assert.False(weapons.Rockets[2].gameObject.activeSelf);
    }

    [Fact]
    public void PickupsPayOutAndEndTheRun()
    {
        Drive(1);
        var weapons = WeaponsAndPowerUps.Instance;
        Pickup("PU_Speed");
        Assert.Equal("Double speed!", Hit);
        // The speed pickup shows its text at once, but its boost is checked only after a frame.
        Host.Step();
        Assert.True(weapons.Power_DoubleSpeed && player.cc.NoS > 0);
        player.PlayerHealth = 40;
        Pickup("PU_Health");
        // 40 + 10 = 50.
        Assert.Equal(("Health boost!", 50f), (Hit, player.PlayerHealth));
        Pickup("PU_Damage");
        Assert.True(weapons.Power_DoubleDamage);
        Pickup("PU_Coin");
        // A coin pickup takes the game score from 0 to 3.
        Assert.Equal(("Extra score!", 3), (Hit, CG_EndlessManager.Instance.GameScore));
        foreach (var coins in new[] { "TwentyFiveCoins", "FiftyCoins", "HundredCoins", "FiveHundredCoins" })
            Pickup(coins);
        // 25 + 50 + 100 + 500 = 675 coins; the points text shows only the last payout.
        Assert.Equal(("+500", 675), (Points, player.totalCoins));
        // After these pickups, no pooled item other than a Battery is still active.
        Assert.DoesNotContain(Road.Pool_Items, i => i.gameObject.activeSelf && i.tag != "Battery");
        Host.Step(500);
        // 500 frames, 10 s, is enough for both power-ups to run out.
        Assert.False(weapons.Power_DoubleSpeed || weapons.Power_DoubleDamage);

        Pickup("MagicBox");
        // The magic box pays 500 gold, shows the win panel and takes control from the player.
        Assert.Equal(500, CG_GameManager.Instance.Gold);
        Assert.True(TCS_GameplayHandler.Instance.WinPanel.activeSelf);
        Assert.False(player.cc.canControl);
        Pickup("DeadZone");
        Assert.True(TCS_GameplayHandler.Instance.GameOverPanel.activeSelf);
    }

    [Fact]
    public void EnergyDrainsWhileDrivingNeverBelowZeroAndABatteryAdds33()
    {
        Drive(1);
        Host.Step(49);
        // Drive's frame plus 49 makes 50 frames: from a full 100 down to 98 is 2 per second, 0.04
        // per frame.
        Assert.Equal(98f, player.totalEnergy, 3);
        Pickup("Battery");
        // 98 + 33 = 131, so a battery can lift energy above 100.
        Assert.Equal(131f, player.totalEnergy, 3);
        player.totalEnergy = 0.01f;
        Host.Step();
        // 0.01 less one frame's 0.04 is clamped at 0.
        Assert.Equal(0f, player.totalEnergy);
    }

    [Fact]
    public void OverspeedCoinsAreBankedWhenTheSpeedDrops()
    {
        Drive(1);
        player.rigid.velocity = new Vector3(0, 0, 20);
        Host.Step(50);
        // One second at 20 units per second earns 10 or 11 overspeed coins.
        Assert.InRange(player.overSpeedCoins, 10, 11);
        int coins = player.overSpeedCoins;
        player.rigid.velocity = Vector3.zero;
        Host.Step();
        // Stopping moves the pending overspeed coins into the total, shows them as "+coins" and
        // zeroes the pending count.
        Assert.Equal((coins, "+" + coins, 0), (player.totalCoins, Points, player.overSpeedCoins));
    }

    [Fact]
    public void NearMissesOnTheHighwayPayByComboWhichDropsAfterTwoSeconds()
    {
        Drive(2);
        player.rigid.velocity = new Vector3(0, 0, 20);
        var traffic = Spawn(0, 300);
        foreach (var side in new[] { 1.5f, -1.5f })
        {
            // Each pass holds the car 1.5 beside the player for a frame, then 50 ahead for a
            // frame, once on each side.
            traffic.transform.position = player.transform.position + new Vector3(side, 0, 0);
            Host.Step();
            traffic.transform.position += new Vector3(0, 0, 50);
            Host.Step();
        }
        // Two misses give a combo of 2; the last payout shown is +133 and the total is 233.
        Assert.Equal((2, 2, "+133"), (player.nearMisses, player.combo, Points));
        Assert.Equal(233, player.totalCoins);
        player.rigid.velocity = Vector3.zero;
        // 101 frames, 2.02 s, without a miss drop the combo to 0.
        Host.Step(101);
        Assert.Equal(0, player.combo);
    }

    [Fact]
    public void FreeRoamTrafficHitsCostHealthOnceAndOpenTheReviveMenuAtZero()
    {
        Drive(1);
        var first = Spawn(2, 50);
        Crash(first, 12);
        Crash(first, 12);
        // The same car hitting twice costs health once: 50 - 12 = 38, and the slider shows 38 / 50
        // = 0.76.
        Assert.Equal((38f, 0.76f), (player.PlayerHealth, player.HealthbarSlider.value));
        Crash(Spawn(2, 60), 3);
        // A crash at speed 3 sets the counter text to 3 but leaves health at 38.
        Assert.Equal(("3", 38f), (player.CounterText.text, player.PlayerHealth));
        // A crash at 40 takes the remaining 38, opens the revive menu, removes control and logs
        // the game-over event.
        Crash(Spawn(2, 70), 40);
        Assert.True(CG_EndlessManager.Instance.MENU_Revive.activeSelf);
        Assert.False(player.cc.canControl);
        Assert.Contains("Gameplay: Endless=Game over", FirebaseAnalytics.Logged);
    }

    [Fact]
    public void HighwayHitsScoreHealthDrainsAndEveryThirdDeathAsksForARating()
    {
        Drive(2);
        Assert.True(player.TrainHitCounter.activeSelf);
        Host.Step(10);
        // Drive's frame plus 10 makes 11 highway frames, draining 0.045 health per frame from 50.
        Assert.Equal(50 - 11 * 0.045f, player.PlayerHealth, 3);
        // With ratenow at 2, this death is the third: the rate prompt shows once and the count
        // goes back to 0.
        PlayerPrefs.SetInt("ratenow", 2);
        player.PlayerHealth = 0.05f;
        // 0.05 health cannot last two frames at 0.045 each.
        Host.Step(2);
        Assert.True(CG_EndlessManager.Instance.MENU_Revive.activeSelf);
        Assert.Equal((1, 0), (RatemeHandler.Instance.Shown, PlayerPrefs.GetInt("ratenow")));

        // On the highway a traffic hit shows "Extra score!", brings the score to 5, and ends the
        // run with the engine off.
        Crash(Spawn(2, 50), 10);
        Assert.Equal(("Extra score!", 5), (Hit, CG_EndlessManager.Instance.GameScore));
        Assert.True(TCS_GameplayHandler.Instance.GameOverPanel.activeSelf);
        Assert.False(player.cc.engineRunning);
    }

    [Fact]
    public void ArenaArrowsPointAtLiveCarsAndHitsKillThem()
    {
        Drive(3);
        var cars = TCS_ArenaHandler.Instance.allAiCars;
        // The first arrow points at the first AI car with a yaw of 326.31 degrees and x at 90
        // degrees.
        Assert.Equal(326.31f, player.ArrowPointers[0].eulerAngles.y, 1);
        Assert.Equal(90f, player.ArrowPointers[0].eulerAngles.x, 1);
        Crash(cars[0].transform, 8);
        // A crash at speed 8 leaves the first AI car at 12 health; with double damage a second one
        // kills it, leaving one car.
        Assert.Equal(12, cars[0].GetComponent<RCC_AICarController>().CarHealth);
        WeaponsAndPowerUps.Instance.ActivatePowerUp_DoubleDamage();
        Crash(cars[0].transform, 8);
        Assert.Equal("Cars left: 1", Hit);
        Host.Step();
        // Arrows update on the next frame: the dead car's arrow hides and the live car's shows,
        // and with one car left there is no win yet.
        Assert.False(player.ArrowPointers[0].gameObject.activeSelf);
        Assert.True(player.ArrowPointers[1].gameObject.activeSelf);
        Assert.False(TCS_GameplayHandler.Instance.WinPanel.activeSelf);
        // Killing the last car directly shows the win panel after a frame.
        player.DoDamageToAiCar(cars[1].GetComponent<RCC_AICarController>(), 100);
        Host.Step();
        Assert.True(TCS_GameplayHandler.Instance.WinPanel.activeSelf);
    }

    [Fact]
    public void GroundPlacementProjectorRendererAndAssets()
    {
        Drive(1);
        // The player is placed on the ground at y = 0.85.
        Assert.Equal(0.85f, player.transform.position.y, 3);
        player.transform.eulerAngles = new Vector3(10, 30, 5);
        Host.Step();
        var projector = player.GetComponentInChildren<TCS_ProjectorRotation>().transform.eulerAngles;
        // The projector ignores the player's pitch and roll: it keeps the yaw of 30 and has x at
        // 90 with no roll.
        Assert.Equal(90f, projector.x, 1);
        Assert.Equal(30f, projector.y, 1);
        Assert.Equal(0f, projector.z, 1);
        Assert.False(GameObject.FindGameObjectWithTag("DeadZone").GetComponent<MeshRenderer>().enabled);
        // The properties supply the traffic layer name, a 60 minimum for overspeed and an asset
        // named earnedCoin.
        Assert.Equal(("TrafficCar", 60f, "earnedCoin"), (TCS_Properties.Instance.trafficCarsLayer, TCS_Properties.Instance.minimumSpeedForOverSpeed, TCS_Properties.Instance.earnedCoin.name));
        // Only the first of the four vehicles starts unlocked; the second costs 500.
        Assert.Equal(new[] { true, false, false, false }, TCS_PlayerVehicles.Instance.vehicles.Select(v => v.unlocked));
        Assert.Equal(500, TCS_PlayerVehicles.Instance.vehicles[1].price);
    }
}
