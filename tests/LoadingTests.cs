/*
 * Exercises the game's start-up path under xUnit: the splash scene when the permission pref is
 * set, moving from the menu's area picker into a game, and the Remote Config and Messaging hooks
 * that run while loading. Each test starts from Host.Reset and advances frames with Host.Step or
 * Host.StepUntil, then checks scene names, UI objects and PlayerPrefs. ErrorOutput swaps
 * Console.Error for a buffer so that output from background callbacks can be asserted on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Firebase.Analytics;
using Firebase.Messaging;
using Firebase.RemoteConfig;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoadingTests
{
    static void OpenSplashWithPermission()
    {
        Host.Reset();
        // The pref is set after the reset and before the scene opens, so it is already in place
        // when scene 0 starts.
        PlayerPrefs.SetInt("UserHasGivenPermission", 1);
        Scenes.Open(0);
    }

    /// <summary>What the game writes to standard error during act, once it holds the awaited text.</summary>
    static string ErrorOutput(Action act, string awaited)
    {
        var old = Console.Error;
        var log = new StringWriter();
        // The wrapper locks on itself for each write, so Text() locks the same object and never
        // reads the buffer mid-write from another thread.
        var sync = TextWriter.Synchronized(log);
        Console.SetError(sync);
        try
        {
            act();
            string Text() { lock (sync) return log.ToString(); }
            // If the text never appears within 2000 ms, SpinUntil just returns false and whatever
            // was captured is still returned for the caller's assertion to fail on.
            SpinWait.SpinUntil(() => Text().Contains(awaited), 2000);
            return Text();
        }
        finally { Console.SetError(old); }
    }

    [Fact]
    public void SplashWithPermissionGivenLoadsTheMenu()
    {
        OpenSplashWithPermission();
        Host.StepUntil(() => Scenes.Active == "Menu", 200);
        Host.Step();
        Assert.True(CG_MainMenu.Instance.MENU_MainMenu.activeSelf);
    }

    [Fact]
    public void AreasStoresTheModeAndLoadsTheGameOnlyOncePermissionIsGiven()
    {
        Host.Reset();
        Scenes.Open(1);
        Host.Step();
        CG_MainMenu.Instance.ShowMENU_Areas(2);
        var loader = MoveToScene.Instance;
        var text = loader.LoadingScreen.GetComponentsInChildren<Text>().Single();
        Assert.Equal((2, true, "LOADING..."), (PlayerPrefs.GetInt("GameMode"), loader.LoadingScreen.activeSelf, text.text));
        Host.StepUntil(() => loader.PermissionPopUp.activeSelf, 200);
        Assert.Equal(("READY!!", 1f), (text.text, loader.LoadingScreen.GetComponentsInChildren<Slider>().Single().value));
        Assert.True(loader.LoadingScreen.GetComponent<ScreenFader>().FadingInDone);
        // While permission is missing, 200 more steps must leave the Menu scene active; only
        // GivePermission lets the load go on to Game.
        Host.Step(200);
        Assert.Equal("Menu", Scenes.Active);
        loader.GivePermission();
        Host.StepUntil(() => Scenes.Active == "Game", 100);
        Assert.Equal(TCS_GameplayHandler.GameType.highwayMode, TCS_GameplayHandler.Instance._gameType);
    }

    [Fact]
    public void RemoteConfigFetchesAndActivatesTheServersValues()
    {
        OpenSplashWithPermission();
        FirebaseRemoteConfig.ServerValues = new Dictionary<string, string> { ["installedwithlink"] = "1" };
        Host.Step();
        // The fetch and activation may finish off the main thread, so the value is awaited for up
        // to 2000 ms after a single step.
        Assert.True(SpinWait.SpinUntil(() => FirebaseRemoteConfig.GetValue("installedwithlink").LongValue == 1, 2000));
    }

    [Fact]
    public void AFailedFetchLogsTheReasonAndActivatesNothing()
    {
        OpenSplashWithPermission();
        FirebaseRemoteConfig.ServerValues = new Dictionary<string, string> { ["installedwithlink"] = "1" };
        FirebaseRemoteConfig.FetchAsync();
        // The fetch starts while server values exist, but they are cleared before the next step,
        // so it fails and the key still reads "0".
        FirebaseRemoteConfig.ServerValues = null;
        string log = ErrorOutput(() => Host.Step(), "Remote Config: Fetch failed for unknown reason");
        Assert.Contains("Remote Config: Fetch failed for unknown reason", log);
        Assert.Equal("0", FirebaseRemoteConfig.GetValue("installedwithlink").StringValue);
    }

    [Fact]
    public void PushTokenIsLoggedAndEachDataPairLoggedWithFreeGoldAdded()
    {
        OpenSplashWithPermission();
        Host.StepUntil(() => Scenes.Active == "Menu", 200);
        string log = ErrorOutput(() => FirebaseMessaging.Deliver("token-1"), "token-1");
        Assert.Contains("Received Registration Token: token-1", log);
        // Each pair is expected in the analytics log in insertion order, and only the
        // pushnot_freegold value of 250 reaches Gold and the tagged text field.
        FirebaseMessaging.Deliver(new Dictionary<string, string> { ["pushnot_freegold"] = "250", ["promo"] = "spring" });
        Assert.Equal(new[] { "notification_gifts: key_value=pushnot_freegold 250", "notification_gifts: key_value=promo spring" }, FirebaseAnalytics.Logged);
        Assert.Equal(250, PlayerPrefs.GetInt("Gold"));
        Assert.Equal("250", GameObject.FindGameObjectWithTag("GoldTextField").GetComponent<Text>().text);
    }
}
