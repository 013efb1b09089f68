// Stand-in for the SteamVR plugin (VR device runtime, not available here): controller buttons and axes set by the host;
// a press reads as down for exactly one frame, by Time.frameCount.
using System.Collections.Generic;
using UnityEngine;

namespace Valve.VR
{
    public enum EVRButtonId { k_EButton_System = 0, k_EButton_ApplicationMenu = 1, k_EButton_Grip = 2, k_EButton_Axis0 = 32, k_EButton_Axis1 = 33 }
}

/// <summary>Button timing shared by the VR stand-ins: pressed on one frame, released on a later one.</summary>
public class VRButtons<TButton>
{
    readonly Dictionary<TButton, int> downAt = new Dictionary<TButton, int>(), upAt = new Dictionary<TButton, int>();
    readonly Dictionary<TButton, Vector2> axes = new Dictionary<TButton, Vector2>();

    int Down(TButton b) { return downAt.TryGetValue(b, out var f) ? f : int.MaxValue; }
    int Up(TButton b) { return upAt.TryGetValue(b, out var f) ? f : int.MaxValue; }
    public bool Held(TButton b) { int f = Time.frameCount; return Down(b) <= f && f < Up(b); }
    public bool PressedNow(TButton b) { return Time.frameCount == Down(b); }
    public bool ReleasedNow(TButton b) { return Time.frameCount == Up(b); }
    public Vector2 Axis(TButton b) { return axes.TryGetValue(b, out var v) ? v : Vector2.zero; }

    /// <summary>For the host: the button goes down on the next frame and, unless held, up on the one after.</summary>
    public void HostPress(TButton b, bool hold)
    {
        downAt[b] = Time.frameCount + 1;
        if (hold) upAt.Remove(b); else upAt[b] = Time.frameCount + 2;
    }
    public void HostRelease(TButton b) { if (Held(b) || Down(b) > Time.frameCount) upAt[b] = Time.frameCount + 1; }
    public void HostSetAxis(TButton b, Vector2 value) { axes[b] = value; }
}

public static class SteamVR_Controller
{
    static readonly Dictionary<int, Device> devices = new Dictionary<int, Device>();
    static SteamVR_Controller() { Host.ResetHooks += () => devices.Clear(); }

    public static Device Input(int deviceIndex)
    {
        if (!devices.TryGetValue(deviceIndex, out var d)) devices[deviceIndex] = d = new Device();
        return d;
    }

    public class Device
    {
        public readonly VRButtons<Valve.VR.EVRButtonId> Buttons = new VRButtons<Valve.VR.EVRButtonId>();
        public Vector2 GetAxis(Valve.VR.EVRButtonId buttonId) { return Buttons.Axis(buttonId); }
        public bool GetPress(Valve.VR.EVRButtonId buttonId) { return Buttons.Held(buttonId); }
        public bool GetPressDown(Valve.VR.EVRButtonId buttonId) { return Buttons.PressedNow(buttonId); }
        public bool GetPressUp(Valve.VR.EVRButtonId buttonId) { return Buttons.ReleasedNow(buttonId); }
    }
}

public class SteamVR_TrackedObject : MonoBehaviour
{
    public enum EIndex { None = -1, Hmd = 0, Device1, Device2, Device3, Device4 }
    public EIndex index;
}
