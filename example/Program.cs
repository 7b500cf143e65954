// The start: builds the scene, runs the frames and reads typed commands that stand for the
// player's fingers. See README.md for the commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scene scene = Scene.Build();
        Engine.Frame();
        Console.WriteLine("Ready. Commands: wait SECONDS | axis NAME VALUE | button NAME 0|1 | call OBJECT METHOD [ARG] | show");
        for (string line; !Application.quitRequested && (line = Console.ReadLine()) != null;)
        {
            try { Run(scene, line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { Console.WriteLine("Bad arguments: " + line); }
        }
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    public static void Run(Scene scene, string[] words)
    {
        switch (words.FirstOrDefault())
        {
            case null: break;
            case "wait": Engine.Run(Number(words[1])); break;
            case "axis": SimpleInput.SetAxis(words[1], Number(words[2])); break;
            case "button": SimpleInput.SetButton(words[1], words[2] == "1"); break;
            case "call": Call(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null); break;
            case "show": Show(scene); break;
            default: Console.WriteLine("Unknown command: " + words[0]); break;
        }
    }

    /// What a UI button, toggle, slider or input field does: a public method of a behaviour on an active object.
    static void Call(string objectName, string methodName, string arg)
    {
        GameObject target = GameObject.Find(objectName);
        var found = target?.GetComponents<Behaviour>().Select(c => (c, m: c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (arg == null ? 0 : 1)))).FirstOrDefault(p => p.m != null);
        if (target == null) { Console.WriteLine("No active object: " + objectName); return; }
        if (found?.m == null) { Console.WriteLine("No method " + methodName + " on " + objectName); return; }
        Type type = found.Value.m.GetParameters().FirstOrDefault()?.ParameterType;
        object value = type == null ? null : type == typeof(bool) ? arg == "1" || arg == "true" : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        Engine.Send((Behaviour)found.Value.c, methodName, value);
    }

    /// Prints the screen: the active UI, the health bars, the music, and where everyone is.
    public static void Show(Scene scene)
    {
        foreach (Transform t in scene.canvas.GetComponentsInChildren<Transform>().Skip(1))
        {
            GameObject g = t.gameObject;
            if (g.GetComponent<HealthSlider>() is HealthSlider bar) Console.WriteLine($"  health bar {bar.nameText.text}: {bar.slider.fillAmount:P0}");
            else if (t.parent.GetComponent<HealthSlider>() != null) continue;
            else if (g.GetComponent<Text>() is Text text) Console.WriteLine($"  {g.name}: {text.text}");
            else if (g.GetComponent<InputField>() is InputField field) Console.WriteLine($"  {g.name}: [{field.text}]");
            else if (g.GetComponent<Toggle>() is Toggle toggle) Console.WriteLine($"  {g.name}: {(toggle.isOn ? "on" : "off")}");
            else if (g.GetComponent<Slider>() is Slider slider) Console.WriteLine($"  {g.name}: {slider.value}");
            else Console.WriteLine($"  [{g.name} at {((RectTransform)t).anchoredPosition}]");
        }
        AudioSource fight = scene.hero.sliderEnabler.GetComponent<AudioSource>();
        if (fight.isPlaying) Console.WriteLine($"  fight music {fight.clip.name} at volume {fight.volume:F2}");
        Console.WriteLine($"  Hero at {scene.hero.transform.position}, camera at {scene.camera.transform.position}");
        foreach (Enemy e in scene.companions.Concat(scene.creatures))
            Console.WriteLine($"  {e.name}: {e.mood}{(e.gameObject.activeInHierarchy ? "" : " (asleep)")} at {e.transform.position}");
    }
}
