// Stand-in for the Oculus OVRInput API (VR device runtime, not available here): buttons and sticks set by the host.
using System.Collections.Generic;
using UnityEngine;

public static class OVRInput
{
    public enum Axis2D { PrimaryThumbstick }
    public enum Button { One, Two, PrimaryIndexTrigger }
    public enum Controller { LTouch, RTouch }

    static readonly Dictionary<Controller, VRButtons<Button>> buttons = new Dictionary<Controller, VRButtons<Button>>();
    static readonly Dictionary<Controller, Vector2> sticks = new Dictionary<Controller, Vector2>();
    static OVRInput() { Host.ResetHooks += () => { buttons.Clear(); sticks.Clear(); }; }

    /// <summary>For the host: the buttons of one controller.</summary>
    public static VRButtons<Button> Buttons(Controller c)
    {
        if (!buttons.TryGetValue(c, out var b)) buttons[c] = b = new VRButtons<Button>();
        return b;
    }
    /// <summary>For the host: where a controller's thumbstick points.</summary>
    public static void HostSetStick(Controller c, Vector2 value) { sticks[c] = value; }

    public static Vector2 Get(Axis2D axis, Controller c) { return sticks.TryGetValue(c, out var v) ? v : Vector2.zero; }
    public static bool Get(Button b, Controller c) { return Buttons(c).Held(b); }
    public static bool GetDown(Button b, Controller c) { return Buttons(c).PressedNow(b); }
    public static bool GetUp(Button b, Controller c) { return Buttons(c).ReleasedNow(b); }
}
