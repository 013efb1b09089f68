/*
 * Reads text commands and drives the running game with them. Each line is split into a verb and
 * its argument. Simulated input goes to Host, while the UI commands find a control by its
 * hierarchy path and set or invoke it directly. Run keeps the frame rhythm: an input command is
 * applied and then one frame is stepped, while click, set and color also step a frame first with
 * Host.PointerOverUI raised. Find and Walk resolve the path for every control command, and Reach
 * adds the checks a user would meet. ScreenText, Describe and Inspect print the scene back as text
 * for show.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The typed commands of the start. Each input command runs one frame after it, so a press is seen as down once.
    /// </summary>
    public class Commands
    {
        readonly TextWriter output;
        /// <summary>
        /// Numbers are parsed and printed with the invariant culture, so 0.5 is read the same way
        /// whatever the machine's locale.
        /// </summary>
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public Commands(TextWriter output) { this.output = output; }

        public const string Help =
            "wait SECONDS | press KEY | hold KEY | release KEY | mouse X Y | scroll AMOUNT | click PATH | set PATH VALUE |\n" +
            "color PATH R G B [A] | vr left|right trigger|grip|menu|pad press|hold|release | vr left|right stick X Y |\n" +
            "vr left|right aim X Y Z | " +
            "show | show PATH | quit        (KEY: Unity key names such as a, space, left ctrl, escape, mouse 0; a PATH step NAME#N: the Nth of that name)";

        /// <summary>Runs one command line; false when the start should end.</summary>
        public bool Run(string line)
        {
            // Splits once, at the first space: "set A/B 0.5" gives set and "A/B 0.5". A blank or
            // all-space line does nothing and keeps the start going.
            var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return true;
            string cmd = parts[0], arg = parts.Length > 1 ? parts[1].Trim() : "";
            // A click, set or color first brings the pointer onto the UI for a frame, then acts, then runs its frame there.
            Host.PointerOverUI = cmd == "click" || cmd == "set" || cmd == "color";
            // That extra frame is stepped before the switch, so the pointer-over state is already
            // in place when the handler runs.
            if (Host.PointerOverUI) Host.Step(1);
            try
            {
                switch (cmd)
                {
                    case "quit": return false;
                    case "help": output.WriteLine(Help); return true;
                    // wait returns right after Host.Wait, without the extra frame at the end of
                    // Run; a quit requested during the wait ends the start.
                    case "wait": Host.Wait(float.Parse(arg, Inv)); return !Host.QuitRequested;
                    // show with no path prints the whole screen, and with a path prints one
                    // object's components; neither one steps a frame.
                    case "show": output.Write(arg == "" ? ScreenText() : Inspect(arg)); return true;
                    case "press": Host.Press(arg); break;
                    case "hold": Host.Hold(arg); break;
                    case "release": Host.Release(arg); break;
                    case "mouse": { var n = Numbers(arg); Host.MoveMouse(n[0], n[1]); break; }
                    case "scroll": Host.Scroll(float.Parse(arg, Inv)); break;
                    // A refused click, set, color or vr has already printed its reason and returns
                    // without stepping a frame.
                    case "click": if (!Click(arg)) return true; break;
                    case "set": if (!Set(arg)) return true; break;
                    case "color": if (!PickColor(arg)) return true; break;
                    case "vr": if (!Vr(arg)) return true; break;
                    default: output.WriteLine("unknown command: " + cmd + "\n" + Help); return true;
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                // Parse and argument errors print the message and skip the frame step. For
                // example, "mouse 10" gives Numbers a single value, so reading n[1] throws
                // IndexOutOfRangeException.
                output.WriteLine(cmd + ": " + e.Message);
                return true;
            }
            catch (Exception e)
            {
                // A handler that throws is logged, as Unity logs an exception in a UI event, and the game goes on.
                Host.Report(e, line);
            }
            // The game sees the action in the frame after it, so a press is down in that one
            // frame.
            Host.Step(1);
            Host.PointerOverUI = false;
            return !Host.QuitRequested;
        }

        static float[] Numbers(string arg)
        {
            // "mouse 640 360" gives [640, 360]; a word that is not a number throws
            // FormatException, which Run prints.
            return arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, Inv)).ToArray();
        }

        /// <summary>An object by hierarchy path, "Root/Child/Child", inactive ones included; a step "NAME#N" is the Nth of that name.</summary>
        public static GameObject Find(string path)
        {
            // The search starts from every scene root, so the first step must name a root, as in
            // Canvas/MENU/Main/Campaign.
            var t = Walk(Host.Roots().Select(r => r.transform), path.Split('/'), 0);
            return t == null ? null : t.gameObject;
        }

        /// <summary>
        /// Searches depth first and backtracks. If the first object with a matching name lacks the
        /// rest of the path, later objects of that name at the same level are tried, and the first
        /// full match wins.
        /// </summary>
        static Transform Walk(System.Collections.Generic.IEnumerable<Transform> level, string[] steps, int i)
        {
            string name = steps[i];
            int hash = name.LastIndexOf('#'), n = 0;
            // A # counts only after the first character and only before a whole number: "Button#2"
            // becomes the name Button with n 2, while "#2" or "A#x" stays a literal name.
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
            var named = level.Where(t => t.name == name).ToList();
            // N counts from 1: n 2 keeps only the second match at this level, and a number past
            // the count keeps none, so the walk fails.
            if (n > 0) named = named.Skip(n - 1).Take(1).ToList();
            foreach (var t in named)
            {
                // Enumerating a Transform yields its children, active or not, so inactive parts of
                // the hierarchy can be reached.
                var found = i == steps.Length - 1 ? t : Walk(t.Cast<Transform>(), steps, i + 1);
                if (found != null) return found;
            }
            return null;
        }

        // A control the user can reach: it exists, is shown and, for selectables, is interactable.
        T Reach<T>(string path) where T : Component
        {
            // The checks run in a fixed order and the first one that fails prints its message. A
            // hidden button therefore reports that it is not shown, even when it is also not
            // interactable.
            var go = Find(path);
            var c = go == null ? null : go.GetComponent<T>();
            if (go == null) output.WriteLine("no object at " + path);
            else if (c == null) output.WriteLine(path + " is not a " + typeof(T).Name);
            else if (!go.activeInHierarchy) output.WriteLine("cannot use " + path + ": it is not shown");
            else if (c is Selectable s && !s.interactable) output.WriteLine("cannot use " + path + ": it is not interactable");
            else return c;
            return null;
        }

        bool Click(string path)
        {
            var b = Reach<Button>(path);
            if (b == null) return false;
            b.onClick.Invoke();
            return true;
        }

        bool Set(string arg)
        {
            // An input field is tried first because its text may contain spaces. Only when no
            // prefix names one is the line split at its last space into a path and a value.
            var field = FindFieldPrefix(arg, out var text);
            if (field != null) { field.text = text; return true; }
            var i = arg.LastIndexOf(' ');
            // For "A/Slider 0.5" the path is A/Slider and the value is 0.5; with no space the
            // whole argument is the path and the value is empty.
            string path = i < 0 ? arg : arg.Substring(0, i), value = i < 0 ? "" : arg.Substring(i + 1);
            var go = Find(path);
            // The component is checked on the found object before Reach, so Reach and its messages
            // concern the control the object really has. Anything that is neither a slider nor a
            // toggle is treated as a dropdown.
            if (go != null && go.GetComponent<Slider>() != null)
            {
                var slider = Reach<Slider>(path);
                if (slider != null) slider.value = float.Parse(value, Inv);
                return slider != null;
            }
            if (go != null && go.GetComponent<Toggle>() != null)
            {
                var toggle = Reach<Toggle>(path);
                // Only true, on or 1 turns the toggle on; any other word turns it off.
                if (toggle != null) toggle.isOn = value == "true" || value == "on" || value == "1";
                return toggle != null;
            }
            var dropdown = Reach<Dropdown>(path);
            if (dropdown == null) return false;
            // A value that matches an option's text selects that option, so "High" in the quality
            // list gives 3. Otherwise the value is read as an index, and a word that is not a
            // number throws FormatException, which Run prints.
            int index = dropdown.options.FindIndex(o => o.text == value);
            dropdown.value = index >= 0 ? index : int.Parse(value, Inv);
            return true;
        }

        // The shortest path that names an input field; the rest of the line, spaces included, is the text.
        InputField FindFieldPrefix(string arg, out string text)
        {
            // Tries the prefix up to each space in turn, shortest first, and finally the whole
            // argument, where i is -1. This lets a path whose names contain spaces still be found.
            for (int i = arg.IndexOf(' '); ; i = arg.IndexOf(' ', i + 1))
            {
                var path = i < 0 ? arg : arg.Substring(0, i);
                var go = Find(path);
                if (go != null && go.GetComponent<InputField>() != null)
                {
                    // The text is everything after the matched path, spaces kept, or empty when
                    // the whole argument is the path.
                    text = i < 0 ? "" : arg.Substring(i + 1);
                    return Reach<InputField>(path);
                }
                if (i < 0) break;
            }
            text = null;
            return null;
        }

        bool PickColor(string arg)
        {
            var words = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // A fourth component is read only when there are at least five words and the fourth
            // word from the end is a number. So "Pick 1 0 0 0.5" is RGBA on the path Pick, while
            // "My Picker 1 0 0" is RGB on the path "My Picker".
            int count = words.Length >= 5 && float.TryParse(words[words.Length - 4], NumberStyles.Float, Inv, out _) ? 4 : 3;
            var path = string.Join(" ", words.Take(words.Length - count));
            var n = words.Skip(words.Length - count).Select(s => float.Parse(s, Inv)).ToArray();
            var picker = Reach<ColorPicker>(path);
            if (picker == null) return false;
            // The colour goes through SetColor, and alpha is 1 when only three numbers are given.
            picker.SetColor(new Color(n[0], n[1], n[2], count == 4 ? n[3] : 1));
            return true;
        }

        // The VR controllers: Vive touchpad/trigger/grip/menu or Oculus stick/trigger/one/two, as the rig in use has them.
        bool Vr(string arg)
        {
            var w = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Any first word other than left means the right controller; a missing word throws
            // IndexOutOfRangeException, which Run prints.
            bool left = w[0] == "left";
            if (w[1] == "aim")
            {
                // Tracking: the controller of the rig in use turns to point at a world point.
                var rig = Find((Game.Oculus ? "OculusRig/" : "ViveRig/") + (left ? "LeftController" : "RightController"));
                // The rig path depends on Game.Oculus and matches the rig names MenuScene builds;
                // LookAt turns the controller's forward axis toward the given world point.
                rig.transform.LookAt(new Vector3(float.Parse(w[2], Inv), float.Parse(w[3], Inv), float.Parse(w[4], Inv)));
                return true;
            }
            if (w[1] == "stick")
            {
                var v = new Vector2(float.Parse(w[2], Inv), float.Parse(w[3], Inv));
                // The stick goes either to the left or right touch controller, or to the touchpad
                // axis of device 1 or 2, the indices MenuScene.Rig gives the left and right
                // controllers.
                if (Game.Oculus) OVRInput.HostSetStick(left ? OVRInput.Controller.LTouch : OVRInput.Controller.RTouch, v);
                else SteamVR_Controller.Input(left ? 1 : 2).Buttons.HostSetAxis(Valve.VR.EVRButtonId.k_EButton_Axis0, v);
                return true;
            }
            string button = w[1], action = w[2];
            if (Game.Oculus)
            {
                // Any name other than trigger or grip, menu and pad included, maps to Button.Two
                // here.
                var b = button == "trigger" ? OVRInput.Button.PrimaryIndexTrigger : button == "grip" ? OVRInput.Button.One : OVRInput.Button.Two;
                Act(OVRInput.Buttons(left ? OVRInput.Controller.LTouch : OVRInput.Controller.RTouch), b, action);
            }
            else
            {
                // On this rig menu has its own button, and any other name, pad included, maps to
                // the Axis0 touchpad.
                var b = button == "trigger" ? Valve.VR.EVRButtonId.k_EButton_Axis1 : button == "grip" ? Valve.VR.EVRButtonId.k_EButton_Grip
                      : button == "menu" ? Valve.VR.EVRButtonId.k_EButton_ApplicationMenu : Valve.VR.EVRButtonId.k_EButton_Axis0;
                Act(SteamVR_Controller.Input(left ? 1 : 2).Buttons, b, action);
            }
            return true;
        }

        static void Act<T>(VRButtons<T> buttons, T b, string action)
        {
            // release lets the button go and hold presses it and keeps it down; press, or any
            // other word, is passed to HostPress with hold set to false.
            if (action == "release") buttons.HostRelease(b);
            else buttons.HostPress(b, action == "hold");
        }

        // ---------------- show ----------------
        public static string ScreenText()
        {
            var sb = new System.Text.StringBuilder();
            // The time prints with two decimals in the invariant culture, for example 12.50.
            sb.AppendLine("scene " + Host.ActiveScene + ", frame " + Time.frameCount + ", time " + Time.time.ToString("0.00", Inv));
            foreach (var root in Host.Roots()) Describe(root.transform, 0, sb);
            return sb.ToString();
        }

        // UI objects with their texts and values; world objects that can be seen or hit, as roots with positions.
        static void Describe(Transform t, int depth, System.Text.StringBuilder sb)
        {
            var go = t.gameObject;
            // Checks activeSelf, not activeInHierarchy: an object that is switched off drops
            // itself and its whole subtree from the listing, so objects under a hidden parent are
            // never reached.
            if (!go.activeSelf) return;
            var line = new string(' ', depth * 2) + go.name;
            if (!(t is RectTransform))
            {
                // A world object prints only if it, or something below it, has a renderer, a
                // collider or a camera. An empty holder is skipped, but its UI children may still
                // print.
                if (go.GetComponentInChildren<Renderer>() != null || go.GetComponentInChildren<Collider>() != null || go.GetComponentInChildren<Camera>() != null)
                {
                    line += " at " + t.position;
                    var cam = Camera.main;
                    var s = cam == null ? Vector3.zero : cam.WorldToScreenPoint(t.position);
                    // Screen coordinates are added only for GenericObject instances in front of
                    // the main camera, where z is positive.
                    if (go.GetComponent<GenericObject>() != null && s.z > 0) line += " screen (" + s.x.ToString("0", Inv) + ", " + s.y.ToString("0", Inv) + ")";
                    sb.AppendLine(line);
                }
                // UI held by a world object (the VR canvases on the rig) prints like the PC canvas.
                foreach (Transform child in t)
                    if (child.GetComponentInChildren<RectTransform>() != null) Describe(child, depth + 1, sb);
                return;
            }
            // Each UI line lists what its components hold; an object with several of them shows
            // them all.
            var text = go.GetComponent<Text>();
            if (text != null) line += ": \"" + text.text.Replace("\n", "\\n") + "\"";
            var slider = go.GetComponent<Slider>();
            if (slider != null) line += " [slider " + slider.value.ToString("0.###", Inv) + "]";
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null) line += " [toggle " + (toggle.isOn ? "on" : "off") + "]";
            var dropdown = go.GetComponent<Dropdown>();
            if (dropdown != null) line += " [dropdown " + dropdown.value + "]";
            var field = go.GetComponent<InputField>();
            if (field != null) line += " [input \"" + field.text + "\"]";
            var button = go.GetComponent<Button>();
            if (button != null) line += button.interactable ? " [button]" : " [button, not interactable]";
            var picker = go.GetComponent<ColorPicker>();
            if (picker != null) line += " [colour " + picker.Result + "]";
            sb.AppendLine(line);
            // UI children are visited whatever they hold, so every shown UI object is listed at
            // its depth.
            foreach (Transform child in t) Describe(child, depth + 1, sb);
        }

        string Inspect(string path)
        {
            var go = Find(path);
            if (go == null) return "no object at " + path + "\n";
            var sb = new System.Text.StringBuilder();
            // Inactive objects are still inspected, and the header marks them as inactive.
            sb.AppendLine(go.name + (go.activeInHierarchy ? "" : " (inactive)") + ", tag " + go.tag + ", layer " + go.layer + ", position " + go.transform.position
                + ", rotation " + go.transform.eulerAngles + ", scale " + go.transform.localScale);
            foreach (var c in go.GetComponents<Component>())
            {
                sb.AppendLine("  " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : ""));
                // Public instance fields of every component are read through reflection, which
                // includes the game's own scripts.
                foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    sb.AppendLine("    " + f.Name + " = " + Value(f.GetValue(c)));
                // Properties are listed only for types from the same assembly as Component, so
                // show never calls the game scripts' own property getters.
                if (c.GetType().Assembly == typeof(Component).Assembly)
                    foreach (var p in c.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                        if (p.GetIndexParameters().Length == 0 && p.CanRead)
                            sb.AppendLine("    " + p.Name + " = " + Value(p.GetValue(c)));
            }
            return sb.ToString();
        }

        static string Value(object v)
        {
            // A destroyed Unity object tests false, so it prints as null rather than by name.
            if (v == null || (v is UnityEngine.Object o && !o)) return "null";
            if (v is UnityEngine.Object uo) return uo.name + " (" + uo.GetType().Name + ")";
            if (v is string s) return "\"" + s + "\"";
            // A list shows at most eight entries, each formatted by Value, then ", ..." if there
            // are more: ten items print eight entries and the ellipsis.
            if (v is IEnumerable e && !(v is string)) return "[" + string.Join(", ", e.Cast<object>().Take(8).Select(Value)) + (e.Cast<object>().Count() > 8 ? ", ..." : "") + "]";
            return Convert.ToString(v, Inv);
        }
    }
}
