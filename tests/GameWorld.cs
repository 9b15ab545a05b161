// The test world: the host's own scenes and taps on the one static engine, with a PlayerPrefs file of
// its own. Made at a new player's first launch.
using System;
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameWorld : IDisposable
{
    static bool registered;
    readonly string prefs = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");

    public GameWorld()
    {
        if (!registered)
        {
            Scenes.RegisterAll();
            registered = true;
        }
        Engine.Reset();
        // The same dice every run: crits, evasion, scatter.
        UnityEngine.Random.InitState(1);
        Engine.PlayerPrefsPath = prefs;
        Program.LoadFirstScene();
    }

    /// <summary>
    /// Quits as a phone does and starts the game again on the same PlayerPrefs file.
    /// </summary>
    public void Launch()
    {
        Program.Quit();
        Engine.PlayerPrefsPath = prefs;
        Program.LoadFirstScene();
    }

    public void Click(params string[] names)
    {
        foreach (string name in names)
            Assert.True(Program.Click(name), "no active object named " + name);
    }

    public void Wait(float seconds)
    {
        Engine.RunSeconds(seconds);
    }

    public string Screen
    {
        get { return Program.Screen(); }
    }

    /// <summary>
    /// Picks the mission on the map and ends its battle as the battle scene does, with that many of
    /// ten souls left; then the game is launched again.
    /// </summary>
    public void Win(int level, int souls = 10)
    {
        Click("Mission" + level);
        Messenger<int, int>.Broadcast("end_game_event", 10, souls);
        Launch();
    }

    /// <summary>
    /// Taps through the story and gift screens up to the map.
    /// </summary>
    public void SkipGifts()
    {
        while (GameObject.Find("HideClick") != null)
            Click("HideClick");
    }

    public void Dispose()
    {
        Engine.Reset();
        File.Delete(prefs);
    }
}
