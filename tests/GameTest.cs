using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start does (player/'s scene builders, its own data folder) and drives it with the start's
/// typed commands, as a user would.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string Data = Path.Combine(Path.GetTempPath(), "godtest-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter Output = new StringWriter();
    readonly Commands commands;

    protected GameTest() : this(null) { }
    protected GameTest(string vr)
    {
        Host.Echo = false;
        Game.Setup(Data, vr != null, vr == "oculus");
        commands = new Commands(Output);
    }

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(Data)) Directory.Delete(Data, true);
    }

    protected void Run(params string[] lines) { foreach (var line in lines) commands.Run(line); }
    protected static GameObject Find(string path) { return Commands.Find(path); }
    protected static T Find<T>(string path) where T : Component { return Commands.Find(path).GetComponent<T>(); }
    protected static GameManager Manager { get { return UnityEngine.Object.FindObjectOfType<GameManager>(); } }

    /// <summary>The logo has faded in and out and the menu scene is up.</summary>
    protected void StartMenu() { Run("wait 7"); }

    /// <summary>Explore, New, name, size, type, Create, then the fade into the game.</summary>
    protected void CreateWorld(string name, string size = "50x50", string type = "Planar")
    {
        StartMenu();
        Run("click Canvas/MENU/Main/Explore", "click Canvas/MENU/Explore/New", "set Canvas/MENU/CreateNew/NameField " + name,
            "click Canvas/MENU/CreateNew/" + size, "click Canvas/MENU/CreateNew/" + type + "Type", "click Canvas/MENU/CreateNew/Create", "wait 3");
    }

    /// <summary>Moves the mouse to where the main camera sees a world point.</summary>
    protected void MouseAt(Vector3 world)
    {
        var s = Camera.main.WorldToScreenPoint(world);
        Run(FormattableString.Invariant($"mouse {s.x} {s.y}"));
    }

    /// <summary>Picks a catalogue object and drops it on the ground at a world point.</summary>
    protected GenericObject Place(string category, string name, Vector3 at)
    {
        Run("click Canvas/GAME/Editors/Objects", "click Canvas/GAME/ObjectsPanel/Categories/" + category);
        MouseAt(at);
        Run("click Canvas/GAME/ObjectsPanel/Catalogue/" + category + "/" + category + "_" + name, "hold mouse 0", "wait 1", "release mouse 0", "wait 0.2");
        return UnityEngine.Object.FindObjectsOfType<GenericObject>().LastOrDefault(g => g.gg_Name == name);
    }

    protected static string Text(string path) { return Find<UnityEngine.UI.Text>(path).text; }
}
