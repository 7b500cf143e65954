using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// A fresh scene as the example builds it, driven as the player would.
static class Play
{
    public static Scene scene;

    public static Scene Launch(int seed = 1, bool firstLaunch = true)
    {
        Random.InitState(seed);
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt");
        if (firstLaunch) PlayerPrefs.DeleteAll();
        PlayerPrefs.Reload();
        scene = Scene.Build();
        Engine.Frame();
        return scene;
    }

    public static Scene Started(int seed = 1)
    {
        Launch(seed);
        Call("StartManager StartGame");
        Wait(1);
        return scene;
    }

    public static void Wait(float seconds)
    {
        Engine.Run(seconds);
        Assert.Empty(Engine.errors);
    }

    public static void Call(string command) => Program.Run(scene, ("call " + command).Split(' '));
}
