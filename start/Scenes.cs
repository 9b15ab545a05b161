// The host's scene builders, registered with the engine stand-in by scene name.
using System;
using System.Collections.Generic;
using StandIn;

public static class Scenes
{
    static readonly HashSet<string> registered = new HashSet<string>();

    public static void RegisterAll()
    {
        // Each scene builder adds its registration here.
        Register(MenuScene.Name, 0, MenuScene.Build);
        foreach (Mission mission in SceneTools.LoadAll<Mission>("Missions")) Register(mission.LevelName, mission.Level, () => BattleScene.Build(mission));
    }

    public static void Register(string name, int buildIndex, Action build)
    {
        registered.Add(name);
        Engine.RegisterScene(name, buildIndex, build);
    }

    public static bool Has(string name)
    {
        return registered.Contains(name);
    }
}
