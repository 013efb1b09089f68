/*
 * Builds the whole menu and game scene in code. The manager components are created and cross-wired
 * first. Build then runs each section in turn, and the fields carry results between them.
 * optionsPanel must exist before the menus can switch to it, pcGame and vrGame feed Catalogue and
 * Campaign, and the camera effects gathered in Head go to the options and effects in AudioSources.
 * Labels, filled by every Label call, is read last by Language. Prefabs are made through
 * Host.MakePrefab, and every UI control is built with its game handler already attached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AmplifyBloom;
using CurvedUI;
using Essential_Kit;
using LapinerTools.Steam.UI;
using MD_Plugin;
using SSF;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using static Player.Build;

namespace Player
{
    /// <summary>
    /// Scene 1, menu and game, as its scene file would hold it: only what the scripts look up, bind or Find,
    /// with blank placeholder art, and every UI control wired to the handler that takes it.
    /// </summary>
    class MenuScene
    {
        /// <summary>
        /// Order matters: a category's index here is the one passed to OBJECTS_ChangeCategory,
        /// given to Module and used to pick the row of modules in Catalogue.
        /// </summary>
        static readonly string[] Categories = { "Nature", "Animals", "Humans", "Props", "Buildings" };
        const int Ground = Game.GroundLayer, Objects = Game.ObjectsLayer;
        /// <summary>
        /// A mask has one bit per layer: GroundMask holds only the ground layer's bit, and
        /// PlacementMask also holds the objects layer's bit.
        /// </summary>
        static readonly LayerMask GroundMask = 1 << Ground, PlacementMask = (1 << Ground) | (1 << Objects);

        /// <summary>
        /// These are set at the start of Build and used by every section.
        /// </summary>
        GameManager gm;
        SaveLoadSystem sls;
        InfoManager info;
        LanguageManager lang;
        GameManager.UI_Manager_Internal ui;
        /// <summary>
        /// These are gathered while building and handed over in AudioSources, which must run after
        /// everything that adds to them.
        /// </summary>
        readonly List<AudioSource> sounds = new List<AudioSource>();
        readonly List<FogVolumeRenderer> fogRenderers = new List<FogVolumeRenderer>();
        readonly List<AmplifyBloomEffect> blooms = new List<AmplifyBloomEffect>();
        /// <summary>
        /// optionsPanel is made at the top of PcUi because MenuPanels and GamePanels wire Switch
        /// buttons to it; Options fills it later.
        /// </summary>
        GameObject levelMarker, optionsPanel;

        public void Build()
        {
            // Labels is static, so clearing it stops texts from an earlier build from being bound
            // by Language.
            Labels.Clear();
            // The manager object comes first: its Awake sets up options, language and data before the rest wake.
            var manager = Obj("GameManager");
            gm = manager.AddComponent<GameManager>();
            sls = manager.AddComponent<SaveLoadSystem>();
            manager.AddComponent<BuildLogic>();
            info = manager.AddComponent<InfoManager>();
            lang = manager.AddComponent<LanguageManager>();
            // The mode flags are set before anything else is built, but the scene still gets both
            // rigs and both UIs whatever the flags say.
            gm.VR_Mode = Game.VR;
            gm.Vive_Oculus = Game.Oculus;
            gm.TutorialInfo_Manager = info;
            // Catalogue objects may be placed on the ground and on other objects.
            gm.GloballyAllowedLayersForObjects = PlacementMask;
            sls.gmManager = gm;
            lang.gmmngr = gm;
            ui = gm.UI_Manager;
            Obj("EventSystem").AddComponent<EventSystem>();

            // The sections depend on each other's output. World, PcRig and VrRigs run before the
            // UIs, and Options runs after PcUi has made its panel. Catalogue follows both game
            // UIs, Campaign follows VrUi's head canvas, AudioSources follows gm.EssOptions from
            // Options, and Language runs last.
            World();
            PcRig();
            VrRigs();
            var canvas = PcUi();
            VrUi();
            Options(canvas);
            Catalogue();
            Campaign();
            AudioSources();
            Language(canvas);
        }

        // ---------------- world ----------------
        void World()
        {
            var env = gm.Effects_Manager;
            var sun = Obj("Sun");
            // 50 and 330 are also the start values of the SunX and SunY sliders in the weather
            // editor.
            sun.transform.rotation = Quaternion.Euler(50, 330, 0);
            env.ss_Sun = sun.AddComponent<Light>();
            env.ss_SunGraphic = Model("SunGraphic", sun.transform, Vector3.one, 0, false).GetComponent<MeshRenderer>();
            env.ss_EFFECT_GameVolumeFog = Obj("GameFog").AddComponent<FogVolume>();
            env.ss_EFFECT_MenuVolumeFog = Obj("MenuFog").AddComponent<FogVolume>();
            env.ss_WEATHER_Raining = Particles("Rain", null, new Vector3(0, 20, 0));
            env.ss_WEATHER_Snowing = Particles("Snow", null, new Vector3(0, 20, 0));
            env.ss_MeteorPrefab = Meteor("Meteor", false);
            env.ss_MeteorPrefab2 = Meteor("BigMeteor", true);
            var mixer = new AudioMixer { name = "Master" };
            // The mixer's LowPass parameter is exposed with a start value of 22000.
            mixer.Expose("LowPass", 22000);
            env.ss_AudioGroup = new AudioMixerGroup { name = "Master", audioMixer = mixer };

            // There are three sizes per terrain type, and the size also sets the grid's cell
            // count: 36.5 gives Math.Round(36.5), which rounds to the even number 36.
            gm.Grounds_PLANAR = new[] { GroundPrefab("Planar_50x50", 15, false), GroundPrefab("Planar_100x100", 30, false), GroundPrefab("Planar_150x150", 36.5f, false) };
            gm.Grounds_SPACIAL = new[] { GroundPrefab("Spatial_50x50", 15, true), GroundPrefab("Spatial_100x100", 30, true), GroundPrefab("Spatial_150x150", 45, true) };
            // Indexes 0 to 2 match TERRAIN_WaterType(0), (1) and (2) from the stream, lake and sea
            // buttons.
            gm.ss_WaterObjects = new[] { Water("Stream"), Water("Lake"), Water("Sea") };
            // A 30-second silent clip, which AudioSources later sets looping and playing.
            gm.ss_WaterSounds = Audio("WaterSound", null, 30);

            // The fluid emitter is parked far away until fluids are first switched on.
            var fluid = Obj("FluidEmitter", null, new Vector3(1000, 10, 0), typeof(ParticleSystem), typeof(ParticleSystemRenderer), typeof(AudioSource));
            // It sits on the objects layer with a collider and a GenericObject, so it can be hit,
            // selected and dragged along the ground like a catalogue object.
            fluid.layer = Objects;
            fluid.AddComponent<BoxCollider>();
            var fluidObject = fluid.AddComponent<GenericObject>();
            fluidObject.gg_Name = "Fluid";
            fluidObject.gg_Category = "Fluids";
            fluidObject.gg_DragViaSeparateLayer = GroundMask;
            fluidObject.MyRefreshPosMask = GroundMask;
            Obj("FluidSelection", fluid.transform).SetActive(false);
            // The fluid renderer hangs under the emitter, so it moves with it.
            gm.ss_WaterFluids = Obj("FluidRenderer", fluid.transform).AddComponent<SSFPro_FluidRenderer>();

            var brush = Obj("Brush");
            // The brush and its sphere share layer 2, apart from the ground and objects layers, so
            // masks built from those two layers never include them.
            brush.layer = 2;
            Model("Sphere", brush.transform, Vector3.one, 2, false);
            Particles("BrushParticle", brush.transform, Vector3.zero);
            gm.ss_BrushObject = brush;

            var selection = Obj("Selection", null, typeof(Animation));
            Model("Sphere", selection.transform, Vector3.one, 2, false);
            gm.GraphicalSelectionObj = selection;
            gm.VR_BallColorPicker = Model("ColorBall", null, Vector3.one, 2, false).GetComponent<MeshRenderer>();
            // The colour ball starts with its renderer off.
            gm.VR_BallColorPicker.enabled = false;

            var mess = Model("Mess", null, new Vector3(1, 0.3f, 1), Objects);
            mess.tag = "Mess";
            gm.Mess = Host.MakePrefab(mess);
        }

        static ParticleSystem Particles(string name, Transform parent, Vector3 position)
        {
            // Adds the renderer together with the system.
            return Obj(name, parent, position, typeof(ParticleSystem), typeof(ParticleSystemRenderer)).GetComponent<ParticleSystem>();
        }

        // A ground prefab wraps its terrain: the game keeps the first child and destroys the wrapper.
        static GameObject GroundPrefab(string name, float size, bool spatial)
        {
            var wrapper = Obj(name);
            var terrain = Obj("Terrain", wrapper.transform, typeof(MeshFilter), typeof(MeshRenderer));
            terrain.layer = Ground;
            // r is half the grid width, the distance from the centre to the middle of an edge.
            float r = size / 2;
            // Spatial ground is a dome with height 1.5 × (1 − d²/r²), never below −2. For size 30,
            // where r is 15, the centre is at 1.5, an edge midpoint at 0 and a corner (d² = 450)
            // at −1.5. Planar ground is flat at 0.
            var mesh = Grid(name, size, (int)Math.Round(size), spatial ? (Func<float, float, float>)((x, z) => Math.Max(-2f, 1.5f * (1 - (x * x + z * z) / (r * r)))) : (x, z) => 0f);
            terrain.GetComponent<MeshFilter>().sharedMesh = mesh;
            var material = Material("Ground", Color.white);
            material.SetColor("_ColorMin", Color.green);
            material.SetColor("_ColorMax", Color.cyan);
            terrain.GetComponent<MeshRenderer>().sharedMaterial = material;
            // The collider uses the same mesh that is drawn, so ray hits land on the visible
            // surface.
            terrain.AddComponent<MeshCollider>().sharedMesh = mesh;
            var sculpting = terrain.AddComponent<MDM_SculptingPro>();
            // The shadow model sits under the terrain, so it moves with it.
            sculpting.childrenrerbrush = Model("BrushShadow", terrain.transform, Vector3.one, 2, false).GetComponent<MeshRenderer>();
            // Sculpting starts disabled on the prefab.
            sculpting.enabled = false;
            return Host.MakePrefab(wrapper);
        }

        static GameObject Water(string name)
        {
            var water = Obj(name, null, typeof(MeshFilter), typeof(MeshRenderer));
            // With n 1 the grid is a single 90 by 90 quad from −45 to 45; adding 45 on x and z
            // moves it to 0 to 90, with a corner at the object's origin.
            var mesh = Grid(name, 90, 1, (x, z) => 0f);
            mesh.vertices = mesh.vertices.Select(v => v + new Vector3(45, 0, 45)).ToArray();
            water.GetComponent<MeshFilter>().sharedMesh = mesh;
            var material = Material("Water", Color.blue);
            material.SetColor("_BaseColor", new Color(0, 0, 1, 0.5f));
            water.GetComponent<MeshRenderer>().sharedMaterial = material;
            // Only the stream is active at the start; the lake and sea start hidden.
            water.SetActive(name == "Stream");
            return water;
        }

        static GameObject Meteor(string name, bool big)
        {
            var meteor = Obj(name, null, typeof(MeshFilter), typeof(MeshRenderer), typeof(TrailRenderer), typeof(AudioSource));
            // Made first, so it is child 0 while still attached; it starts hidden.
            Model("Impact", meteor.transform, Vector3.one, 2, false).SetActive(false);
            // The rock: once the impact is detached it is the first child, which the hit hides.
            Model("Rock", meteor.transform, Vector3.one, 2, false);
            // imBigOne is set before MakePrefab, so the prefab carries it; the big meteor is also
            // three times the size.
            meteor.AddComponent<MeteorLogic>().imBigOne = big;
            if (big) meteor.transform.localScale = Vector3.one * 3;
            return Host.MakePrefab(meteor);
        }

        // ---------------- rigs ----------------
        void PcRig()
        {
            // Two separate spawn points, one for the start and one for the game, both above the
            // origin.
            gm.ss_StartSpawn = Obj("StartSpawn", null, new Vector3(0, 6, -25)).transform;
            gm.ss_GameSpawn = Obj("GameSpawn", null, new Vector3(0, 10, -12)).transform;
            var player = Obj("Player", null, typeof(CharacterController), typeof(Animation));
            var move = player.AddComponent<EssKIT_Movement>();
            move.MovementType = EssKIT_Movement._MovementType.CharacterController;
            move.MoveToDirection = EssKIT_Movement._MoveToDirection.Self;
            move.FreeMovement = true;
            // Movement keys come from the options registry, where Options adds the Down key on c.
            move.InputKeyboard.LoadInputFromOptionsRegistry = true;
            var camera = Head("Main Camera", player.transform, Vector3.zero);
            camera.AddComponent<EssKIT_Camera>();
            // The camera is pitched 25 degrees down from the player.
            camera.transform.localRotation = Quaternion.Euler(25, 0, 0);
            gm.ss_Camera_TargetMoveElement = move;
            gm.ss_Camera_TargetCameraMain = camera.GetComponent<Camera>();
        }

        GameObject Head(string name, Transform parent, Vector3 position)
        {
            // Each head carries a camera with the fluid, blur, bloom and fog effects; the PC
            // camera and both rig heads are all made here.
            var head = Obj(name, parent, position, typeof(Camera), typeof(SSFPro_ComposeFluid), typeof(Blur), typeof(AmplifyBloomEffect), typeof(FogVolumeRenderer));
            // Camera.main looks for the MainCamera tag, and show uses Camera.main for screen
            // positions.
            head.tag = "MainCamera";
            head.GetComponent<Blur>().enabled = false;
            // Collected so that AudioSources can hand every head's bloom and fog component to the
            // effects and the options.
            blooms.Add(head.GetComponent<AmplifyBloomEffect>());
            fogRenderers.Add(head.GetComponent<FogVolumeRenderer>());
            return head;
        }

        void VrRigs()
        {
            // Both rigs are always built, and VRConfig gets the transforms of each.
            var vr = gm.VRConfig;
            Transform head, left, right;
            Rig("ViveRig", out head, out left, out right);
            vr.Head_VIVE = head; vr.Left_Controller_VIVE = left; vr.Right_Controller_VIVE = right;
            // Find looks up, by name, the HelperParent child that Rig makes on the right
            // controller, so the two names must agree.
            ui.HELPER_UI_Root_RightHand_HelperParent_Vive = right.Find("HelperParent");
            Rig("OculusRig", out head, out left, out right);
            vr.Head_OCULUS = head; vr.Left_Controller_OCULUS = left; vr.Right_Controller_OCULUS = right;
            ui.HELPER_UI_Root_RightHand_HelperParent_Oculus = right.Find("HelperParent");
            var laser = Obj("Laser", null, typeof(LineRenderer));
            laser.GetComponent<LineRenderer>().sharedMaterial = Material("Laser", Color.white);
            vr.VR_Line = laser.GetComponent<LineRenderer>();
            var anchors = Obj("VRAnchors");
            // Anchor points ahead of the start, with the options to the left and the workshop to
            // the right.
            vr.OptionsPos_Menu = Obj("OptionsPos_Menu", anchors.transform, new Vector3(-1.5f, 1.5f, 2)).transform;
            vr.OptionsPos_Game = Obj("OptionsPos_Game", anchors.transform, new Vector3(-1.5f, 1.5f, 1)).transform;
            vr.WorkshopPos_Menu = Obj("WorkshopPos_Menu", anchors.transform, new Vector3(1.5f, 1.5f, 2)).transform;
        }

        void Rig(string name, out Transform head, out Transform left, out Transform right)
        {
            // Each rig stands 3 units behind the origin, with the head at 1.6 high and the hands
            // lower and a little forward.
            var root = Obj(name, null, new Vector3(0, 0, -3));
            head = Head("Head", root.transform, new Vector3(0, 1.6f, 0)).transform;
            left = Obj("LeftController", root.transform, new Vector3(-0.3f, 1.2f, 0.3f), typeof(SteamVR_TrackedObject)).transform;
            // Device1 on the left and Device2 on the right match the indices 1 and 2 that
            // Commands.Vr uses for the left and right controllers.
            left.GetComponent<SteamVR_TrackedObject>().index = SteamVR_TrackedObject.EIndex.Device1;
            Obj("CanvasPos", left, new Vector3(0, 0.1f, 0.1f));
            right = Obj("RightController", root.transform, new Vector3(0.3f, 1.2f, 0.3f), typeof(SteamVR_TrackedObject)).transform;
            right.GetComponent<SteamVR_TrackedObject>().index = SteamVR_TrackedObject.EIndex.Device2;
            // VrRigs looks up HelperParent by this name.
            Obj("HelperParent", right, new Vector3(0, 0.1f, 0));
        }

        // ---------------- PC UI ----------------
        Transform PcUi()
        {
            var canvas = UI("Canvas", null);
            canvas.AddComponent<Canvas>();
            // The PC canvas is stored as UI_NORMAL.
            ui.UI_NORMAL = canvas;
            // The options panel and the quit dialog start hidden; Switch buttons built below open
            // them.
            optionsPanel = UI("Options", canvas.transform, false);
            var quit = UI("QuitDialog", canvas.transform, false);
            Label(quit.transform, "QSure");
            // Yes runs MENU_Quit; No only hides the dialog again.
            Button(quit.transform, "Yes", "QY", gm.MENU_Quit);
            Button(quit.transform, "No", "QN", () => quit.SetActive(false));

            // An empty suffix builds the PC menu, so its label names carry no VR ending.
            var menu = MenuPanels(canvas.transform, "", quit);
            ui.UI_CAT_Menu = menu.Root; ui.UI_Main = menu.Main; ui.UI_Scenario = menu.Scenario; ui.UI_Explore = menu.Explore; ui.UI_CreateNew = menu.Create;
            ui.UI_Sizes = menu.Sizes; ui.GroundColor = menu.GroundColor; ui.SkyColor = menu.SkyColor; ui.WorldName = menu.WorldName;
            // World slots are listed under the Explore panel's Slots holder.
            sls.MainTransformLayout = menu.Slots;
            Button(menu.Main.transform, "Credits", null, gm.MENU_Credits);
            Button(menu.Main.transform, "Website", null, gm.MENU_OpenPridetixPage);
            // The workshop button first opens the workshop and then loads its items.
            Button(menu.Main.transform, "Workshop", null, gm.MENU_OpenWorkshop, gm.WorkShop_Load);

            // The game panels start hidden under GAME, and sls gets GAME as the only object to
            // hide.
            var game = GamePanels(canvas.transform, "", quit);
            ui.UI_CAT_Game = game.Root; ui.UI_GameMenu = game.Menu; ui.UI_Radius = game.Radius; ui.UI_Strength = game.Strength;
            ui.UI_Inspector = game.Inspector; ui.UI_ObjResize = game.Resize; ui.UI_FluidEnable = game.FluidOn; ui.UI_FluidDisable = game.FluidOff;
            sls.ObjectsToHide = new[] { game.Root };
            // Kept for Catalogue and Campaign, which run later.
            pcGame = game;
            // Each of the four helpers gets an Animation component in the loop below.
            ui.HELPER_UI_ChangeRadius = UI("RadiusHelper", game.Root.transform);
            ui.HELPER_UI_ChangeStrength = UI("StrengthHelper", game.Root.transform);
            ui.HELPER_UI_ChangeRotation = UI("RotationHelper", game.Root.transform);
            ui.HELPER_UI_ChangeResize = UI("ResizeHelper", game.Root.transform);
            foreach (var h in new[] { ui.HELPER_UI_ChangeRadius, ui.HELPER_UI_ChangeStrength, ui.HELPER_UI_ChangeRotation, ui.HELPER_UI_ChangeResize })
                h.AddComponent<Animation>();
            var help = UI("HelpPanel", game.Menu.transform, false);
            foreach (var n in new[] { "Help_Pause", "Help_Controls", "Help_TerrainE", "Help_TerrainEC", "Help_TerrainEC2", "Help_ObjectsE", "Help_ObjectsEC", "Help_ObjectsEC2" })
                Label(help.transform, n);
            Button(help.transform, "Close", "Back3", () => help.SetActive(false));
            Switch(game.Menu.transform, "Help", "MHelp", help);
            // The out arguments write straight into gm's fields, and the language manager is given
            // the same subtitle text.
            Overlay(canvas.transform, out gm.Subtitles, out gm.Fadeimage, out gm.DebugObj);
            lang.Subtitles_GM = gm.Subtitles;
            Workshop(canvas.transform);
            return canvas.transform;
        }

        // Subtitles, the fade and the alert text over a canvas; the fade and the alert play an Animation.
        static void Overlay(Transform canvas, out Text subtitles, out Image fade, out Text alert)
        {
            // The same label names are used again by the VR overlay on the head canvas, which is
            // built later, so only the VR texts stay in Labels.
            subtitles = Label(canvas, "SubtitleLine");
            fade = UI("Fade", canvas).AddComponent<Image>();
            fade.gameObject.AddComponent<Animation>();
            alert = Label(canvas, "Alert");
            alert.gameObject.AddComponent<Animation>();
        }

        /// <summary>
        /// Holds the pieces of one menu build, so PcUi and VrUi can each bind the same panels to
        /// their own gm fields.
        /// </summary>
        class Menu
        {
            public GameObject Root, Main, Scenario, Explore, Create;
            public Button[] Sizes;
            public ColorPicker GroundColor, SkyColor;
            public InputField WorldName;
            public Transform Slots;
        }

        /// <summary>
        /// vr is "" or "VR" and is added to the end of label names, which keeps PC and VR labels
        /// apart in Labels, such as Scenario and ScenarioVR. quitDialog is read only when vr is
        /// empty.
        /// </summary>
        Menu MenuPanels(Transform canvas, string vr, GameObject quitDialog)
        {
            var m = new Menu { Root = UI("MENU", canvas) };
            m.Main = UI("Main", m.Root.transform);
            m.Scenario = UI("Scenario", m.Root.transform, false);
            m.Explore = UI("Explore", m.Root.transform, false);
            m.Create = UI("CreateNew", m.Root.transform, false);
            var main = m.Main.transform;
            Label(main, "MainGameTitle", "God");
            // Campaign hides Main and shows Scenario; the Back button on that panel does the
            // reverse.
            Switch(main, "Campaign", "Scenario" + vr, m.Scenario, m.Main);
            // Explore also asks sls for the world slots after switching panels.
            Switch(main, "Explore", "Explore" + vr, m.Explore, m.Main).onClick.AddListener(sls.GetSlots);
            // On PC, Options and Quit open panels on the canvas; in VR they call the game instead.
            if (vr == "") Switch(main, "Options", "Options", optionsPanel);
            else Button(main, "Options", "OptionsVR", gm.VR_Options);
            if (vr == "") Switch(main, "Quit", "Quit", quitDialog);
            else Button(main, "Quit", "QuitVR", gm.MENU_Quit);

            var scenario = m.Scenario.transform;
            Button(scenario, "NewGame", "NewGame" + vr, gm.START_Scenarion);
            Button(scenario, "Continue", "Continue" + vr, sls.Load_Scenario);
            Switch(scenario, "Back", "Back" + vr, m.Main, m.Scenario);

            var explore = m.Explore.transform;
            Label(explore, "LoadWorld" + vr);
            m.Slots = UI("Slots", explore).transform;
            Switch(explore, "New", "CreateWorld" + vr, m.Create, m.Explore);
            Switch(explore, "Back", "Back1" + vr, m.Main, m.Explore);

            var create = m.Create.transform;
            Label(create, "CreateWorld1" + vr);
            Label(create, "WorldName" + vr);
            m.WorldName = Input(create, "NameField");
            Label(create, "WorldSize" + vr);
            // ToArray makes all three buttons at once, each handler keeping its own size string,
            // in the order 50x50, 100x100, 150x150.
            m.Sizes = new[] { "50x50", "100x100", "150x150" }.Select(s => Button(create, s, null, () => gm.ENVIRO_SetWorldSize(s))).ToArray();
            // The first size starts not interactable, so a click on it is refused with a message.
            m.Sizes[0].interactable = false;
            Label(create, "TerrainType" + vr);
            Button(create, "PlanarType", "Planar" + vr, () => gm.ENVIRO_SetWorldType("Planar"));
            Button(create, "SpatialType", "Spatial" + vr, () => gm.ENVIRO_SetWorldType("Spatial"));
            Label(create, "StartingColors" + vr);
            m.GroundColor = Picker(create, "GroundColor", Color.green);
            m.SkyColor = Picker(create, "SkyColor", Color.cyan);
            Button(create, "Create", "Create" + vr, gm.CREATE_World);
            Switch(create, "Back", "Back2" + vr, m.Explore, m.Create);
            return m;
        }

        /// <summary>
        /// Holds the parts of one game UI that callers bind or use again; Catalogue is where the
        /// category lists go.
        /// </summary>
        class GameUi
        {
            public GameObject Root, Menu, Inspector;
            public Slider Radius, Strength, Resize;
            public Button FluidOn, FluidOff;
            public Transform Catalogue;
        }
        GameUi pcGame, vrGame;

        GameUi GamePanels(Transform canvas, string vr, GameObject quitDialog)
        {
            // GAME starts hidden, so none of its controls can be used while the menu is shown.
            var g = new GameUi { Root = UI("GAME", canvas, false) };
            g.Root.AddComponent<Animation>();
            var root = g.Root.transform;
            var objects = UI("ObjectsPanel", root, false);
            var terrain = UI("TerrainPanel", root);
            var weather = UI("WeatherPanel", root, false);
            var panels = new[] { objects, terrain, weather };
            var editors = UI("Editors", root).transform;
            // Each editor button shows its own panel, hides the other two and then tells the game
            // the editor index: 0 for objects, 1 for terrain, 2 for weather.
            Switch(editors, "Objects", "ObjectsEditor" + vr, objects, panels).onClick.AddListener(() => gm.ChangeEditorType(0));
            Switch(editors, "Terrain", "TerrainEditor" + vr, terrain, panels).onClick.AddListener(() => gm.ChangeEditorType(1));
            Switch(editors, "Weather", "WeatherEditor" + vr, weather, panels).onClick.AddListener(() => gm.ChangeEditorType(2));
            // Watch has no label; it shows the terrain panel and sets editor type 3.
            Switch(editors, "Watch", null, terrain, panels).onClick.AddListener(() => gm.ChangeEditorType(3));

            // Objects editor: categories, catalogue, fluids and the inspector.
            var o = objects.transform;
            var categories = UI("Categories", o).transform;
            for (int i = 0; i < Categories.Length; i++)
            {
                // Copying i gives each handler its own index; capturing the loop variable itself
                // would leave every button with its final value, 5.
                int index = i;
                Button(categories, Categories[i], null, () => gm.OBJECTS_ChangeCategory(index));
            }
            g.Catalogue = UI("Catalogue", o).transform;
            g.Catalogue.gameObject.AddComponent<ScrollRect>();
            var fluids = UI("Fluids", o).transform;
            g.FluidOn = Button(fluids, "Enable", "EnableFluid" + vr, () => gm.OBJECTS_ChangeFluidEnableDisable(true));
            g.FluidOff = Button(fluids, "Disable", "DisableFluid" + vr, () => gm.OBJECTS_ChangeFluidEnableDisable(false));
            // Fluids start off, so only Enable can be clicked.
            g.FluidOff.interactable = false;
            Label(fluids, "FluidSpeed" + vr);
            Slider(fluids, "SpeedSlider", 0, 20, 5, gm.OBJECTS_ChangeFluidSpeed);
            Label(fluids, "FluidSize" + vr);
            Slider(fluids, "SizeSlider", 0.1f, 5, 1, gm.OBJECTS_ChangeFluidSize);
            Label(fluids, "FluidColor" + vr);
            Picker(fluids, "ColorPicker", Color.blue, gm.OBJECTS_ChangeFluidColor);
            g.Inspector = UI("Inspector", root, false);
            var inspector = g.Inspector.transform;
            Label(inspector, "ObjName");
            Label(inspector, "Size" + vr);
            g.Resize = Slider(inspector, "SizeSlider", 0.2f, 5, 1, gm.OBJECTS_ChangeScale);
            Label(inspector, "Rotation" + vr);
            Slider(inspector, "RotationSlider", 0, 360, 0, gm.OBJECTS_ChangeRotation);
            Button(inspector, "Delete", null, gm.OBJECTS_ObjectDelete);

            // Terrain editor: brush, ground colours, water.
            var t = terrain.transform;
            var radiusLabel = Label(t, "BrushRadius" + vr);
            // Two handlers run on each change, in the order given: the game takes the radius, then
            // writes it into the label above the slider.
            g.Radius = Slider(t, "RadiusSlider", 0, 100, 50, gm.TERRAIN_ChangeRadius, s => gm.TERRAIN_GetRadius(radiusLabel));
            var strengthLabel = Label(t, "BrushStrength" + vr);
            g.Strength = Slider(t, "StrengthSlider", 0, 10, 1, gm.TERRAIN_ChangeStrength, s => gm.TERRAIN_GetStrength(strengthLabel));
            Label(t, "LowerColor" + vr);
            Picker(t, "LowerColorPicker", Color.green, gm.TERRAIN_ChangeTerrainColor_Lower);
            Label(t, "UpperColor" + vr);
            Picker(t, "UpperColorPicker", Color.cyan, gm.TERRAIN_ChangeTerrainColor_Upper);
            Label(t, "WaterLevel" + vr);
            Slider(t, "WaterLevelSlider", -10, 10, -1, gm.TERRAIN_WaterLevel);
            Label(t, "WaterDensity" + vr);
            Slider(t, "WaterDensitySlider", 0, 1, 0.5f, gm.TERRAIN_WaterDensity);
            Label(t, "WaterColor" + vr);
            Picker(t, "WaterColorPicker", Color.blue, gm.TERRAIN_WaterColor);
            Label(t, "Type" + vr);
            Button(t, "StreamType", "Stream" + vr, () => gm.TERRAIN_WaterType(0));
            Button(t, "LakeType", "Lake" + vr, () => gm.TERRAIN_WaterType(1));
            Button(t, "SeaType", "Sea" + vr, () => gm.TERRAIN_WaterType(2));

            // Weather editor: sun, sky, fog, clouds, storms and meteors.
            var w = weather.transform;
            Label(w, "SunRotation" + vr);
            // Both sun sliders call the same handler, which receives the slider that changed.
            Slider(w, "SunX", 0, 180, 50, gm.WEATHER_ChangeTime);
            Slider(w, "SunY", 0, 360, 330, gm.WEATHER_ChangeTime);
            Label(w, "SunIntensity" + vr);
            Slider(w, "SunIntensitySlider", 0, 3, 1, gm.WEATHER_ChangeSunIntens);
            Label(w, "SunColor" + vr);
            Picker(w, "SunColorPicker", Color.white, gm.WEATHER_ChangeSunColor);
            Label(w, "BackgroundColor" + vr);
            Picker(w, "BackgroundColorPicker", Color.black, gm.WEATHER_ChangeBGColor);
            Label(w, "FogIntensity" + vr);
            Slider(w, "FogIntensitySlider", 0, 200, 30, gm.WEATHER_ChangeFogIntens);
            Label(w, "FogColor" + vr);
            Picker(w, "FogColorPicker", Color.white, gm.WEATHER_ChangeFogColor);
            Label(w, "CloudsIntensity" + vr);
            Slider(w, "CloudsIntens", 0, 1, 0.3f, gm.WEATHER_ChangeClouds_MultipleSlider);
            Label(w, "CloudsDensity" + vr);
            Slider(w, "CloudsDensitySlider", 0, 5, 1.5f, gm.WEATHER_ChangeClouds_MultipleSlider);
            Label(w, "CloudsSpeed" + vr);
            Slider(w, "CloudsSpeedSlider", 0, 10, 1, gm.WEATHER_ChangeClouds_MultipleSlider);
            Label(w, "CloudsHeight" + vr);
            Slider(w, "CloudsHeightSlider", 0, 1, 0.5f, gm.WEATHER_ChangeClouds_MultipleSlider);
            Label(w, "CloudsColor" + vr);
            Picker(w, "CloudsColorPicker", Color.white, gm.WEATHER_ChangeCloudsColor);
            var storms = UI("Storms", w).transform;
            // The storm codes are passed to WEATHER_EnableStorms as written.
            Button(storms, "Snow", null, () => gm.WEATHER_EnableStorms(0));
            Button(storms, "Rain", null, () => gm.WEATHER_EnableStorms(1));
            Button(storms, "Clear", null, () => gm.WEATHER_EnableStorms(3));
            Button(storms, "Meteor", null, () => gm.WEATHER_EnableStorms(20));
            Button(storms, "BigMeteor", null, () => gm.WEATHER_EnableStorms(21));

            // The game menu.
            g.Menu = UI("GameMenu", vr == "" ? root : canvas, false);
            // On PC the game menu sits under GAME and hides with it; in VR it hangs directly on
            // the VR game canvas.
            var m = g.Menu.transform;
            Label(m, "MPause" + vr);
            Label(m, "MGodRest" + vr);
            Button(m, "Resume", "MResume" + vr, gm.MENU_GameMenu);
            Button(m, "Save", "MSaveWorld" + vr, gm.MENU_SaveGame);
            if (vr == "")
            {
                Switch(m, "Options", "MOptions", optionsPanel);
                // On PC, going back to the main menu asks for confirmation first; in VR,
                // MENU_BackToMainMenu runs at once.
                var back = UI("BackDialog", m, false);
                Label(back.transform, "QSure2");
                Button(back.transform, "Yes", "QY2", gm.MENU_BackToMainMenu);
                Button(back.transform, "No", "QN2", () => back.SetActive(false));
                Switch(m, "BackToMenu", "MBackMenu", back);
                Switch(m, "Quit", "MQuit", quitDialog);
            }
            else
            {
                Button(m, "Options", "MOptionsVR", gm.VR_Options);
                Button(m, "BackToMenu", "MBackMenuVR", gm.MENU_BackToMainMenu);
                Button(m, "Quit", "MQuitVR", gm.MENU_Quit);
            }
            return g;
        }

        void Workshop(Transform canvas)
        {
            // The workshop starts hidden, and its Close button hides it again.
            var root = UI("Workshop", canvas, false);
            ui.WorkShop_Root = root;
            ui.WorkShop_ItemContent = UI("Items", root.transform);
            var upload = UI("Upload", root.transform, false);
            upload.AddComponent<SteamWorkshopUIUpload>();
            UI("RawImage", UI("IconRect", upload.transform).transform).AddComponent<RawImage>();
            ui.WorkShop_UploadRootPanel = upload;
            // The same upload object fills both the panel field and the script field.
            ui.WorkShop_UploadRootPanel_Script = upload;
            Button(root.transform, "Close", null, () => root.SetActive(false));
            // Both list items become prefabs, one for workshop entries and one for world slots.
            ui.WorkShop_Item = ListItem("WorkshopItem", false);
            sls.WorldUIItem = ListItem("WorldSlot", true);
        }

        // A world's entry in a list: its name, a Load button showing the thumbnail and, for slots, a Delete button.
        static GameObject ListItem(string name, bool delete)
        {
            var item = UI(name, null);
            Label(item.transform, "Name");
            var load = UI("Load", item.transform);
            load.AddComponent<Image>();
            load.AddComponent<Button>();
            // Only world slots get a Delete button.
            if (delete) UI("Delete", item.transform).AddComponent<Button>();
            return Host.MakePrefab(item);
        }

        // ---------------- VR UI ----------------
        void VrUi()
        {
            var menuCanvas = UI("VRMenu", null);
            menuCanvas.AddComponent<Canvas>();
            // The VR menu floats 2 units ahead at a height of 1.5, level with the options and
            // workshop anchors.
            menuCanvas.transform.position = new Vector3(0, 1.5f, 2);
            ui.UI_VR_MENU = menuCanvas;
            var menu = MenuPanels(menuCanvas.transform, "VR", null);
            ui.UI_CAT_Menu_VR = menu.Root; ui.UI_Main_VR = menu.Main; ui.UI_Scenario_VR = menu.Scenario; ui.UI_Explore_VR = menu.Explore; ui.UI_CreateNew_VR = menu.Create;
            ui.UI_Sizes_VR = menu.Sizes; ui.GroundColor_VR = menu.GroundColor; ui.SkyColor_VR = menu.SkyColor; ui.WorldName_VR = menu.WorldName;
            sls.MainTransformLayoutVR = menu.Slots;
            Button(menu.Main.transform, "Workshop", null, gm.MENU_OpenWorkshop, gm.WorkShop_Load);
            // The name field gets a Button, so a pointer click can open the VR keyboard for it.
            menu.WorldName.gameObject.AddComponent<Button>().onClick.AddListener(() => gm.KEYBOARD_SelectInput(ui.WorldName_VR));
            // The balls sit below the create panel, one on each side, and feed that panel's own
            // pickers.
            BallPicker(menu.Create.transform, "GroundBall", new Vector3(-0.6f, -0.5f, -0.2f), menu.GroundColor);
            BallPicker(menu.Create.transform, "SkyBall", new Vector3(0.6f, -0.5f, -0.2f), menu.SkyColor);

            var gameCanvas = UI("VRGame", null);
            gameCanvas.AddComponent<Canvas>();
            ui.UI_VR = gameCanvas;
            var game = GamePanels(gameCanvas.transform, "VR", null);
            ui.UI_CAT_Game_VR = game.Root; ui.UI_GameMenu_VR = game.Menu; ui.UI_Radius_VR = game.Radius; ui.UI_Strength_VR = game.Strength;
            ui.UI_Inspector_VR = game.Inspector; ui.UI_ObjResize_VR = game.Resize; ui.UI_FluidEnable_VR = game.FluidOn; ui.UI_FluidDisable_VR = game.FluidOff;
            // Both help panels are built, so the labels of both exist for binding; only the panel
            // for the rig in use gets the Help and Close buttons.
            var vive = VrHelp(gameCanvas.transform, "HelpVive", "");
            var oculus = VrHelp(gameCanvas.transform, "HelpOculus", "_Oculus");
            var help = Game.Oculus ? oculus : vive;
            Switch(game.Menu.transform, "Help", "MHelpVR", help);
            Button(help.transform, "Close", "Back3VR", () => help.SetActive(false));

            var head = UI("VRHead", null);
            head.AddComponent<Canvas>();
            ui.UI_VR_HEAD = head;
            Overlay(head.transform, out gm.SubtitlesVR, out gm.FadeimageVR, out gm.DebugObjVR);
            lang.Subtitles_GM_VR = gm.SubtitlesVR;

            var keyboard = UI("VRKeyboard", null, false);
            keyboard.AddComponent<Animation>();
            ui.Keyboard_VR = keyboard;
            // One key per character, with space last; each key's Char label shows its character.
            foreach (var c in "abcdefghijklmnopqrstuvwxyz0123456789 ")
            {
                var key = Button(keyboard.transform, c == ' ' ? "Space" : c.ToString(), null);
                var label = Label(key.transform, "Char", c.ToString());
                // foreach gives each iteration its own label variable, so each key passes its own
                // label.
                key.onClick.AddListener(() => gm.KEYBOARD_AddCharacter(label));
            }
            // Shift is a toggle whose value goes straight to KEYBOARD_Upper.
            Toggle(keyboard.transform, "Shift", false).onValueChanged.AddListener(gm.KEYBOARD_Upper);
            Button(keyboard.transform, "Backspace", null, gm.KEYBOARD_TakeCharacter);
            Button(keyboard.transform, "OK", null, gm.KEYBOARD_OK);

            var helpers = UI("RightHandHelpers", null);
            ui.HELPER_UI_Root_RightHand = helpers;
            ui.HELPER_UI_Root_RightHand_EObj = UI("EObj", helpers.transform, false);
            UI("OculusHelpers", ui.HELPER_UI_Root_RightHand_EObj.transform, false);
            ui.HELPER_UI_Root_RightHand_ETerrain = UI("ETerrain", helpers.transform, false);
            // Of these four, only OculusHelpers starts hidden.
            foreach (var n in new[] { "OculusHelpers", "Lower", "SetHeight", "Raise" }) UI(n, ui.HELPER_UI_Root_RightHand_ETerrain.transform, n != "OculusHelpers");
            // Set last, and Catalogue reads it afterwards.
            vrGame = game;
        }

        static GameObject VrHelp(Transform parent, string name, string suffix)
        {
            var panel = UI(name, parent, false);
            var help = panel.transform;
            foreach (var part in new[] { "Basics", "Terrain", "Objects" })
            {
                Label(help, "HelpVR_" + part + "TitleDOUBLE" + suffix);
                Label(help, "HelpVR_" + part + "TitleDOUBLEc" + suffix);
                // Each part gets six labels, two titles and four lines, each ending in the suffix,
                // for example HelpVR_Terrain_C3_Oculus.
                for (int i = 1; i <= 4; i++) Label(help, "HelpVR_" + part + "_C" + i + suffix);
            }
            return panel;
        }

        // A round colour picker the right controller's laser points at: its texture coordinate picks the colour.
        static void BallPicker(Transform parent, string name, Vector3 position, ColorPicker picker)
        {
            var ball = Obj(name, parent, position, typeof(MeshFilter), typeof(MeshRenderer));
            // A 1 by 1 quad; the −90 turn about x below moves its face from +y to −z, toward the
            // rig standing behind the menu.
            var mesh = Grid(name, 1, 1, (x, z) => 0f);
            ball.transform.localRotation = Quaternion.Euler(-90, 0, 0);
            ball.GetComponent<MeshFilter>().sharedMesh = mesh;
            // A MeshCollider is needed for a raycast to report a texture coordinate.
            ball.AddComponent<MeshCollider>().sharedMesh = mesh;
            var texture = new Texture2D(8, 8);
            for (int y = 0; y < 8; y++)
                for (int x = 0; x < 8; x++) texture.SetPixel(x, y, new Color(x / 7f, y / 7f, 1 - x / 7f, 1));
            texture.Apply();
            var material = Material(name, Color.white);
            material.mainTexture = texture;
            ball.GetComponent<MeshRenderer>().sharedMaterial = material;
            ball.AddComponent<VRColorpicker>().myColorPicker = picker;
        }

        // ---------------- options ----------------
        void Options(Transform canvas)
        {
            var panel = optionsPanel;
            // The options component is made on the panel and handed to gm; AudioSources later
            // fills in its sound sources.
            var opts = panel.AddComponent<EssKIT_Options>();
            gm.EssOptions = opts;
            ui.UI_Options = panel;
            var p = panel.transform;
            var video = opts.Options.Video;
            Label(p, "VideoSettings");
            Label(p, "FullScreen");
            video.OPT_FullScreen = Toggle(p, "FullScreenToggle", true);
            Label(p, "Resolution");
            // The resolution and language dropdowns start with no options.
            video.OPT_Resolution = Dropdown(p, "ResolutionDropdown");
            Label(p, "OverallQuality");
            video.OPT_QualitySettings = Dropdown(p, "QualityDropdown", "Very Low", "Low", "Medium", "High", "Very High", "Ultra");
            Label(p, "Shadows");
            video.OPT_Shadows = Toggle(p, "ShadowsToggle", true);
            Label(p, "Antialiasing");
            video.OPT_Antialiasing = Dropdown(p, "AntialiasingDropdown", "Off", "2x", "4x", "8x");
            Label(p, "VSync");
            video.OPT_Vsync = Toggle(p, "VSyncToggle", true);
            Label(p, "PixelLightCount");
            video.OPT_PixelLightCount = Dropdown(p, "PixelLightDropdown", "0", "1", "2", "4", "8");
            Label(p, "CloudsQuality");
            video.OPT_CloudsQuality = Dropdown(p, "CloudsQualityDropdown", "High", "Medium", "Low");
            var sound = opts.Options.Sounds;
            Label(p, "SoundSettings");
            Label(p, "MasterVolume");
            sound.OPT_MasterVolume = Slider(p, "MasterVolumeSlider", 0, 1, 1);
            Label(p, "MusicVolume");
            sound.OPT_MusicVolume = Slider(p, "MusicVolumeSlider", 0, 1, 1);
            sound.OPT_SoundVolume = Slider(p, "SoundVolumeSlider", 0, 1, 1);
            Label(p, "LanguageSettings");
            Label(p, "Language");
            opts.LANG_Language = Dropdown(p, "LanguageDropdown");
            Label(p, "Subtitles");
            opts.LANG_Subtitles = Toggle(p, "SubtitlesToggle", true);

            var keyboard = opts.Options.Keyboard;
            // A single key entry: Down on c, in the Movement category.
            keyboard.Keys.Add(new EssKIT_Options.MENU_Options.OPTIONS_Keyboard._Keys { Name = "Down", Key = "c", Category = "Movement", Description = "Down motion" });
            keyboard.KeysContent = (RectTransform)UI("Keys", p).transform;
            keyboard.CurrentlyChangingKeyHolder = UI("PressAKey", p, false);
            Label(keyboard.CurrentlyChangingKeyHolder.transform, "Text", "Press a key");
            // The key row prefab holds a name, a Value button with its own Text child, and a
            // description.
            var key = UI("Key", null);
            Label(key.transform, "Name");
            Button(key.transform, "Value", null);
            Label(key.transform.Find("Value"), "Text");
            Label(key.transform, "Desc");
            keyboard.KeyPrefabButton = Host.MakePrefab(key);

            Button(p, "Revert", "Revert", opts.Action__OPTIONS_RevertToOriginal);
            // Apply runs Init, Save and UpdateEssentialsInScene, in that order.
            Button(p, "Apply", "Apply", opts.Action__OPTIONS_Init, opts.Action__OPTIONS_Save, opts.Action__OPTIONS_UpdateEssentialsInScene);
            Button(p, "Clear", null, opts.Action__OPTIONS_ClearRegister);
            Button(p, "Close", "Close", () => panel.SetActive(false));
        }

        // ---------------- objects ----------------
        void Catalogue()
        {
            var previews = UI("CameraRenderObjects", null);
            ui.UI_CameraRenderObjects = previews;
            // Each row lists one category's modules, in Categories order, and the first argument
            // to Module is that row's index.
            var modules = new[]
            {
                new[] { Module(0, "Tree", new Vector3(1, 3, 1), null), Module(0, "Bush", Vector3.one, o => o.gg_IsAliveStatic = true),
                        Module(0, "Mushroom", new Vector3(0.5f, 0.5f, 0.5f), o => { o.gg_IsAlive = true; o.gg_MoveSpeed = 0; }) },
                new[] { Module(1, "Deer", new Vector3(0.6f, 1, 1.2f), o => o.gg_IsAlive = true),
                        Module(1, "Fish", new Vector3(0.3f, 0.3f, 0.6f), o => { o.gg_IsAlive = true; o.gg_LivingOnGround = false; }) },
                new[] { Module(2, "Man", new Vector3(0.5f, 1.8f, 0.5f), o => o.gg_Man = true), Module(2, "Woman", new Vector3(0.5f, 1.7f, 0.5f), null) },
                new[] { Module(3, "Rock", new Vector3(1, 0.6f, 1), null), Module(3, "Crystal", new Vector3(0.5f, 1.5f, 0.5f), null) },
                new[] { Module(4, "Hut", new Vector3(2, 2, 2), o => o.gg_StructureLevel = 1), Module(4, "House", new Vector3(3, 3, 3), o => o.gg_StructureLevel = 2),
                        Module(4, "Tower", new Vector3(2, 5, 2), o => o.gg_StructureLevel = 3), Module(4, "Castle", new Vector3(4, 5, 4), o => o.gg_StructureLevel = 4) },
            };
            // One entry per category, so the modules array must have as many rows.
            gm.ObjectCategories = new GameManager.ObjectCategoriesInternal[Categories.Length];
            for (int i = 0; i < Categories.Length; i++)
            {
                var c = gm.ObjectCategories[i] = new GameManager.ObjectCategoriesInternal { CategoryName = Categories[i], Modules = modules[i] };
                // Each category gets a list in both the PC and the VR catalogue; only the first,
                // Nature, starts shown.
                c.CategoryObjectUI = CatalogueList(pcGame.Catalogue, c, i == 0);
                c.CategoryObjectUIVR = CatalogueList(vrGame.Catalogue, c, i == 0);
                // Each category also gets a preview holder, and only the first is active.
                Obj(Categories[i], previews.transform).SetActive(i == 0);
            }
        }

        GameObject CatalogueList(Transform catalogue, GameManager.ObjectCategoriesInternal category, bool active)
        {
            var list = UI(category.CategoryName, catalogue, active);
            foreach (var module in category.Modules)
            {
                Button button = null;
                // button is declared first so the handler can pass the clicked button itself to
                // the drag-and-drop call; its name joins the category and module names.
                button = Button(list.transform, category.CategoryName + "_" + module.name, null, () => gm.OBJECTS_ObjectDragAndDrop(button));
            }
            return list;
        }

        // A catalogue prefab: a GenericObject root with a placeholder model; living ones animate, humans have phases.
        GameObject Module(int category, string name, Vector3 size, Action<GenericObject> setup)
        {
            var root = Obj(name);
            root.layer = Objects;
            var o = root.AddComponent<GenericObject>();
            o.gg_Name = name;
            o.gg_Category = Categories[category];
            o.gg_CategoryInt = category;
            o.gg_DragViaSeparateLayer = GroundMask;
            o.MyRefreshPosMask = GroundMask;
            // setup runs before the model is made, so its gg_IsAlive decides below whether a Body
            // with an Animator is added: Deer, Fish and Mushroom get one, while Tree and Bush do
            // not.
            setup?.Invoke(o);
            // Humans get two phases, each with its own model. Only Phase0 has the Body and
            // Animator, and Phase1 starts hidden.
            if (category == 2)
            {
                root.tag = "Human";
                var phase = Obj("Phase0", root.transform);
                Model("Model", phase.transform, size, Objects);
                Obj("Body", phase.transform, typeof(Animator));
                var survivor = Obj("Phase1", root.transform);
                Model("Model", survivor.transform, size, Objects);
                survivor.SetActive(false);
                o.gg_HumanPhases = new[] { phase, survivor };
            }
            else
            {
                Model("Model", root.transform, size, Objects);
                if (o.gg_IsAlive) Obj("Body", root.transform, typeof(Animator));
            }
            return Host.MakePrefab(root);
        }

        // ---------------- campaign ----------------
        void Campaign()
        {
            // A trigger box 6 by 6 and 0.5 thick, 4 units up, which ScenarioTasks uses for task 0.
            levelMarker = Obj("Level0Marker", null, new Vector3(0, 4, 0), typeof(BoxCollider));
            var box = levelMarker.GetComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(6, 0.5f, 6);
            var task = levelMarker.AddComponent<ScenarioTasks>();
            task.LevelTask = 0;
            task.isTrigger = true;
            task.gmmngr = gm;
            // The marker starts hidden; level 0 shows it and level 1 hides it again.
            levelMarker.SetActive(false);

            // Ten colours, one per level, each used as that level's fog colour.
            var atmosphere = new[] { Color.cyan, Color.white, Color.green, Color.yellow, Color.red, Color.gray, Color.white, Color.cyan, Color.blue, Color.magenta };
            gm.Scenario.Level = new GameManager.Scenario_.Subs_[10];
            for (int i = 0; i < 10; i++)
            {
                // Fog rises by 10 and clouds by 0.1 per level, so level 0 gets 40 and 0.2 and
                // level 9 gets 130 and 1.1. Each level has a 20-second voice source.
                var level = gm.Scenario.Level[i] = new GameManager.Scenario_.Subs_
                {
                    LevelName = "Level " + i,
                    a = Audio("Voice" + i, null, 20),
                    FogColor = atmosphere[i],
                    FogIntensity = 40 + 10 * i,
                    CloudsIntensity = 0.2f + 0.1f * i,
                };
                bool first = i == 0, second = i == 1;
                // PC and VR share the same arrays; levels other than 0 and 1 show and hide
                // nothing.
                level.ObjectsToShow_PC = level.ObjectsToShow_VR = first ? new[] { levelMarker } : new GameObject[0];
                level.ObjectsToHide_PC = level.ObjectsToHide_VR = second ? new[] { levelMarker } : new GameObject[0];
            }
            gm.Scenario.BackColor = new Color(0.1f, 0.1f, 0.2f, 1);
            gm.Scenario.GColor = new Color(0.4f, 0.3f, 0.2f, 1);
            gm.Scenario.SColor = new Color(0.5f, 0.8f, 1, 1);
            gm.Scenario.WaterLevel = 2;
            // Ten entries, one per level.
            gm.ScenarioLevelIndexes = new[] { 1, 1, 1, 1, 1, 1, 2, 3, 4, 4 };

            info.UI_TutorialObjects = new InfoManager.UI_TutorialTexts_AllowedIndexes[10];
            // Each level gets one tutorial box on the PC canvas, which is GAME's parent, and one
            // on the VR head canvas. The allowed text range runs from 2i to 2i + 1, so level 3
            // gets 6 and 7, and UITextsToFind names the two labels TutorialBox makes.
            for (int i = 0; i < 10; i++)
                info.UI_TutorialObjects[i] = new InfoManager.UI_TutorialTexts_AllowedIndexes
                {
                    CategoryName = "Level " + i,
                    UI_TutorialObjects = TutorialBox(pcGame.Root.transform.parent, i),
                    UI_TutorialObjectsVR = TutorialBox(ui.UI_VR_HEAD.transform, i),
                    UITextsToFind = new[] { "Title", "Task" },
                    allowedTranslatedText_MinMax = new Vector2(2 * i, 2 * i + 1),
                    allowedTranslatedText_MinMaxVR = new Vector2(2 * i, 2 * i + 1),
                };
        }

        static GameObject TutorialBox(Transform parent, int level)
        {
            var box = UI("Tutorial" + level, parent, false);
            Label(box.transform, "Title");
            Label(box.transform, "Task");
            return box;
        }

        // ---------------- audio ----------------
        void AudioSources()
        {
            var audio = Obj("Audio").transform;
            // Clip lengths in seconds: voxel editing 1, rain and wind 30, movement 5.
            gm.A_VoxelEditingSound = Audio("VoxelEditing", audio, 1);
            gm.A_RainingAudio = Audio("Raining", audio, 30);
            gm.A_WindAudio = Audio("Wind", audio, 30);
            gm.A_MovementSound = Audio("Movement", audio, 5);
            // The movement sound starts silent.
            gm.A_MovementSound.volume = 0;
            // Ambience loops from the start; the rain is heard only while it rains.
            foreach (var loop in new[] { gm.ss_WaterSounds, gm.A_RainingAudio, gm.A_WindAudio, gm.A_MovementSound }) { loop.loop = true; loop.Play(); }
            gm.A_RainingAudio.enabled = false;
            // Ten short button sources, 0.3 seconds each.
            gm.A_ButtonSounds = Enumerable.Range(0, 10).Select(i => Audio("ButtonSound" + i, audio, 0.3f)).ToArray();
            gm.A_MusicClipPlaylist = new[] { Clip("Theme1", 120), Clip("Theme2", 150), Clip("Theme3", 90) };
            var music = Audio("Music", audio);
            // These are the sources the sound volume option controls: the button, editing, rain,
            // wind and water sounds, but not the movement sound.
            sounds.AddRange(gm.A_ButtonSounds);
            sounds.AddRange(new[] { gm.A_VoxelEditingSound, gm.A_RainingAudio, gm.A_WindAudio, gm.ss_WaterSounds });
            // gm.EssOptions is set in Options, so this step must run after it.
            gm.EssOptions.Options.Sounds.OPT_MusicSource = new[] { music };
            gm.EssOptions.Options.Sounds.OPT_SoundSource = sounds.ToArray();
            // The bloom and fog components of all three heads, collected in Head.
            gm.EssOptions.FogRender = fogRenderers.ToArray();
            gm.Effects_Manager.ss_EFFECT_Bloom = blooms.ToArray();
        }

        // ---------------- language ----------------
        void Language(Transform canvas)
        {
            // Read from a Language folder in the program's base directory; File.ReadAllText throws
            // if the file is missing.
            var file = Path.Combine(AppContext.BaseDirectory, "Language", "English.txt");
            // Only English is loaded, as a TextAsset named English.
            lang.LanguageFiles = new[] { new TextAsset(File.ReadAllText(file)) { name = "English" } };
            lang.LanguageExceptionsForSlimExtreme = new[] { "Russian", "Greek" };
            lang.CanvasForLanguageExceptions = new[] { canvas.gameObject, ui.UI_VR_MENU, ui.UI_VR };
            lang.FCenturyGothic = new Font { name = "CenturyGothic" };
            // Binds by name: each public Text field of LanguageManager that is still null takes
            // the label whose object has the same name, so a field named ScenarioVR would get that
            // label. Fields already set, such as the subtitle fields, are kept.
            foreach (var f in typeof(LanguageManager).GetFields())
                if (f.FieldType == typeof(Text) && f.GetValue(lang) == null && Labels.TryGetValue(f.Name, out var t)) f.SetValue(lang, t);
        }
    }
}
