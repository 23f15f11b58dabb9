using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Launches the game as the start does, with the engine and the game's statics as in a new process,
/// and types commands into it.
/// </summary>
static class Game
{
    static StringWriter log;
    public static string Save;

    /// <summary>seed runs first, with the save folder in place, as an earlier run would have left it.</summary>
    public static void Launch(Action seed = null, string device = "", bool keepSave = false)
    {
        Engine.Reset();
        if (!keepSave) Save = Directory.CreateTempSubdirectory().FullName;
        Application.persistentDataPath = Save;
        seed?.Invoke();
        PlayerPrefs.loadedFrom = null;
        typeof(PlayerPrefsWayOut).GetField("values", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        GlobalVariables.CurrentLevel = GlobalVariables.LevelAvailableToPlay = 0;
        GlobalVariables.gamePurchased = false;
        GlobalVariables.JoypadMenu = GlobalVariables.JoypadButtonKeys[0];
        GlobalVariables.JoypadLaser = GlobalVariables.JoypadButtonKeys[1];
        GlobalVariables.JoypadJump = GlobalVariables.JoypadButtonKeys[2];
        EventManager.CleanEvents();
        Console.SetOut(log = new StringWriter());
        Launcher.Launch(Save, device);
    }

    /// <summary>Types the commands and gives back what they logged.</summary>
    public static string Type(params string[] lines)
    {
        int start = log.GetStringBuilder().Length;
        foreach (string line in lines) Launcher.Run(line);
        return log.ToString().Substring(start);
    }

    public static GameObject Find(string name) => Engine.Find(name);

    public static bool Shown(string name) => Find(name) != null && Find(name).activeInHierarchy;

    public static T Get<T>(string name) => Find(name).GetComponent<T>();

    public static string Text(string name) => Get<TMPro.TextMeshProUGUI>(name).text;

    public static GameBillings Billings =>
        (GameBillings)typeof(MenuControl).GetField("gameBillings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Get<MenuControl>("Menu"));

    /// <summary>What the store would call once paid: only a test calls it.</summary>
    public static void Buy() => Billings.ProcessPurchase(new PurchaseEventArgs(new Product("full_version_discount_1")));

    public static void Unlock(int levels)
    {
        PlayerPrefsWayOut.SetInt("LevelAvailableToPlay", levels);
        PlayerPrefsWayOut.SaveFile();
    }
}
