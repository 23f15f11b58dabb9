/*
 * Plays the game end to end through the Game harness, one player task per test. Each test calls
 * Game.Launch, sometimes with a setup callback, keepSave or a device name. It then feeds scripted
 * commands to Game.Type and checks shown objects, UI text, saved prefs, XR settings and the log
 * text that Game.Type returns. In these tests a Launch without keepSave starts from an empty save,
 * while keepSave: true relaunches over the save written earlier in the same test, so the order of
 * calls inside a test matters. Wait times are set just past the fade or countdown being checked.
 */
using System.IO;
using AvoEx;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;
using Xunit;

/// <summary>One test a job, typed into the start as a player would.</summary>
public class JobTests
{
    /// <summary>
    /// Checks the home screen twice: first on an empty save, then over a save seeded by the
    /// callback.
    /// </summary>
    [Fact]
    public void HomeAtLaunch_ShowsBuyMessageSavedProgressCheckpointAndMapping()
    {
        Game.Launch();
        Assert.True(Game.Shown("HomeMessageBuy"));
        Assert.False(Game.Get<Button>("Level1").interactable);
        Assert.False(Game.Get<Button>("Continue").interactable);

        Game.Launch(() =>
        {
            // The later assertions only hold if these writes are visible to the home screen when
            // it starts, so they are saved before the relaunch.
            PlayerPrefsWayOut.SetInt("CurrentLevelIntSaved", 0);
            Game.Unlock(1);
            PlayerPrefs.SetString("JoypadLaser", "FireJoystick5");
            PlayerPrefs.Save();
        }, keepSave: true);
        Assert.True(Game.Get<Button>("Level1").interactable);
        // Unlock(1) enables Level1 only; Level2 stays disabled.
        Assert.False(Game.Get<Button>("Level2").interactable);
        Assert.True(Game.Get<Button>("Continue").interactable);
        // The mapping stored in PlayerPrefs is loaded into GlobalVariables at launch.
        Assert.Equal("FireJoystick5", GlobalVariables.JoypadLaser);
    }

    /// <summary>
    /// Level0 needs no purchase or unlock.
    /// </summary>
    [Fact]
    public void FreeLevel_FadesForASecondThenPlaysFacilityWithTimer()
    {
        Game.Launch();
        // At 0.9 s the fade is still nearly opaque and no Player exists yet; 0.2 s more passes the
        // one-second mark and Facility_A loads.
        Game.Type("click Level0", "wait 0.9");
        Assert.Null(Game.Find("Player"));
        Assert.InRange(Game.Get<CanvasGroup>("Fade").alpha, 0.8f, 1f);

        Assert.Contains("Scene loaded: Facility_A", Game.Type("wait 0.2"));
        // With no VR device the hint mentions touch as well as the controller; compare the
        // cardboard text in the view-switch test.
        Assert.Equal("Use the controller or touch the screen to start moving.", Game.Text("StartControlLabel"));
        Game.Type("wait 2.1");
        // After 2.1 s of play the timer reads 00:02 in mm:ss form.
        Assert.Equal("00:02", Game.Text("Timer"));
    }

    /// <summary>
    /// Level1 is unlocked but not bought, so clicking it opens the buy panel instead of loading.
    /// </summary>
    [Fact]
    public void PaidLevelUnpaid_StoreDeclinesWithItsReason_AdPlaysTheLevel()
    {
        Game.Launch(() => Game.Unlock(1));
        Game.Type("click Level1");
        Assert.True(Game.Shown("BuyGamePanel"));

        Game.Type("click Buy");
        // The purchase fails here, and the failure reason is shown as part of PurchaseMessage.
        Assert.Equal("OnPurchaseFailed. Reason: PaymentDeclined", Game.Text("PurchaseMessage"));

        // Level1 loads Facility_B, after the usual one-second fade.
        string log = Game.Type("click WatchAd", "wait 1.1");
        Assert.Contains("Ads: showing rewardedVideo", log);
        Assert.Contains("Scene loaded: Facility_B", log);
    }

    [Fact]
    public void Purchase_WritesAnEncryptedLicenceForThisDevice_NextHomeIsBought()
    {
        Game.Launch();
        // Game.Buy completes a purchase; the licence file is then checked both as raw text and
        // decrypted.
        Game.Buy();
        Assert.True(Game.Shown("GameBoughtPanel"));
        Assert.True(Game.Shown("HomeMessageBought"));
        Assert.Null(Game.Find("BuyGamePanel"));
        string licence = File.ReadAllText(Path.Combine(Game.Save, "license.dat"));
        // The raw file must not hold the literal word deviceUniqueIdentifier, while the
        // AES-decrypted text holds this device's actual identifier.
        Assert.DoesNotContain("deviceUniqueIdentifier", licence);
        Assert.Contains(SystemInfo.deviceUniqueIdentifier, AesEncryptor.DecryptString(licence));

        // The relaunch shows the licence is read back at start: gamePurchased is set and the buy
        // and ad objects are gone.
        Game.Launch(keepSave: true);
        Assert.True(GlobalVariables.gamePurchased);
        Assert.True(Game.Shown("HomeMessageBought"));
        Assert.Null(Game.Find("HomeMessageBuy"));
        Assert.Null(Game.Find("Ads"));
    }

