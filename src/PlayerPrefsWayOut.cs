using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Checkpoint and progress values. They live in memory, read at first use from one save file, and
/// SaveFile writes them all in one file write.
/// </summary>
public static class PlayerPrefsWayOut
{
    private static Dictionary<string, string> values;
    private static string loadedFrom;

    private static string FileName
    {
        get { return Application.persistentDataPath + "/savegame.txt"; }
    }

    private static Dictionary<string, string> Values
    {
        get
        {
            // A new persistentDataPath means another save file, so it is read anew.
            if (values == null || loadedFrom != FileName)
            {
                loadedFrom = FileName;
                values = new Dictionary<string, string>();
                if (File.Exists(loadedFrom))
                {
                    foreach (string line in File.ReadAllLines(loadedFrom))
                    {
                        int split = line.IndexOf('=');
                        values[line.Substring(0, split)] = line.Substring(split + 1);
                    }
                }
            }
            return values;
        }
    }

    /// <summary>
    /// True once a checkpoint has been saved: GameControl.SaveCheckPoint stores its level with it.
    /// </summary>
    public static bool CheckPointExists
    {
        get { return Values.ContainsKey("CurrentLevelIntSaved"); }
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        string value;
        return Values.TryGetValue(key, out value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        Values[key] = value.ToString(CultureInfo.InvariantCulture);
    }

    public static float GetFloat(string key)
    {
        string value;
        return Values.TryGetValue(key, out value) ? float.Parse(value, CultureInfo.InvariantCulture) : 0f;
    }

    public static void SetFloat(string key, float value)
    {
        Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
    }

    public static void SaveFile()
    {
        File.WriteAllLines(FileName, Values.Select(pair => pair.Key + "=" + pair.Value));
    }
}
