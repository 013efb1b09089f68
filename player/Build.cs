/*
 * Creates scene objects in code for the scene builders: plain and UI GameObjects, UI controls with
 * their event listeners already attached, grey placeholder models, grid meshes and silent audio
 * clips. Every helper parents through SetParent(parent, false), so a child keeps its local values,
 * and the UI controls are all built on UI, so each one sits on a RectTransform object. Label is
 * the one helper with shared state: it records every Text it makes in Labels by object name. So a
 * scene builder clears Labels first and reads it only after all its labels exist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Small helpers that make scene objects the way the game's scene files hold them: UI controls with their
    /// inspector-wired listeners, blank placeholder art, grid meshes.
    /// </summary>
    static class Build
    {
        /// <summary>Texts made in the scene being built, by object name; the LanguageManager fields bind to them.</summary>
        public static readonly Dictionary<string, Text> Labels = new Dictionary<string, Text>();

        /// <summary>
        /// Creates the object with the given component types already attached; with a null parent
        /// it stays a scene root.
        /// </summary>
        public static GameObject Obj(string name, Transform parent = null, params Type[] components)
        {
            var g = new GameObject(name, components);
            // Passing false keeps the transform's local values, so a new child sits at its
            // parent's origin until it is moved.
            if (parent != null) g.transform.SetParent(parent, false);
            return g;
        }

        /// <summary>
        /// The position is set after parenting, so it is relative to the parent, or in world space
        /// for a root.
        /// </summary>
        public static GameObject Obj(string name, Transform parent, Vector3 localPosition, params Type[] components)
        {
            var g = Obj(name, parent, components);
            g.transform.localPosition = localPosition;
            return g;
        }

        public static GameObject UI(string name, Transform parent, bool active = true)
        {
            // Creating it with a RectTransform from the start makes it a UI object, which
            // Commands.Describe tells apart from world objects by that transform type.
            var g = new GameObject(name, typeof(RectTransform));
            if (parent != null) g.transform.SetParent(parent, false);
            // An inactive UI object starts hidden, and Commands.Reach refuses to use any control
            // under it until something shows it.
            g.SetActive(active);
            return g;
        }

        public static Text Label(Transform parent, string name, string text = "")
        {
            var t = UI(name, parent).AddComponent<Text>();
            t.text = text;
            // Keyed by object name, so a later label with the same name replaces the earlier
            // entry; names such as Text, Label or Char are made many times and only the last one
            // is kept.
            Labels[name] = t;
            return t;
        }

        public static Button Button(Transform parent, string name, string label, params UnityAction[] onClick)
        {
            var g = UI(name, parent);
            g.AddComponent<Image>();
            var b = g.AddComponent<Button>();
            // The label string names the child Text and is also its first text: Button(p, "Yes",
            // "QY") gets a child Text named QY that reads QY. A null label makes no child.
            if (label != null) Label(g.transform, label, label);
            // Listeners are added in the order given, and a click invokes them in that order.
            foreach (var a in onClick) b.onClick.AddListener(a);
            return b;
        }

        /// <summary>A button that shows one object and hides others, as inspector SetActive calls do.</summary>
        public static Button Switch(Transform parent, string name, string label, GameObject show, params GameObject[] hide)
        {
            // Hiding comes before showing, so the shown object may also be in the hide list:
            // GamePanels passes all three editor panels as hide, and the chosen one still ends
            // active.
            return Button(parent, name, label, () => { foreach (var h in hide) h.SetActive(false); show.SetActive(true); });
        }

        public static Slider Slider(Transform parent, string name, float min, float max, float value, params Action<Slider>[] onChange)
        {
            var g = UI(name, parent);
            var s = g.AddComponent<Slider>();
            // The range is set before the value, so the start value is clamped against the real
            // range. The listeners are added afterwards, so this assignment runs no handler.
            s.minValue = min; s.maxValue = max; s.value = value;
            // Each handler receives the slider itself rather than the new float, so it reads the
            // value from the control.
            foreach (var a in onChange) s.onValueChanged.AddListener(v => a(s));
            return s;
        }

        public static Toggle Toggle(Transform parent, string name, bool on)
        {
            var t = UI(name, parent).AddComponent<Toggle>();
            t.isOn = on;
            return t;
        }

        public static Dropdown Dropdown(Transform parent, string name, params string[] options)
        {
            var g = UI(name, parent);
            var d = g.AddComponent<Dropdown>();
            foreach (var o in options) d.options.Add(new Dropdown.OptionData(o));
            // The caption is a child Text named Label, which also lands in Labels under that
            // shared name.
            d.captionText = Label(g.transform, "Label");
            // Shows the text of the selected option, the first one at the start, in the caption.
            d.RefreshShownValue();
            return d;
        }

        public static InputField Input(Transform parent, string name)
        {
            var g = UI(name, parent);
            Label(g.transform, "Text");
            return g.AddComponent<InputField>();
        }

        public static ColorPicker Picker(Transform parent, string name, Color start, params Action<ColorPicker>[] onChange)
        {
            var p = UI(name, parent).AddComponent<ColorPicker>();
            // The start colour is set before any listener is added, so it reaches no handler.
            p.Result = start;
            foreach (var a in onChange) p.onValueChanged.AddListener(() => a(p));
            return p;
        }

        public static Material Material(string name, Color color)
        {
            var m = new Material { name = name };
            m.color = color;
            return m;
        }

        /// <summary>A visible placeholder: a blank renderer with a box collider on the given layer.</summary>
        public static GameObject Model(string name, Transform parent, Vector3 size, int layer, bool collider = true)
        {
            var g = Obj(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
            g.layer = layer;
            // Each model gets its own grey material named after it, so recolouring one model never
            // changes another.
            g.GetComponent<MeshRenderer>().sharedMaterial = Material(name, Color.gray);
            if (collider)
            {
                var box = g.AddComponent<BoxCollider>();
                box.size = size;
                // Raising the centre by half the height puts the bottom of the box at the pivot: a
                // size of (1, 3, 1) gives a centre of (0, 1.5, 0) and a box from y 0 to 3.
                box.center = new Vector3(0, size.y / 2, 0);
            }
            return g;
        }

        /// <summary>A square grid of n x n cells, size units wide, centred on the origin, heights from a function.</summary>
        public static Mesh Grid(string name, float size, int n, Func<float, float, float> height)
        {
            // Vertices are stored row by row along z, with n + 1 per row; n must be at least 1
            // because every step divides by it.
            var verts = new Vector3[(n + 1) * (n + 1)];
            var uv = new Vector2[verts.Length];
            for (int z = 0; z <= n; z++)
                for (int x = 0; x <= n; x++)
                {
                    // For size 4 and n 2, x and z each take -2, 0 and 2, while uv runs 0, 0.5 and
                    // 1 over the same steps.
                    float px = -size / 2 + size * x / n, pz = -size / 2 + size * z / n;
                    verts[z * (n + 1) + x] = new Vector3(px, height(px, pz), pz);
                    uv[z * (n + 1) + x] = new Vector2((float)x / n, (float)z / n);
                }
            var tris = new List<int>();
            for (int z = 0; z < n; z++)
                for (int x = 0; x < n; x++)
                {
                    // a is a cell's corner and b is the vertex one row further along z. For n 2
                    // and the first cell, a is 0 and b is 3, giving the triangles 0-3-1 and 1-3-4.
                    int a = z * (n + 1) + x, b = a + n + 1;
                    // This winding is clockwise when seen from above, which Unity treats as the
                    // front face, so the grid faces +y.
                    tris.AddRange(new[] { a, b, a + 1, a + 1, b, b + 1 });
                }
            var mesh = new Mesh { name = name, triangles = tris.ToArray(), uv = uv };
            mesh.vertices = verts;
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            return mesh;
        }

        public static AudioSource Audio(string name, Transform parent, float seconds = 0)
        {
            var a = Obj(name, parent).AddComponent<AudioSource>();
            // With the default of 0 seconds the source gets no clip, as with the music source in
            // MenuScene.
            if (seconds > 0) a.clip = Clip(name, seconds);
            return a;
        }

        public static AudioClip Clip(string name, float seconds)
        {
            // Makes 44100 samples per second in two channels, not streamed, with the count
            // truncated to an int: a 0.3 second clip holds 13230 samples.
            return AudioClip.Create(name, (int)(seconds * 44100), 2, 44100, false);
        }
    }
}