    [Fact]
    public void ViewSwitch_CardboardOnHomeAndInLevel_NoPurchaseAndCountdownAdInCardboard()
    {
        Game.Launch(() => Game.Unlock(1));
        // ChangeView switches to the cardboard XR device and moves the canvas into world space.
        Game.Type("click ChangeView", "wait 0.1");
        Assert.Equal("cardboard", XRSettings.loadedDeviceName);
        Assert.True(XRSettings.enabled);
        Assert.Equal(RenderMode.WorldSpace, Game.Get<Canvas>("Canvas").renderMode);

        // In cardboard, Buy asks the player to switch to mobile mode, and WatchAd starts a
        // countdown from 10 instead of a video.
        Game.Type("click Level1", "click Buy");
        Assert.Equal("Switch to Mobile Mode in order to purchase the game. Thanks!", Game.Text("PurchaseMessage"));
        Game.Type("click WatchAd");
        Assert.Equal("Video non available in VR Mode yet... 10", Game.Text("PurchaseMessage"));
        // After 10.1 s the countdown has run out and Facility_B loads; the start hint drops the
        // touch wording.
        Assert.Contains("Scene loaded: Facility_B", Game.Type("wait 10.1"));
        Assert.Equal("Use the controller to start moving.", Game.Text("StartControlLabel"));

        // Escape opens the in-level menu, where ChangeView returns to mobile mode with no device
        // name and XR off.
        Game.Type("key Escape", "click ChangeView", "wait 0.1");
        Assert.Equal("", XRSettings.loadedDeviceName);
        Assert.False(XRSettings.enabled);
        Transform head = Game.Find("Head").transform;
        Quaternion before = head.rotation;
        // In mobile mode gyro input turns the Head transform.
        Game.Type("gyro 0 60 0");
        Assert.NotEqual(before, head.rotation);

        // Back in cardboard, gyro input leaves Head unchanged.
        Game.Type("click ChangeView", "wait 0.1");
        Assert.True(XRSettings.enabled);
        before = head.rotation;
        Game.Type("gyro 0 0 0");
        Assert.Equal(before, head.rotation);
    }

    [Fact]
    public void PlayGames_SignInSwapsLoginForGamesPanel_RefusalKeepsLogin()
    {
        // Sign-in succeeds unless RefuseSignIn is set in the setup callback.
        Game.Launch();
        Assert.False(Game.Shown("Login"));
        Assert.True(Game.Shown("GamesPanel"));
        // Both buttons only show the Play Games UI, which appears in the log.
        string log = Game.Type("click Leaderboard", "click Achievements");
        Assert.Contains("showing the leaderboards", log);
        Assert.Contains("showing the achievements", log);

        Game.Launch(() => PlayGamesPlatform.RefuseSignIn = true);
        Assert.True(Game.Shown("Login"));
        Assert.False(Game.Shown("GamesPanel"));
    }

    [Fact]
    public void Joypad_AssignsSwapsKeepsAndClicksThePointedButton()
    {
        Game.Launch();
        // An Assign button takes the next pressed and released button; LaserName shows it as
        // Button 5.
        Game.Type("click Joypad", "click AssignLaser", "press FireJoystick5", "release FireJoystick5");
        Assert.Equal("FireJoystick5", GlobalVariables.JoypadLaser);
        Assert.Equal("Button 5", Game.Text("LaserName"));

        // Giving FireJoystick5 to the menu while the laser holds it moves the laser to
        // FireJoystick0, the button that opens the menu in a fresh launch, so the two mappings
        // swap instead of sharing a button.
        Game.Type("click AssignMenu", "press FireJoystick5", "release FireJoystick5", "click CloseJoypad");
        Assert.Equal("FireJoystick5", GlobalVariables.JoypadMenu);
        Assert.Equal("FireJoystick0", GlobalVariables.JoypadLaser);
        Assert.Equal("Button 0", Game.Text("LaserName"));

        // The swapped mapping survives the relaunch.
        Game.Launch(keepSave: true);
        Assert.Equal("FireJoystick0", GlobalVariables.JoypadLaser);
        // Pointing at a button and pressing then releasing the laser button clicks it.
        Assert.Contains("Scene loaded: Facility", Game.Type("point Level0", "press FireJoystick0", "release FireJoystick0", "wait 1.1"));
    }

