// Stand-in for the SimpleInput on-screen joystick asset: returns what the example's joystick and buttons set.
using System.Collections.Generic;

public static class SimpleInput
{
    static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
    static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>();

    public static float GetAxisRaw(string name) => axes.GetValueOrDefault(name);
    public static bool GetButton(string name) => buttons.GetValueOrDefault(name);
    public static void SetAxis(string name, float value) => axes[name] = value;
    public static void SetButton(string name, bool down) => buttons[name] = down;
    public static void Clear() { axes.Clear(); buttons.Clear(); }
}
