// Stand-in for Unity's media types (Unity engine, not available here): materials, meshes, textures (real JPEG
// through StbImageSharp / StbImageWriteSharp), renderers, lights, audio, particles, animation, text assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    /// <summary>
    /// Plain-data versions of Unity's rendering, audio, particle and animation types, whose
    /// properties are stored and read back. Renderers and filters copy their shared material or
    /// mesh on first use. Textures hold a pixel array whose rows are flipped between bottom-first
    /// and top-first by JPEG encoding and decoding. Audio sources and particle systems report play
    /// state from flags and Host time rather than simulating anything.
    /// </summary>
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Texture mainTexture;

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            foreach (var p in source.colors) colors[p.Key] = p.Value;
            foreach (var p in source.floats) floats[p.Key] = p.Value;
            mainTexture = source.mainTexture;
        }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Color GetColor(string property) { return colors.TryGetValue(property, out var c) ? c : new Color(0, 0, 0, 0); }
        public void SetColor(string property, Color value) { colors[property] = value; }
        public float GetFloat(string property) { return floats.TryGetValue(property, out var f) ? f : 0; }
        public void SetFloat(string property, float value) { floats[property] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] bool ownsMaterial;

        // The renderer's own copy, made on first use, as Unity's Renderer.material does.
        public Material material
        {
            get
            {
                if (!ownsMaterial) { sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial); ownsMaterial = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownsMaterial = true; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }
    public class TrailRenderer : Renderer { public void Clear() { } }
    public class LineRenderer : Renderer
    {
        /// <summary>
        /// Holds exactly two points and has no positionCount, so an index other than 0 or 1 throws,
        /// whereas Unity's LineRenderer can be resized.
        /// </summary>
        Vector3[] points = new Vector3[2];
        public float widthMultiplier = 1f;
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Vector3[] normals = new Vector3[0];
        public Bounds bounds;

        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
        public int vertexCount { get { return verts.Length; } }
        internal Vector3[] RawVertices { get { return verts; } }
        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                var face = Vector3.Cross(verts[triangles[i + 1]] - verts[triangles[i]], verts[triangles[i + 2]] - verts[triangles[i]]);
                n[triangles[i]] += face; n[triangles[i + 1]] += face; n[triangles[i + 2]] += face;
            }
            normals = n.Select(v => v.normalized).ToArray();
        }
        internal Mesh Copy()
        {
            return new Mesh { name = name, verts = verts, triangles = (int[])triangles.Clone(), uv = (Vector2[])uv.Clone(), normals = (Vector3[])normals.Clone(), bounds = bounds };
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        [NonSerialized] bool ownsMesh;
        // The filter's own copy of the shared mesh, made on first use.
        public Mesh mesh
        {
            get
            {
                if (!ownsMesh && sharedMesh != null) { sharedMesh = sharedMesh.Copy(); ownsMesh = true; }
                return sharedMesh;
            }
            set { sharedMesh = value; ownsMesh = true; }
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height; format = textureFormat;
            pixels = Enumerable.Repeat(new Color(0.804f, 0.804f, 0.804f, 1f), width * height).ToArray();
        }

        public Color GetPixel(int x, int y)
        {
            x = Math.Max(0, Math.Min(width - 1, x)); y = Math.Max(0, Math.Min(height - 1, y));
            return pixels[y * width + x];
        }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public Color[] GetPixels(int miplevel) { return GetPixels(); }
        public void SetPixels(Color[] colors) { SetPixels(colors, 0); }
        public void SetPixels(Color[] colors, int miplevel)
        {
            if (colors.Length != pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            pixels = (Color[])colors.Clone();
        }
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            float fx = x - x0, fy = y - y0;
            var top = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            var bottom = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(top, bottom, fy);
        }
        /// <summary>
        /// Apply does nothing: pixel changes are visible at once, whereas Unity uploads them to the
        /// GPU only on Apply.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        // The stand-in's frame is filled with the main camera's background colour.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var cam = Camera.main;
            var c = cam != null ? cam.backgroundColor : Color.black;
            c.a = 1;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, c);
        }

        public byte[] EncodeToJPG() { return EncodeToJPG(75); }
        public byte[] EncodeToJPG(int quality)
        {
            var data = new byte[width * height * 3];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[(height - 1 - y) * width + x];
                    int i = (y * width + x) * 3;
                    data[i] = ToByte(c.r); data[i + 1] = ToByte(c.g); data[i + 2] = ToByte(c.b);
                }
            using (var ms = new MemoryStream())
            {
                new ImageWriter().WriteJpg(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms, quality);
                return ms.ToArray();
            }
        }
        static byte ToByte(float f) { return (byte)Math.Max(0, Math.Min(255, (int)Math.Round(f * 255))); }

        public bool LoadImage(byte[] data)
        {
            ImageResult img;
            try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            width = img.Width; height = img.Height;
            pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = (y * width + x) * 4;
                    pixels[(height - 1 - y) * width + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
                }
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot argument is ignored and the sprite keeps no pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }

    public enum LightType { Spot, Directional, Point, Area }
    public class Light : Behaviour
    {
        public LightType type = LightType.Directional;
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public class Canvas : Behaviour { }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }
    public class Font : Object { }
    public class TextMesh : Component { public string text = ""; public Color color = Color.white; }

    public class AnimationClip : Object { public float length = 1f; }

    // Records what was played; no curves run.
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        [NonSerialized] public List<string> Played = new List<string>();
        public bool Play() { Played.Add(clip != null ? clip.name : ""); return true; }
        public bool Play(string animation) { Played.Add(animation); return true; }
        public void CrossFade(string animation) { Played.Add(animation); }
        /// <summary>
        /// Always false here, even right after Play, unlike Unity, where it is true while a clip
        /// plays.
        /// </summary>
        public bool isPlaying { get { return false; } }
    }

    /// <summary>
    /// Only stores bool parameters; there are no states, transitions or other parameter types.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out var b) && b; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }
        /// <summary>
        /// The stream flag is ignored and the clip holds no sample data.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
        }
    }

    // Plays from Play until its clip's length has passed (a looping source until Stop); no clip, no play.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float maxDistance = 500f;
        public bool loop;
        [NonSerialized] double startedAt = -1;

        public void Play() { startedAt = clip != null ? Host.time : -1; }
        public void Stop() { startedAt = -1; }
        public bool isPlaying
        {
            get { return startedAt >= 0 && clip != null && enabled && gameObject.activeInHierarchy && (loop || Host.time < startedAt + clip.length); }
        }
    }

    public static class AudioListener
    {
        static AudioListener() { Host.ResetHooks += () => volume = 1f; }
        public static float volume { get; set; } = 1f;
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing, emitting;
        public float startSpeed = 5f;
        public float startSize = 1f;
        Vector3 shapeScale = Vector3.one;

        public bool isPlaying { get { return playing; } }
        public bool isEmitting { get { return emitting; } }
        /// <summary>
        /// Only sets flags; no particles are emitted or simulated.
        /// </summary>
        public void Play() { foreach (var ps in GetComponentsInChildren<ParticleSystem>()) { ps.playing = true; ps.emitting = true; } }
        public void Stop() { foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) { ps.playing = false; ps.emitting = false; } }

        public MainModule main { get { return new MainModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float startSpeedMultiplier { get { return ps.startSpeed; } set { ps.startSpeed = value; } }
            public float startSizeMultiplier { get { return ps.startSize; } set { ps.startSize = value; } }
        }
        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public Vector3 scale { get { return ps.shapeScale; } set { ps.shapeScale = value; } }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> exposed = new Dictionary<string, float>();
        /// <summary>For the host: exposes a parameter with its starting value.</summary>
        public void Expose(string name, float value) { exposed[name] = value; }
        public bool GetFloat(string name, out float value) { return exposed.TryGetValue(name, out value); }
        public bool SetFloat(string name, float value)
        {
            if (!exposed.ContainsKey(name)) return false;
            exposed[name] = value;
            return true;
        }
    }
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }
}