    [Fact]
    public void InLevel_JoypadWalksTurnsJumpsFiresAndOpensTheMenu()
    {
        Game.Launch();
        Game.Type("click Level0", "wait 1.1", "gyro 90 0 0", "press FireJoystick1");
        Assert.False(Game.Shown("Beam"));

        // One second at full Vertical moves the player about 3 units along z, and one second of
        // full Head Horizontal turns both the body and Head about 70 degrees.
        Game.Type("release FireJoystick1", "axis Vertical 1", "wait 1", "axis Vertical 0", "axis Head Horizontal 1", "wait 1", "axis Head Horizontal 0");
        Transform player = Game.Find("Player").transform;
        Assert.InRange(player.position.z, 2.9f, 3.2f);
        Assert.InRange(player.eulerAngles.y, 69f, 72f);
        Assert.InRange(Game.Find("Head").transform.eulerAngles.y, 69f, 72f);
        // Joypad input does not bring up the VR mode message.
        Assert.Null(Game.Find("VrModeMessagePanel"));

        Game.Type("press FireJoystick2");
        // A jump sets vertical velocity to exactly 5.
        Assert.Equal(5f, Game.Get<Rigidbody>("Player").velocity.y);
        Game.Type("press FireJoystick1");
        Assert.True(Game.Shown("Beam"));
        Game.Type("release FireJoystick1");
        Assert.False(Game.Shown("Beam"));

        // FireJoystick0 opens the menu; while it is open, movement and firing are ignored.
        Game.Type("press FireJoystick0", "release FireJoystick0");
        Assert.True(Game.Shown("HomePanel"));
        Vector3 standing = player.position;
        Game.Type("axis Vertical 1", "press FireJoystick1", "axis Vertical 0");
        Assert.Equal(standing, player.position);
        Assert.False(Game.Shown("Beam"));
        Game.Type("key Escape");
        Assert.False(Game.Shown("HomePanel"));
        // The app command followed by releasing the laser button over Resume also ends with the
        // menu closed.
        Game.Type("app", "point Resume", "release FireJoystick1");
        Assert.False(Game.Shown("HomePanel"));
    }

    [Fact]
    public void Checkpoint_BoughtRestoresPosesAndTime_UnpaidAsksToBuy()
    {
        Game.Launch();
        // Restarting from a checkpoint while unpaid opens the buy panel and closes the menu.
        Game.Type("click Level0", "wait 1.1", "key Escape", "click RestartCheckpoint");
        Assert.True(Game.Shown("BuyGamePanel"));
        Assert.False(Game.Shown("HomePanel"));

        Game.Launch();
        Game.Buy();
        // Once bought, the restart reloads the level, and the menu is shown afterwards.
        Game.Type("click Level0", "wait 1.1", "key Escape", "click RestartCheckpoint", "wait 1.1");
        Assert.True(Game.Shown("HomePanel"));
        Game.Type("key Escape", "axis Vertical 1", "wait 1", "axis Vertical 0", "wait 2");
        Game.Find("Box").transform.position = new Vector3(5f, 0.5f, 6f);
        // SaveCheckPoint happens after the Box is moved; walking and moving the Box again
        // afterwards lets the restore be seen.
        Game.Type("key Escape", "click SaveCheckPoint", "axis Vertical 1", "wait 1", "axis Vertical 0");
        Game.Find("Box").transform.position = Vector3.zero;
        Game.Type("key Escape", "click RestartCheckpoint", "wait 1.1");
        // The restore brings back the player's position, the Box pose and the elapsed time.
        Assert.InRange(Game.Find("Player").transform.position.z, 2.9f, 3.2f);
        Assert.Equal(new Vector3(5f, 0.5f, 6f), Game.Find("Box").transform.position);
        Assert.Equal("00:04", Game.Text("Timer"));

        Game.Launch(keepSave: true);
        // Continue after a relaunch loads the same checkpoint from the save.
        Game.Type("click Continue", "wait 1.1");
        Assert.InRange(Game.Find("Player").transform.position.z, 2.9f, 3.2f);
        Assert.Equal("00:04", Game.Text("Timer"));
    }

