/*
 * Holds game-wide static state shared across scenes: the XR toggle, current and unlocked level
 * indices, and the joypad bindings. The bindings are input names taken from JoypadButtonKeys and
 * rewritten by JoypadButtonsManager.
 */
using UnityEngine;
using UnityEngine.XR; // Dynamically turn on/off VR

public class GlobalVariables
{
    /// <summary>
    /// Reads and writes XRSettings.enabled directly, so the flag has no storage of its own.
    /// </summary>
    public static bool VR_Enabled { get { return XRSettings.enabled; } set { XRSettings.enabled = value; } }


    // Scenes
    public static string Scene_Home = "Home";


    // Projects
    public enum GameLevels { Facility_A, Facility_B, LiftRoom_A }

    /// <summary>
    /// Levels are stored as ints cast from GameLevels, matching the switch in
    /// GameCentre_InGame.LevelCompleted.
    /// </summary>
    public static int CurrentLevel = (int)GameLevels.Facility_A;
    public static bool gamePurchased = false;
    public static int LevelAvailableToPlay = (int)GameLevels.Facility_A;


    // GameCenter
    public static bool AttemptLoginGooglePlayDone = false;


    // Controls / Joystick buttons
    public enum JoypadFunctions { None, Menu, Laser, Jump }

    public static readonly string[] JoypadButtonKeys = {
                                                        "FireJoystick0", "FireJoystick1", "FireJoystick2", "FireJoystick3", "FireJoystick4",
                                                        "FireJoystick5", "FireJoystick6", "FireJoystick7", "FireJoystick8", "FireJoystick9" };

    // By default, can me changed in settings if PlayerPref("JoypadMenu") exists:
    public static string JoypadMenu = JoypadButtonKeys[0];
    public static string JoypadLaser = JoypadButtonKeys[1];
    public static string JoypadJump = JoypadButtonKeys[2];
}
