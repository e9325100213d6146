// Runs the host as a player would: a fresh save folder, the title scene booted, optional game state
// set through the game's own classes (M_GameData, the device knobs a test may turn), then commands.
using System;
using System.IO;
using Host;
using UnityEngine;

public static class HostHarness
{
    public const string Guest = "click Canvas/Scaler/GuestButton";
    public const string Levels = "Maps/Scaler/Panel/MapChild/map_Level/Levels";
    public const string Popup = "PopupCanvas(Clone)/Scaler/Scaler/Background_Level";

    public const int Seed = 7;

    public static string NewDataFolder()
    {
        return Path.Combine(Path.GetTempPath(), "match3-host-tests", Guid.NewGuid().ToString("N"));
    }

    /// <summary>Boots on a new folder and runs the commands; returns everything printed.</summary>
    public static string Run(params string[] commands)
    {
        return Run(null, null, commands);
    }

    /// <summary>Boots on folder (a new one if null), runs setup, then the commands; returns what they printed.</summary>
    public static string Run(string folder, Action setup, params string[] commands)
    {
        var output = new StringWriter();
        Program.Boot(folder ?? NewDataFolder());
        UnityEngine.Random.InitState(Seed); // the same boards on every run
        if (setup != null) setup();
        foreach (string c in commands) Program.Execute(c, output);
        return output.ToString();
    }

    public static string Run(Action setup, params string[] commands)
    {
        return Run(null, setup, commands);
    }

    /// <summary>Boots with setup, then from the map opens the popup of marker n (0 = the map's first
    /// level) and plays it; returns what was printed.</summary>
    public static string PlayFromMap(Action setup, int marker)
    {
        return Run(setup, Guest, "wait 3", "click " + Levels + "/Level(Clone)[" + marker + "]", "wait 1",
            "click " + Popup + "/Play", "wait 8");
    }

    /// <summary>Runs more commands in the world as it is; returns what they printed.</summary>
    public static string Do(params string[] commands)
    {
        var output = new StringWriter();
        foreach (string c in commands) Program.Execute(c, output);
        return output.ToString();
    }

    /// <summary>A fresh engine world (EngineHost.Reset) on a new, empty save folder, without the host's scenes.</summary>
    public static void NewWorld()
    {
        string dir = NewDataFolder();
        Directory.CreateDirectory(dir);
        EngineHost.Reset(dir);
    }

    /// <summary>Marks levels 1..last-1 won (open) and last reached, as play would have.</summary>
    public static void Progress(int lastLevel)
    {
        UnityEngine.PlayerPrefs.SetInt(M_Functions.LastLevel, lastLevel);
        for (int i = 1; i <= lastLevel; i++) M_GameData.setLevelState(i, M_LevelState.NORMAL_P);
    }
}