    [Fact]
    public void LevelEnd_ShowsTimeSavesProgressReportsAndGoesOn()
    {
        Game.Launch();
        // 3.1 s minus the one-second fade leaves about 2 s of play, so NextTime reads 00:02 and
        // level 1 becomes available.
        Game.Type("click Level0", "wait 3.1", "end");
        Assert.True(Game.Shown("GoNextLevelPanel"));
        Assert.Equal("00:02", Game.Text("NextTime"));
        Assert.Equal(1, PlayerPrefsWayOut.GetInt("LevelAvailableToPlay"));
        // A score between 2000 and 3000 fits about 2 s given in milliseconds.
        Assert.InRange(PlayGamesPlatform.Instance.scores["YOUR_LEADERBOARD_ID_FACILITY_A"], 2000, 3000);
        Assert.True(PlayGamesPlatform.Instance.progress.ContainsKey("YOUR_ACHIEVEMENT_ID_FACILITY_A4"));
        // Escape on the level-end panel does not open the menu.
        Game.Type("key Escape");
        Assert.False(Game.Shown("HomePanel"));

        Assert.Contains("Scene loaded: Facility_B", Game.Type("click NextLevel", "wait 1.1"));
        // Finishing Facility_B leads to one more level, whose end shows EndGamePanel instead of
        // GoNextLevelPanel.
        Game.Type("end", "click NextLevel", "wait 1.1", "end");
        Assert.True(Game.Shown("EndGamePanel"));
        Assert.Contains("Scene loaded: Home", Game.Type("click Menu", "wait 1.1"));

        Game.Type("click Level0", "wait 1.1", "key Escape");
        // Restart in the in-level menu reloads the current level.
        Assert.Contains("Scene loaded: Facility_A", Game.Type("click Restart", "wait 1.1"));
        // QuitGame quits the application once the fade has passed.
        Game.Type("key Escape", "click QuitGame", "wait 1.1");
        Assert.True(Application.isQuitting);

        // With level 2 already unlocked, finishing Level0 leaves LevelAvailableToPlay at 2.
        Game.Launch(() => Game.Unlock(2));
        Game.Type("click Level0", "wait 1.1", "end");
        Assert.Equal(2, PlayerPrefsWayOut.GetInt("LevelAvailableToPlay"));
    }

    [Fact]
    public void LevelObjects_BlinkShadowSoundSpinAndStayAwake()
    {
        Game.Launch();
        Game.Type("click Level0", "wait 1.1");
        // The emissive colour of the Base material changes within half a second.
        Material material = Game.Get<MeshRenderer>("Base").materials[0];
        Color blink = material.GetColor("_EmissiveColor");
        Game.Type("wait 0.5");
        Assert.NotEqual(blink, material.GetColor("_EmissiveColor"));

        Transform box = Game.Find("Box").transform;
        // After 0.1 s the shadow sits 0.1 above the box's y of 2, lies flat at 90 degrees on x and
        // copies only the box's 30-degree yaw.
        box.position = new Vector3(1f, 2f, 3f);
        box.eulerAngles = new Vector3(20f, 30f, 0f);
        Game.Type("wait 0.1");
        Transform shadow = Game.Find("Shadow").transform;
        Assert.Equal(2.1f, shadow.position.y, 3);
        Assert.Equal(90f, shadow.eulerAngles.x, 1);
        Assert.Equal(30f, shadow.eulerAngles.y, 1);

        // A hit of strength 3 plays the box sound and a hit of strength 1 does not.
        Assert.Contains("Box: sound", Game.Type("hit Box 3"));
        Assert.DoesNotContain("Box: sound", Game.Type("hit Box 1"));

        // While the laser is held the Sphere spins and the Box gets 30 extra wake-ups in 0.5 s.
        Game.Type("press FireJoystick1");
        Quaternion spin = Game.Find("Sphere").transform.rotation;
        int wakeUps = Game.Get<Rigidbody>("Box").wakeUps;
        Game.Type("wait 0.5");
        Assert.NotEqual(spin, Game.Find("Sphere").transform.rotation);
        Assert.Equal(wakeUps + 30, Game.Get<Rigidbody>("Box").wakeUps);
    }

    [Fact]
    public void Exit_FadesThenQuits_DaydreamLaunchesItsHomeFirst()
    {
        Game.Launch();
        // Exit fades for about a second before quitting: not yet at 0.5 s, done by 1.1 s, and with
        // no VR device nothing logs launchVrHomescreen.
        Game.Type("click Exit", "wait 0.5");
        Assert.False(Application.isQuitting);
        Assert.DoesNotContain("launchVrHomescreen", Game.Type("wait 0.6"));
        Assert.True(Application.isQuitting);

        // With daydream, launchVrHomescreen must be logged and come before Application.Quit, both
        // from Exit on the home screen and from QuitApp in a level.
        Game.Launch(device: "daydream");
        string log = Game.Type("click Exit", "wait 1.1");
        Assert.InRange(log.IndexOf("launchVrHomescreen"), 0, log.IndexOf("Application.Quit"));

        Game.Launch(device: "daydream");
        log = Game.Type("click Level0", "wait 1.1", "app", "click QuitApp");
        Assert.InRange(log.IndexOf("launchVrHomescreen"), 0, log.IndexOf("Application.Quit"));
    }
}
