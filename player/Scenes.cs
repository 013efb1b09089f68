/*
 * Game.Setup resets Host, records the VR flags, sets the data path, registers the three scene
 * builders by index and name plus a "Particles/Death" prefab, and only then loads scene 0, so
 * every scene and resource is registered before the first scene is built. The Logo and Credits
 * builders each start from Canvas(), which adds a camera and a UI canvas, and then wire their
 * components to each other by hand.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The start: registers the game's three scenes (built in code, as the scene files would hold them) and its
    /// resources, then loads scene 0.
    /// </summary>
    public static class Game
    {
        public static bool VR { get; private set; }
        public static bool Oculus { get; private set; }

        public const int GroundLayer = 8, ObjectsLayer = 9;

        public static void Setup(string dataDir, bool vr = false, bool oculus = false)
        {
            Host.Reset();
            VR = vr; Oculus = oculus;
            Host.SetDataPath(dataDir);
            Host.RegisterScene(0, "Logo", Scenes.Logo);
            Host.RegisterScene(1, "Menu", () => new MenuScene().Build());
            Host.RegisterScene(2, "Credits", Scenes.Credits);
            var death = Build.Obj("Death", null, typeof(ParticleSystem), typeof(ParticleSystemRenderer));
            Host.RegisterResource("Particles/Death", Host.MakePrefab(death));
            Host.LoadScene(0);
        }
    }

    static class Scenes
    {
        static Transform Canvas()
        {
            var cam = Build.Obj("Main Camera", null, typeof(Camera));
            // Camera.main returns only an enabled camera tagged MainCamera, so without this tag it
            // would give null in these scenes.
            cam.tag = "MainCamera";
            var canvas = Build.UI("Canvas", null);
            canvas.AddComponent<Canvas>();
            return canvas.transform;
        }

        public static void Logo()
        {
            Build.Labels.Clear();
            var canvas = Canvas();
            Build.UI("Logo", canvas).AddComponent<Image>();
            var fader = Build.UI("Fader", canvas).AddComponent<Image>();
            // Color.black has alpha 1, so the fader starts fully opaque.
            fader.color = Color.black;
            var logo = Build.Obj("LogoManager").AddComponent<LogoManager>();
            logo.fader = fader;
            logo.LoadIn = true;
            // 1 is the index Setup registered for the Menu scene.
            logo.SceneToLoad = 1;
            logo.WaitDuration = 2;
        }

        public static void Credits()
        {
            Build.Labels.Clear();
            var canvas = Canvas();
            var titles = Build.UI("Titles", canvas);
            Build.Label(titles.transform, "Title", "The End");
            Build.Label(titles.transform, "Thanks", "Thank you for playing");
            var loading = Build.UI("Loading", canvas, false);
            Build.Label(loading.transform, "Text", "Loading...");
            var music = Build.Audio("Music", null, 180);
            music.Play();
            var ending = Build.Obj("EndingTitles").AddComponent<EndingTitlesLogic>();
            // Setup stores Game.VR before it loads scene 0, so by the time Credits is built this
            // holds the --vr choice.
            ending.VR_Mode = Game.VR;
            ending.Titles = titles.transform;
            ending.Music = music;
            ending.Loading = loading;
            // The button's callback is ending.Back, so the EndingTitlesLogic component has to be
            // created before this call.
            Build.Button(canvas, "Back", "Back", ending.Back);
        }
    }
}
