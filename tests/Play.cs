using System;
using System.IO;
using System.Reflection;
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
        UnityEngine.Random.InitState(seed);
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

    /// Places a creature or companion before the game starts (where the scene would hold it).
    public static Enemy Place(Enemy e, float x, float z)
    {
        e.transform.position = new Vector3(x, 0, z);
        return e;
    }

    public static float Health(Enemy e) => (float)typeof(Enemy).GetField("currentHealth", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(e);

    /// A hit as the hero's hitbox deals it.
    public static bool Kill(Enemy e) => e.GetDamage(1000, Enemy.Types.Companion, scene.hero.transform);

    public static string HeroHealth => scene.healthText.text;
    public static int Gold => int.Parse(scene.goldText.text);
    public static PlayerManager Player => scene.gameController.GetComponent<PlayerManager>();

    /// What the game printed while it ran.
    public static string Output(Action run)
    {
        TextWriter before = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { run(); } finally { Console.SetOut(before); }
        return output.ToString();
    }
}
