/*
 * Runs a sculpting sandbox from one MonoBehaviour. It sets up either the desktop camera rig or a
 * VR rig, drives the main menu, builds new worlds from ground prefabs, restores and saves worlds
 * through SaveLoadSystem, and each frame routes input into terrain, object and weather editing.
 * Awake and Start prepare the chosen platform and destroy the other rig. CREATE_World,
 * START_Scenarion or LOAD_World must then assign ss_TargetTerrain before START_GAME sets
 * ss_IsPlaying, which opens the editing half of Update. A "%" in GlobalWorldName marks a campaign
 * world, whose level (saveloadSystem.ScenarioLevel) is advanced by REFRESH_ScenarioReqs and
 * SCENARIO_CheckForTask.
 */
using System.Collections;
using System.Collections.Generic;
using Essential_Kit;
using MD_Plugin;
using SSF;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class GameManager : MonoBehaviour {

    private static Dictionary<string, int> ep;
    public static string GAME_VERSION = "THEGOD_1.0";
 
    [Space]
    [Header("Main Settings")]
    public bool VR_Mode;
    [Tooltip("Oculus is TRUE")]
    public bool Vive_Oculus;
    /// <summary>
    /// Current editing mode. ENVIRO_InEditorHotkeys enables sculpting only in Terrain and runs the
    /// object editor only in Objects, and Default is the watch-only mode. ChangeEditorType sets it
    /// by casting an int, so the numeric order Objects=0, Terrain=1, Weather=2, Default=3 is relied
    /// on by callers such as START_GAME passing 1.
    /// </summary>
    public EditorType ss_EditorType;
    /// <summary>
    /// Set true only by START_GAME. Until then Update stops after the VR laser and recenter
    /// handling, so water, editing, camera follow and the debug hotkeys never run in the menu.
    /// </summary>
    public bool ss_IsPlaying;

    [Space]
    public VR_Config VRConfig;
    [Space]
    public EssKIT_Movement ss_Camera_TargetMoveElement;
    public Camera ss_Camera_TargetCameraMain;
    /// <summary>
    /// The transform treated as the player: the desktop movement element, or the chosen headset's
    /// head in VR. Underwater detection, fluid fading, recentering and the VR camera lookups
    /// (GetComponent&lt;Camera&gt;, Blur, SSFPro_ComposeFluid) all go through it.
    /// </summary>
    public Transform ss_MainPlayerTarget;
    public Transform ss_StartSpawn;
    public Transform ss_GameSpawn;
    public GameObject ss_BrushObject;
    /// <summary>
    /// Sculptable ground of the current world, null until CREATE_World, START_Scenarion or
    /// LOAD_World assigns it. START_GAME, MENU_SaveGame and the per-frame editor use it without a
    /// null check, so it must be set before the game starts. Only the terrain colour methods check
    /// it.
    /// </summary>
    MDM_SculptingPro ss_TargetTerrain;

    [Space]
    [Header("Effects")]
    public Effects_Manager_Internal Effects_Manager;
    [Header("UI & Basics")]
    public UI_Manager_Internal UI_Manager;

    [Space(10)]
    [Header("Objects & Grounds")]
    public GameObject[] Grounds_SPACIAL;
    /// <summary>
    /// Planar counterparts of Grounds_SPACIAL, searched the same way when WorldType is "Planar".
    /// </summary>
    public GameObject[] Grounds_PLANAR;
    /// <summary>
    /// Object currently picked up or placed by the object editor, null when nothing is held. It is
    /// set by a pick, a spawn from the menu, a copy, or enabling fluids, and cleared by
    /// OBJECTS_ObjectDeselectedEvent and ChangeEditorType.
    /// </summary>
    public GenericObject Selected_GameObject;
    /// <summary>
    /// Marker kept 2 units above the selected object while one is held. Its animations play on
    /// selection and deselection, and in VR Start hides its "Sphere" child.
    /// </summary>
    public GameObject GraphicalSelectionObj;
    /// <summary>
    /// Spawnable prefabs grouped by category. OBJECTS_ObjectDragAndDrop finds a category by
    /// matching CategoryName against the part of a spawn button's name before the first underscore.
    /// OBJECTS_ChangeCategory matches it against child names under UI_CameraRenderObjects.
    /// </summary>
    public ObjectCategoriesInternal[] ObjectCategories;
    public LayerMask ObjectsLayerMask;

    [Space]
    [Header("Water & Fluids")]
    public GameObject[] ss_WaterObjects;
    public AudioSource ss_WaterSounds;
    /// <summary>
    /// Fluid renderer. Its parent carries the ParticleSystem that emits the fluid and the
    /// GenericObject used when the emitter is picked up and placed.
    /// </summary>
    public SSFPro_FluidRenderer ss_WaterFluids;
    /// <summary>
    /// Desired fluid state. ENVIRO_RefreshWaterLogic starts or stops the emitter each frame to
    /// match it, and it is saved and loaded with the world.
    /// </summary>
    public bool ss_WaterFluids_Enabled;
    /// <summary>
    /// Target opacity for the composed fluid colour. WEATHER_RecompileFuildTransparency sets it
    /// from fog visibility to a value between 0.2 and 0.8, and ENVIRO_CheckFluidBlend fades the
    /// alpha up toward it.
    /// </summary>
    float ss_WaterFluids_AlphaStorage = 1;

    /// <summary>
    /// Indexed by ground index (SelectedTypeIndex). MENU_SetUpLandByIndex applies the entry as a
    /// uniform scale to every water object. With four entries, ground indexes must stay within 0–3.
    /// </summary>
    public float[] WaterSizePerGround = new float[4] { 0.1657760f, 0.3321592f, 0.3842500f, 0.4993588f };

    /// <summary>
    /// Per ground index, used as both the x and the z position of every water object, while y is
    /// reset to -1.
    /// </summary>
    public float[] WaterLocationPerGround = new float[4] { -7.35f, -14.850f, -16.0f, -22.38f };
    /// <summary>
    /// Per ground index. The value sets the game fog's width and depth, the rain and snow emitter
    /// extents, the audio max distances, the meteor spawn square and the underwater test radius.
    /// For example, index 1 gives a 30×25×30 fog volume and meteors within x,z of ±15.
    /// </summary>
    public float[] GameFogSizePerGround = new float[4] { 15, 30, 36.5f, 45f };

    [Space]
    [Header("Scenario Settings [Campaign]")]
    public Scenario_ Scenario;
    public GameObject Mess;
    public int[] ScenarioLevelIndexes;
    /// <summary>
    /// Subtitle lines per campaign level, indexed by the level number in SubtitlesGenerator.
    /// </summary>
    public List<ScenarioSubtitles> ScenarioStorySubtitles = new List<ScenarioSubtitles>();


    [Space]
    [Header("Audio")]
    public AudioSource A_VoxelEditingSound;
    public AudioSource A_RainingAudio;
    public AudioSource A_WindAudio;
    public AudioSource A_MovementSound;
    public AudioSource[] A_ButtonSounds;
    public AudioClip[] A_MusicClipPlaylist;

    [Space]
    [Header("Debug & Additional UI")]
    public Image Fadeimage;
    public Text DebugObj;
    public Renderer VR_BallColorPicker;
    public LayerMask GloballyAllowedLayersForObjects;
    public Image FadeimageVR;
    public Text DebugObjVR;
    public Text Subtitles;
    public Text SubtitlesVR;
    /// <summary>
    /// Name of the world being played. A "%" in it marks a campaign world for SCENARIO_CheckForTask
    /// and SCENARIO_CheckForHumanCount. Those two differ on null: the task check treats an empty
    /// name like a campaign world, while the human limit applies only when a "%" is present.
    /// </summary>
    string GlobalWorldName = null;

    public EssKIT_Options EssOptions;
    public InfoManager TutorialInfo_Manager;
    /// <summary>
    /// Ground index into the per-ground arrays. CREATE_World and START_Scenarion set it, and
    /// MENU_SetUpLandByIndex overwrites it with the index it actually used, which is one higher for
    /// spatial 150x150 worlds.
    /// </summary>
    public int SelectedTypeIndex = 0;

    [System.Serializable]
    public class VR_Config {
        public Transform Right_Controller_VIVE;
        public Transform Left_Controller_VIVE;
        public Transform Head_VIVE;
        public Transform Right_Controller_OCULUS;
        public Transform Left_Controller_OCULUS;
        public Transform Head_OCULUS;
        public LineRenderer VR_Line;
        public Transform OptionsPos_Menu;
        public Transform OptionsPos_Game;
        public Transform WorkshopPos_Menu;
    }
    /// <summary>
    /// Scene effects. The two bloom thresholds are the menu and in-game values. Start adds 0.3 and
    /// START_GAME adds 0.2 to them in VR.
    /// </summary>
    [System.Serializable] public class Effects_Manager_Internal {
        public Light ss_Sun;
        public Renderer ss_SunGraphic;
        public AmplifyBloom.AmplifyBloomEffect[] ss_EFFECT_Bloom;
        public float ss_EFFECT_Bloom_InGameThreshold = 0.51f, ss_EFFECT_Bloom_StartingThreshold = 0.60f;
        public FogVolume ss_EFFECT_GameVolumeFog;
        public FogVolume ss_EFFECT_MenuVolumeFog;
        public ParticleSystem ss_WEATHER_Raining;
        public ParticleSystem ss_WEATHER_Snowing;
        public GameObject ss_MeteorPrefab;
        public GameObject ss_MeteorPrefab2;
        public UnityEngine.Audio.AudioMixerGroup ss_AudioGroup;
    }
    [System.Serializable]   
    public class UI_Manager_Internal {
        public GameObject UI_VR;
        public GameObject UI_VR_MENU;
        public GameObject UI_VR_HEAD;
        public GameObject UI_NORMAL;
        public GameObject Keyboard_VR;
        [Space]
        public GameObject UI_CAT_Menu;
        public GameObject UI_CAT_Menu_VR;
        public Button[] UI_Sizes;
        public Button[] UI_Sizes_VR;
        public GameObject UI_Main;
        public GameObject UI_Main_VR;
        public GameObject UI_Scenario;
        public GameObject UI_Scenario_VR;
        public GameObject UI_Explore;
        public GameObject UI_Explore_VR;
        public GameObject UI_Options;
        public GameObject UI_CreateNew;
        public GameObject UI_CreateNew_VR;

        [Space]
        public GameObject UI_CAT_Game;
        public GameObject UI_CAT_Game_VR;
        public Slider UI_Radius;
        public Slider UI_Radius_VR;
        public Slider UI_Strength;
        public Slider UI_Strength_VR;
        public GameObject UI_Inspector;
        public GameObject UI_Inspector_VR;
        public Slider UI_ObjResize;
        public Slider UI_ObjResize_VR;
        [Space]
        public Button UI_FluidEnable;
        public Button UI_FluidDisable;
        public Button UI_FluidEnable_VR;
        public Button UI_FluidDisable_VR;

        [Space]
        public GameObject UI_CameraRenderObjects;

        [Space]
        [Header("Game Menu")]
        public GameObject UI_GameMenu;
        public GameObject UI_GameMenu_VR;
        public ColorPicker  GroundColor;
        public ColorPicker  GroundColor_VR;
        public ColorPicker  SkyColor;
        public ColorPicker  SkyColor_VR;
        public InputField WorldName;
        public InputField WorldName_VR;
        [Space]
        [Header("InGame HelperGUI")]
        public GameObject HELPER_UI_ChangeRadius;
        public GameObject HELPER_UI_ChangeStrength;
        public GameObject HELPER_UI_ChangeRotation;
        public GameObject HELPER_UI_ChangeResize;
        public GameObject HELPER_UI_Root_RightHand;
        public Transform HELPER_UI_Root_RightHand_HelperParent_Vive;
        public Transform HELPER_UI_Root_RightHand_HelperParent_Oculus;
        public GameObject HELPER_UI_Root_RightHand_EObj;
        public GameObject HELPER_UI_Root_RightHand_ETerrain;
        [Space]
        [Header("Workshop")]
        public GameObject WorkShop_Item;
        public GameObject WorkShop_UploadRootPanel;
        public GameObject WorkShop_Root;
        public GameObject WorkShop_UploadRootPanel_Script;
        public GameObject WorkShop_ItemContent;
        [Space]
        [Header("Create World")]
        public string WorldSize = "50x50";
        public string WorldType = "Planar";

    }
    [System.Serializable]   
    public class ObjectCategoriesInternal {
        public string CategoryName;
        public GameObject[] Modules;
        public GameObject CategoryObjectUI;
        public GameObject CategoryObjectUIVR;
    }   
    [System.Serializable]
    public class Scenario_
    {
        [System.Serializable]
        public class Subs_
        {
            public string LevelName;
            public AudioSource a;
            public GameObject[] ObjectsToHide_PC;
            public GameObject[] ObjectsToShow_PC;
            public GameObject[] ObjectsToHide_VR;
            public GameObject[] ObjectsToShow_VR;
            public Color FogColor;
            public float FogIntensity;
            public float CloudsIntensity;
        }
        public Subs_[] Level;
        public Color BackColor;
        public Color GColor;
        public Color SColor;
        public int WaterLevel;
    }
    [System.Serializable]
    public class ScenarioSubtitles {
        [System.Serializable]
        public class ScenarioSubtitleCategory {
            public string Line;
            public int Duration;
        }
        public List<ScenarioSubtitleCategory> SubCategory = new List<ScenarioSubtitleCategory>();
    }

    public enum EditorType {
        Objects,
        Terrain,
        Weather,
        Default // <- just wathc mode - not editor
    }

    /// <summary>
    /// Distance from the player to the water sound source, recomputed every playing frame by
    /// ENVIRO_RefreshWaterLogic.
    /// </summary>
    public float Dist;
    /// <summary>
    /// How ENVIRO_GetControl reads a control: Down is pressed this frame, Up is released this
    /// frame, Hold is held now.
    /// </summary>
    enum ss_ControlMode_internal {
        Down,
        Up,
        Hold
    }

    [HideInInspector]
    public SaveLoadSystem saveloadSystem;
    /// <summary>
    /// Input field that the VR on-screen keyboard types into, set by KEYBOARD_SelectInput.
    /// </summary>
    InputField selectedKEYBOARD_Inputfield;
    bool Keyboard_Upper;
    /// <summary>
    /// Free orbit camera toggled with V+F4. While on, Update circles the player around the world
    /// origin.
    /// </summary>
    bool camerarot;
    /// <summary>
    /// Orbit speed in degrees per second. It starts at 0 and the scroll wheel adds to it, so the
    /// orbit stands still until scrolled.
    /// </summary>
    float speed;
    float RotationOffset;
    /// <summary>
    /// Camera background applied by START_GAME. LOAD_World and START_Scenarion set it, and
    /// otherwise it keeps its last value, black at first.
    /// </summary>
    Color BGStartingColor = Color.black;
    /// <summary>
    /// Enables XR only in VR mode before anything else reads it, calls the options kit's Awake and
    /// Start explicitly so it is ready before this component's Start, asks the save system to check
    /// its data, and starts the music loop.
    /// </summary>
    void Awake() {
        if (!VR_Mode) {
            UnityEngine.XR.XRSettings.enabled = false;
        }
        else {
            UnityEngine.XR.XRSettings.enabled = true;
        }
        // ESSENTIAL KIT SET-UP
        EssOptions.Awake();
        EssOptions.Start();
        saveloadSystem = GetComponent<SaveLoadSystem>();
        saveloadSystem.CHECK_Data();
        // PLAY CLIPS IN CIRCULAR ORDER (on the save/load component, so the scenario refresh's
        // StopAllCoroutines leaves the playlist running)
        saveloadSystem.StartCoroutine(MusicPlayer());
    }
    /// <summary>
    /// Endless playlist loop. It starts at a random clip, plays it on the first options music
    /// source, waits its length, then moves to the next clip and wraps to 0 after the last one.
    /// With three clips starting at 2, the order is 2, 0, 1, 2… The playlist needs at least one
    /// clip.
    /// </summary>
    IEnumerator MusicPlayer() {
        var CurIndex = Random.Range(0, A_MusicClipPlaylist.Length);
        while (true) {
            EssOptions.Options.Sounds.OPT_MusicSource[0].clip = A_MusicClipPlaylist[CurIndex];
            EssOptions.Options.Sounds.OPT_MusicSource[0].Play();
            yield return new WaitForSeconds(A_MusicClipPlaylist[CurIndex].length);
            CurIndex++;
            if (CurIndex >= A_MusicClipPlaylist.Length)
                CurIndex = 0;
            yield return null;
        }
    }
    /// <summary>
    /// Sets up the chosen platform: parents the UIs to the rig, tunes the menu fog and bloom, shows
    /// the menu panels, and destroys the rig of the other mode. After this, VR_Mode can no longer
    /// switch safely.
    /// </summary>
    void Start() {
        // VR DEFS
        if (VR_Mode) {
            // The recenter container is created only once. The recenter coroutine is built here
            // without being started, so the first StopCoroutine in Update has a valid reference.
            if (!RecenterVR_Container) {
                RecenterVR_Container = new GameObject("VR_RecenterContainer").transform;
            }
            GraphicalSelectionObj.transform.Find("Sphere").gameObject.SetActive(false);
            recenterCoroutine = VR_Recenter();
        
            // Oculus rig: the head becomes the player target, and the VR canvas is attached to the
            // left controller's "CanvasPos" child with a zero local pose so it moves with the
            // hand.
            if (Vive_Oculus) {
                ss_MainPlayerTarget = VRConfig.Head_OCULUS.transform;
      
                UI_Manager.UI_VR.transform.parent = VRConfig.Left_Controller_OCULUS.transform.Find("CanvasPos");
                UI_Manager.UI_VR.transform.localPosition = Vector3.zero;
                UI_Manager.UI_VR.transform.localRotation = Quaternion.identity;
                // The right-hand helper UI is moved under the Oculus helper parent and reset to a
                // zero local pose with unit scale.
                UI_Manager.HELPER_UI_Root_RightHand.transform.parent = UI_Manager.HELPER_UI_Root_RightHand_HelperParent_Oculus;
                UI_Manager.HELPER_UI_Root_RightHand.transform.localPosition = Vector3.zero;
                UI_Manager.HELPER_UI_Root_RightHand.transform.localRotation = Quaternion.identity;
                UI_Manager.HELPER_UI_Root_RightHand.transform.localScale = Vector3.one;
                // Helper layout depends on child order: children 0 and 1 must each have an
                // "OculusHelpers" child to show, and child 1 must also have "Lower", "SetHeight"
                // and "Raise" children, which are hidden for this rig.
                UI_Manager.HELPER_UI_Root_RightHand.transform.GetChild(0).Find("OculusHelpers").gameObject.SetActive(true);
                UI_Manager.HELPER_UI_Root_RightHand.transform.GetChild(1).Find("OculusHelpers").gameObject.SetActive(true);
                UI_Manager.HELPER_UI_Root_RightHand.transform.GetChild(1).Find("Lower").gameObject.SetActive(false);
                UI_Manager.HELPER_UI_Root_RightHand.transform.GetChild(1).Find("SetHeight").gameObject.SetActive(false);
                UI_Manager.HELPER_UI_Root_RightHand.transform.GetChild(1).Find("Raise").gameObject.SetActive(false);
            
            }
            else {
                // Vive rig: the same attachment steps against the _VIVE transforms, without the
                // Oculus-only helper toggles.
                ss_MainPlayerTarget = VRConfig.Head_VIVE.transform;
                UI_Manager.UI_VR.transform.parent = VRConfig.Left_Controller_VIVE.transform.Find("CanvasPos");
                UI_Manager.UI_VR.transform.localPosition = Vector3.zero;
                UI_Manager.UI_VR.transform.localRotation = Quaternion.identity;
                UI_Manager.HELPER_UI_Root_RightHand.transform.parent = UI_Manager.HELPER_UI_Root_RightHand_HelperParent_Vive;
                UI_Manager.HELPER_UI_Root_RightHand.transform.localPosition = Vector3.zero;
                UI_Manager.HELPER_UI_Root_RightHand.transform.localRotation = Quaternion.identity;
                UI_Manager.HELPER_UI_Root_RightHand.transform.localScale = Vector3.one;
            }
            // The head UI is zeroed onto the head and then pushed one unit along its forward, so
            // it floats directly in front of the view.
            UI_Manager.UI_VR_HEAD.transform.parent = ss_MainPlayerTarget.transform;
            UI_Manager.UI_VR_HEAD.transform.localPosition = Vector3.zero;
            UI_Manager.UI_VR_HEAD.transform.localRotation = Quaternion.identity;
            UI_Manager.UI_VR_HEAD.transform.transform.position += UI_Manager.UI_VR_HEAD.transform.forward;
            ss_MainPlayerTarget.GetComponent<Camera>().backgroundColor = new Color(0.7f, 0.7f, 0.7f, 1);
            // In VR the menu fog is lowered 20 units, widened to 300×50×300 and given its own
            // noise settings, and the game fog's noise scale is set.
            Effects_Manager.ss_EFFECT_MenuVolumeFog.transform.position += Vector3.down * 20f;
            Effects_Manager.ss_EFFECT_MenuVolumeFog.fogVolumeScale = new Vector3(300, 50, 300);
            Effects_Manager.ss_EFFECT_MenuVolumeFog.NoiseIntensity = 0.4f;
            Effects_Manager.ss_EFFECT_MenuVolumeFog.Coverage = 10f;
            Effects_Manager.ss_EFFECT_MenuVolumeFog.BaseTiling = 2;
            Effects_Manager.ss_EFFECT_MenuVolumeFog._3DNoiseScale = 18;
            Effects_Manager.ss_EFFECT_MenuVolumeFog.Speed = new Vector4(1, 0, 0, 0);
            Effects_Manager.ss_EFFECT_GameVolumeFog._3DNoiseScale = 30f;
            // Options for VR
            EssOptions.transform.parent = VRConfig.OptionsPos_Menu;
            EssOptions.transform.localScale = Vector3.one;
            EssOptions.transform.localPosition = Vector3.zero;
            EssOptions.transform.localRotation = Quaternion.identity;
            UI_Manager.WorkShop_Root.transform.parent = VRConfig.WorkshopPos_Menu;
            UI_Manager.WorkShop_Root.transform.localScale = Vector3.one;
            UI_Manager.WorkShop_Root.transform.localRotation = Quaternion.identity;
            UI_Manager.WorkShop_Root.transform.localPosition = Vector3.zero;
        }
        else {
            // PC
            ss_MainPlayerTarget = ss_Camera_TargetMoveElement.transform;
            ss_MainPlayerTarget.transform.position = ss_StartSpawn.transform.position;
            ss_MainPlayerTarget.transform.rotation = ss_StartSpawn.transform.rotation;
            ss_Camera_TargetMoveElement.enabled = false;
            ss_Camera_TargetCameraMain.backgroundColor = new Color(.8f,.8f,.8f, 1);
        }

        // Menu bloom threshold for every bloom effect, raised by 0.3 in VR. With the default 0.60
        // that gives 0.90.
        foreach (AmplifyBloom.AmplifyBloomEffect Effekt in Effects_Manager.ss_EFFECT_Bloom) {
            Effekt.OverallThreshold = Effects_Manager.ss_EFFECT_Bloom_StartingThreshold;
            if (VR_Mode) Effekt.OverallThreshold += 0.3f;
        }
        Effects_Manager.ss_EFFECT_GameVolumeFog.gameObject.SetActive(false);
        Effects_Manager.ss_EFFECT_MenuVolumeFog.gameObject.SetActive(true);
        MENU_RefreshUI("InMenu");

        // Stops button sound 3, the clip ChangeEditorType plays when entering Terrain mode.
        A_ButtonSounds[3].Stop();
        // Set-Up fluids
        StartCoroutine(fluidDelay());        
        // Set-Up essential
        EssOptions.Action__OPTIONS_Init();
        // Destroys the unused rig: the root of both headset rigs on desktop, or the desktop
        // movement element in VR.
        if (!VR_Mode) {
            Destroy(VRConfig.Head_OCULUS.transform.root.gameObject);
            Destroy(VRConfig.Head_VIVE.transform.root.gameObject);
        }
        else {
            Destroy(ss_Camera_TargetMoveElement.gameObject);
        }
        UI_Manager.UI_CameraRenderObjects.transform.gameObject.SetActive(true);
    }
    /// <summary>
    /// Half a second after Start, stops the fluid emitter so none is emitted in the menu and hides
    /// UI_CameraRenderObjects again. In play, ENVIRO_RefreshWaterLogic restarts the emitter when
    /// fluids are enabled.
    /// </summary>
    IEnumerator fluidDelay() {

        yield return new WaitForSeconds(.5f);

        ss_WaterFluids.GetComponentInParent<ParticleSystem>().Stop();
        UI_Manager.UI_CameraRenderObjects.transform.gameObject.SetActive(false);
        yield return null;
    }
    /// <summary>
    /// Shows the panel set for "InMenu" or "InGame" on the current platform and hides the other
    /// platform's root UI. Any other string changes nothing.
    /// </summary>
    void MENU_RefreshUI(string UIRefreshType = "InMenu") {

        if (UIRefreshType == "InMenu") {

            if (VR_Mode) {
                UI_Manager.UI_VR.SetActive(false);
                UI_Manager.UI_NORMAL.SetActive(false);
                UI_Manager.UI_VR_MENU.SetActive(true);
                UI_Manager.UI_VR_HEAD.SetActive(true);
                UI_Manager.UI_CAT_Menu_VR.SetActive(true);
                UI_Manager.UI_Main_VR.SetActive(true);
                UI_Manager.UI_Scenario_VR.SetActive(false);
                UI_Manager.UI_Explore_VR.SetActive(false);
                UI_Manager.UI_CreateNew_VR.SetActive(false);
                UI_Manager.UI_CAT_Game_VR.SetActive(false);
            }
            else {
                UI_Manager.UI_VR.SetActive(false);
                UI_Manager.UI_NORMAL.SetActive(true);
                UI_Manager.UI_VR_MENU.SetActive(false);
                UI_Manager.UI_VR_HEAD.SetActive(false);
                UI_Manager.UI_CAT_Menu.SetActive(true);
                UI_Manager.UI_Main.SetActive(true);
                UI_Manager.UI_Scenario.SetActive(false);
                UI_Manager.UI_Explore.SetActive(false);
                UI_Manager.UI_Options.SetActive(false);
                UI_Manager.UI_CreateNew.SetActive(false);
                UI_Manager.UI_CAT_Game.SetActive(false);
            }
        }
        else if (UIRefreshType == "InGame") {

            if (VR_Mode) {
                UI_Manager.UI_VR.SetActive(true);
                UI_Manager.UI_NORMAL.SetActive(false);
                UI_Manager.UI_VR_MENU.SetActive(false);
                UI_Manager.UI_VR_HEAD.SetActive(true);
                UI_Manager.UI_CAT_Menu_VR.SetActive(false);
                UI_Manager.UI_Main_VR.SetActive(false);
                UI_Manager.UI_Scenario_VR.SetActive(false);
                UI_Manager.UI_Explore_VR.SetActive(false);
                UI_Manager.UI_CreateNew_VR.SetActive(false);
                UI_Manager.UI_CAT_Game_VR.SetActive(true);
            }
            else {
                UI_Manager.UI_VR.SetActive(false);
                UI_Manager.UI_NORMAL.SetActive(true);
                UI_Manager.UI_VR_MENU.SetActive(false);
                UI_Manager.UI_VR_HEAD.SetActive(false);
                UI_Manager.UI_CAT_Menu.SetActive(false);
                UI_Manager.UI_Main.SetActive(false);
                UI_Manager.UI_Scenario.SetActive(false);
                UI_Manager.UI_Explore.SetActive(false);
                UI_Manager.UI_Options.SetActive(false);
                UI_Manager.UI_CreateNew.SetActive(false);
                UI_Manager.UI_CAT_Game.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Plays A_ButtonSounds[type]. Index 4, used by sliders that fire many times a second, plays
    /// only when not already playing. Every other index restarts its clip on each call. Callers use
    /// indexes up to 9, so the array needs ten entries.
    /// </summary>
    public void MENU_BUTTON_PLAYSOUND(int type = 0) {
        if (type == 4) {
            if (!A_ButtonSounds[type].isPlaying) {
                A_ButtonSounds[type].Play();
            }
        }
        else {
            A_ButtonSounds[type].Play();
        }
    }

    /// <summary>
    /// Snapshots the current world into a SaveLoadSystem.WorldConfig and hands it to SaveWorld
    /// under the name typed in the platform's world-name field. It requires ss_TargetTerrain and at
    /// least one water object.
    /// </summary>
    public void MENU_SaveGame() {
        string WName = null;
        Color WColor = new Color();

        if (!VR_Mode) {
            WName = UI_Manager.WorldName.text;
            WColor = ss_Camera_TargetCameraMain.backgroundColor;
        } else {
            WName = UI_Manager.WorldName_VR.text;
            WColor = ss_MainPlayerTarget.GetComponent<Camera>().backgroundColor;
        }

        // For campaign worlds, the current level is also stored in PlayerPrefs "ScenarioLevel",
        // the same key START_Scenarion resets to 0.
        if (WName.Contains("%")) {
            PlayerPrefs.SetInt("ScenarioLevel", saveloadSystem.ScenarioLevel);
        }

        // Save Core Data
        SaveLoadSystem.WorldConfig Config = new SaveLoadSystem.WorldConfig();

        Config.WorldName = WName;
        Config.WorldType = UI_Manager.WorldType;
        Config.WorldSize = UI_Manager.WorldSize;

        // Ground and sky colours are read back from the terrain shader's _ColorMin and _ColorMax,
        // where MENU_SetUpColorsByColors and the terrain colour pickers write them.
        Config.WorldColor_Ground = ss_TargetTerrain.GetComponent<Renderer>().material.GetColor("_ColorMin");
        Config.WorldColor_Sky = ss_TargetTerrain.GetComponent<Renderer>().material.GetColor("_ColorMax");
        // Level and colour come from water object 0. Density is the alpha of its _BaseColor, which
        // LOAD_World writes back as WaterDensity.
        Config.WaterLevel = ss_WaterObjects[0].transform.position.y;
        Config.WaterDensity = ss_WaterObjects[0].GetComponentInChildren<Renderer>().material.GetColor("_BaseColor").a;
        Config.WaterColor = ss_WaterObjects[0].GetComponentInChildren<Renderer>().material.GetColor("_BaseColor");
        // WaterType is the index of the first active water object. For example, if object 0 is
        // inactive and object 1 active, it saves 1. With none active it equals the array length.
        int waterIndex = 0;
        foreach (GameObject W in ss_WaterObjects) {
            if (W.activeInHierarchy) {
                break;
            }
            waterIndex++;
        }
        Config.WaterType = waterIndex;
        Config.SunIntensity = Effects_Manager.ss_Sun.intensity;
        Config.SunColor = Effects_Manager.ss_Sun.color;

        // Save Weather Data
        Config.SunRotation = Effects_Manager.ss_Sun.transform.rotation.eulerAngles;
        // Weather codes match WEATHER_EnableStorms: 3 when neither emitter is emitting, 0 for snow
        // only, 1 for rain only.
        if (!Effects_Manager.ss_WEATHER_Raining.isEmitting && !Effects_Manager.ss_WEATHER_Snowing.isEmitting) {
            Config.WeatherType = 3;
        }
        else if (!Effects_Manager.ss_WEATHER_Raining.isEmitting && Effects_Manager.ss_WEATHER_Snowing.isEmitting) {
            Config.WeatherType = 0;
        }
        else if (Effects_Manager.ss_WEATHER_Raining.isEmitting && !Effects_Manager.ss_WEATHER_Snowing.isEmitting) {
            Config.WeatherType = 1;
        }
        Config.BackgroundColor = WColor;
        Config.FogIntensity = Effects_Manager.ss_EFFECT_GameVolumeFog.Visibility;
        Config.FogColor = Effects_Manager.ss_EFFECT_GameVolumeFog.FogMainColor;
        Config.CloudsIntensity = Effects_Manager.ss_EFFECT_GameVolumeFog.NoiseIntensity;
        Config.CloudsDensity  = Effects_Manager.ss_EFFECT_GameVolumeFog.Coverage;
        Config.CloudsSpeed = Effects_Manager.ss_EFFECT_GameVolumeFog.Speed.x;
        Config.CloudsHeight = Effects_Manager.ss_EFFECT_GameVolumeFog.GradMin2;
        Config.CloudsColor = Effects_Manager.ss_EFFECT_GameVolumeFog._AmbientColor;
        Config.FluidEnabled = ss_WaterFluids_Enabled;
        // Fluid speed is read from the emitter's startSpeedMultiplier. LOAD_World and
        // OBJECTS_ChangeFluidSpeed write it through startSpeed.
        Config.FluidSpeed = ss_WaterFluids.transform.parent.GetComponent<ParticleSystem>().main.startSpeedMultiplier;
        Config.FluidSize = ss_WaterFluids.m_pointScale;
        Color fluidColor;
        // The fluid colour lives on the SSFPro_ComposeFluid of whichever camera the platform uses.
        if (!VR_Mode) {
             fluidColor = ss_Camera_TargetCameraMain.GetComponent<SSFPro_ComposeFluid>().m_color;
        }
        else {
             fluidColor = ss_MainPlayerTarget.GetComponent<SSFPro_ComposeFluid>().m_color;
        }
        Config.FluidColor = fluidColor;
        Config.FluidPosition = ss_WaterFluids.transform.parent.position;
        Config.FluidRotation = ss_WaterFluids.transform.parent.rotation.eulerAngles;
        // Save
        List<GameObject> CollectedObjects = new List<GameObject>();
        foreach (GenericObject GOD in FindObjectsOfType(typeof(GenericObject))) {
            if (GOD.transform.root.name.Contains("Fluid")) {
                continue;
            }
            CollectedObjects.Add(GOD.gameObject);
        }
        foreach (GameObject MESS in GameObject.FindGameObjectsWithTag("Mess"))
        {
            CollectedObjects.Add(MESS);
        }
        Config.Objects = CollectedObjects.ToArray();
        // The sculpted shape is saved as the terrain mesh's vertex array, which LOAD_World writes
        // back.
        Config.Vertices = ss_TargetTerrain.GetComponent<MeshFilter>().mesh.vertices;
        saveloadSystem.SaveWorld(WName, Config);
    }
    /// <summary>
    /// Toggles the in-game menu for the current platform. In VR, the sibling "GAME" panel is shown
    /// or hidden the opposite way, so only one of the two is visible.
    /// </summary>
    public void MENU_GameMenu() {
        GameObject Node = null;
        if (!VR_Mode) {
            Node = UI_Manager.UI_GameMenu;
        } else {
            Node = UI_Manager.UI_GameMenu_VR;
        }

        if (Node.activeInHierarchy) {
            Node.SetActive(false);
            if (VR_Mode) {
                Node.transform.parent.transform.Find("GAME").gameObject.SetActive(true);
            }
        }
        else {
            Node.SetActive(true);
            if (VR_Mode) {
                Node.transform.parent.transform.Find("GAME").gameObject.SetActive(false);
            }
        }
        MENU_BUTTON_PLAYSOUND(0);
    }
    /// <summary>
    /// Fades for 2 seconds, then loads scene 1 through FadeDelay.
    /// </summary>
    public void MENU_BackToMainMenu() {
        StartCoroutine(FadeDelay(2f, "Menu"));
    }
    public void MENU_Quit() {
        Application.Quit();
    }
    public void MENU_OpenWorkshop() {
        UI_Manager.WorkShop_Root.SetActive(true);
        UI_Manager.WorkShop_UploadRootPanel.SetActive(false);
    }
    /// <summary>
    /// Loads scene 2 at once, with no fade. End reaches the same scene through FadeDelay's
    /// "Credits".
    /// </summary>
    public void MENU_Credits() {
        SceneManager.LoadScene(2);
    }
    /// <summary>
    /// Opens an external web page in the system browser.
    /// </summary>
    public void MENU_OpenPridetixPage() {
        Application.OpenURL("https://pridetix.com/");
    }
    /// <summary>
    /// Case flag read by KEYBOARD_AddCharacter.
    /// </summary>
    public void KEYBOARD_Upper(bool upp) {
        Keyboard_Upper = upp;
    }
    /// <summary>
    /// Only VR uses the on-screen keyboard. On desktop the field is left to normal typing and the
    /// keyboard is not shown.
    /// </summary>
    public void KEYBOARD_SelectInput(InputField field) {
        if (!VR_Mode)
            return;
        selectedKEYBOARD_Inputfield = field;
        UI_Manager.Keyboard_VR.SetActive(true);
        MENU_BUTTON_PLAYSOUND();
    }
    /// <summary>
    /// Appends the pressed key's label, uppercased when Keyboard_Upper is set, to the selected
    /// field. Without a selected field, nothing happens.
    /// </summary>
    public void KEYBOARD_AddCharacter(UnityEngine.UI.Text self) {
        if (!selectedKEYBOARD_Inputfield)
            return;
        string ch = self.text;
        if (Keyboard_Upper)
            ch = ch.ToUpper();
        selectedKEYBOARD_Inputfield.text += ch;
        MENU_BUTTON_PLAYSOUND();
    }
    /// <summary>
    /// Removes the last character, and an empty field stays empty. Sound 4 is used, which does not
    /// restart while playing, so held presses do not stack clips.
    /// </summary>
    public void KEYBOARD_TakeCharacter() {
        if (!selectedKEYBOARD_Inputfield)
            return;
        string text = selectedKEYBOARD_Inputfield.text;
        if (text.Length > 0)
            text = text.Substring(0, text.Length - 1);
        selectedKEYBOARD_Inputfield.text = text;
        MENU_BUTTON_PLAYSOUND(4);
    }
    /// <summary>
    /// Plays the hide animation and deactivates the keyboard 0.19 s later. Deactivating at once
    /// would cut the animation off.
    /// </summary>
    public void KEYBOARD_OK() {
        UI_Manager.Keyboard_VR.GetComponent<Animation>().Play("HideKeyboard");
        StartCoroutine(hideKeyboard());
    }
    IEnumerator hideKeyboard() {
        yield return new WaitForSeconds(.19f);
        UI_Manager.Keyboard_VR.SetActive(false);
        yield return null;
    }
    /// <summary>
    /// True from a trigger press over a VR colour picker until the trigger is released. While true,
    /// Update samples the colour under the laser every frame.
    /// </summary>
    bool gettingColor = false;
    /// <summary>
    /// Helper transform holding the recenter target pose, created once in Start.
    /// </summary>
    Transform RecenterVR_Container;
    IEnumerator recenterCoroutine;
    /// <summary>
    /// Builds a target from the head position and the head's yaw, keeping the rig root's height,
    /// pitch and roll, then moves the root toward it for 15 seconds. Each frame lerps from the
    /// current pose by ElapsedTime/15, so the move settles early: at 60 fps about 13% of the gap
    /// remains after one second and almost none after two.
    /// </summary>
    IEnumerator VR_Recenter() {
        MENU_BUTTON_PLAYSOUND(9);
        RecenterVR_Container.transform.position = ss_MainPlayerTarget.transform.position;
        // Scaling the forward vector by 50 does not change the direction LookRotation returns.
        RecenterVR_Container.transform.rotation = Quaternion.LookRotation(ss_MainPlayerTarget.transform.forward * 50);
        var VR_ContainerParent = ss_MainPlayerTarget.transform.root;
        var realPos = RecenterVR_Container.transform.position;
        var realRot = RecenterVR_Container.transform.rotation;
        // Only the yaw is taken from the head, so recentering never tilts the rig.
        realRot.eulerAngles = new Vector3(VR_ContainerParent.rotation.eulerAngles.x, RecenterVR_Container.rotation.eulerAngles.y, VR_ContainerParent.rotation.eulerAngles.z) ;
        realPos.y = VR_ContainerParent.position.y;
        RecenterVR_Container.transform.position = realPos;
        RecenterVR_Container.transform.rotation = realRot;
        float ElapsedTime = 0;
        float TotalTime = 15;
        while (ElapsedTime < TotalTime) {
            ElapsedTime += Time.deltaTime;
            VR_ContainerParent.transform.position = Vector3.Lerp(VR_ContainerParent.position, RecenterVR_Container.transform.position, (ElapsedTime / TotalTime));
            VR_ContainerParent.transform.rotation = Quaternion.Lerp(VR_ContainerParent.rotation, RecenterVR_Container.transform.rotation, (ElapsedTime / TotalTime));
            yield return new WaitForEndOfFrame();
        }
        yield return null;
    }
    /// <summary>
    /// VR laser, colour sampling and recentering run every frame, even in the menu. Everything
    /// after the ss_IsPlaying check runs only in play, in this order: water and audio, editor
    /// hotkeys, camera, then the debug hotkeys and the game-menu control.
    /// </summary>
    private void Update() {
        // VR Logic
        if (VR_Mode) {
            VRConfig.VR_Line.enabled = true;
            Ray rayForBallColorPicker = new Ray();
            RaycastHit rayForBallColorPickerHit = new RaycastHit();
            // The laser and the colour picker ray both start at the right controller of the active
            // headset and point along its forward.
            if (Vive_Oculus) {
                rayForBallColorPicker = new Ray(VRConfig.Right_Controller_OCULUS.transform.position, VRConfig.Right_Controller_OCULUS.transform.forward);
            }
            else {
                rayForBallColorPicker = new Ray(VRConfig.Right_Controller_VIVE.transform.position, VRConfig.Right_Controller_VIVE.transform.forward);
            }
            if (Physics.Raycast(rayForBallColorPicker, out rayForBallColorPickerHit)) {
                if (rayForBallColorPickerHit.collider && rayForBallColorPickerHit.collider.GetComponent<VRColorpicker>()) {
                    // A trigger press while pointing at a VRColorpicker starts sampling. Sampling
                    // continues while the ray stays on the picker, until the trigger is released.
                    if (ENVIRO_GetControl("ObjectEditorSelection", ss_ControlMode_internal.Down)) {
                        gettingColor = true;
                    }
                    if (gettingColor) {
                        // The hit UV is scaled to pixels. For example, UV (0.25, 0.5) on a 256×128
                        // texture samples pixel (64, 64). GetPixel requires the picker's main
                        // texture to be a readable Texture2D.
                        Vector2 pixelUV = rayForBallColorPickerHit.textureCoord;
                        Texture2D texture = rayForBallColorPickerHit.collider.GetComponent<Renderer>().material.mainTexture as Texture2D;
                        pixelUV.x *= texture.width;
                        pixelUV.y *= texture.height;
                        Color pixel = texture.GetPixel((int)pixelUV.x, (int)pixelUV.y);
                        rayForBallColorPickerHit.collider.GetComponent<VRColorpicker>().myColorPicker.SetColor(pixel);
                        VR_BallColorPicker.enabled = true;
                        VR_BallColorPicker.material.color = pixel;
                    }
                }
                else {
                    VR_BallColorPicker.enabled = false;
                }
            }
            else {
                VR_BallColorPicker.enabled = false;
            }
            // Releasing the trigger anywhere ends sampling and hides the preview ball.
            if (ENVIRO_GetControl("ObjectEditorSelection", ss_ControlMode_internal.Up)) {
                gettingColor = false;
                VR_BallColorPicker.enabled = false;
            }
            // Laser Display [UI]
            if (!Vive_Oculus)
                VRConfig.VR_Line.SetPosition(0, VRConfig.Right_Controller_VIVE.transform.position);
            else

                VRConfig.VR_Line.SetPosition(0, VRConfig.Right_Controller_OCULUS.transform.position);

            // On a hit, the laser ends at the hit point and is drawn thick. It turns red when the
            // hit collider's grandparent holds a Canvas, which is how UI elements are detected,
            // and white otherwise.
            if (rayForBallColorPickerHit.collider) {
                VRConfig.VR_Line.widthMultiplier = .13f;
                VRConfig.VR_Line.SetPosition(1, rayForBallColorPickerHit.point);
                if (rayForBallColorPickerHit.collider.transform.parent && rayForBallColorPickerHit.collider.transform.parent.parent && rayForBallColorPickerHit.collider.transform.parent.parent.GetComponent<Canvas>()) {
                    VRConfig.VR_Line.material.color = Color.red;
                }
                else {
                    VRConfig.VR_Line.material.color = Color.white;
                }
                // The preview ball sits 1.5 units above and 2 units behind the laser end.
                VR_BallColorPicker.transform.position = VRConfig.VR_Line.GetPosition(1) + (Vector3.up * 1.5f) - (Vector3.forward * 2);
            }
            else {
                // With no hit, the laser is drawn thin, 20 units along the controller's forward.
                if (!Vive_Oculus)
                    VRConfig.VR_Line.SetPosition(1, VRConfig.Right_Controller_VIVE.transform.position + VRConfig.Right_Controller_VIVE.transform.forward * 20);
                else
                    VRConfig.VR_Line.SetPosition(1, VRConfig.Right_Controller_OCULUS.transform.position + VRConfig.Right_Controller_OCULUS.transform.forward * 20);

                VRConfig.VR_Line.material.color = Color.red;
                VRConfig.VR_Line.widthMultiplier = .02f;
                VRConfig.VR_Line.material.color = Color.white;
            }
        }
        // Recenter control in VR. It is ignored when the player is outside ±200 on x or z. The
        // running recenter is stopped before a new one starts, so two never pull the rig at once.
        if (VR_Mode && ENVIRO_GetControl("Recenter", ss_ControlMode_internal.Down)) {
            // World Borders
            if (
                ss_MainPlayerTarget.transform.position.x > 200 ||
                ss_MainPlayerTarget.transform.position.x < -200 ||
                ss_MainPlayerTarget.transform.position.z > 200 ||
                ss_MainPlayerTarget.transform.position.z < -200) {
                return;
            }
            StopCoroutine(recenterCoroutine);
            recenterCoroutine = VR_Recenter();
            StartCoroutine(recenterCoroutine);
        }

        // Controls Preview []
        if (!ss_IsPlaying)
            return;
        // Environment
        ENVIRO_RefreshWaterLogic();
        // Keyboard-only helpers, each on V held plus a function key: F1 completes the current
        // campaign task, F2 toggles the cursor, F3 toggles the whole in-game UI root, and F4
        // toggles the orbit camera.
        ENVIRO_InEditorHotkeys();
        CAMERA_Update();
        if (Input.GetKey(KeyCode.V) && Input.GetKeyDown(KeyCode.F1)) {
            SCENARIO_TaskDone();
        }
        if (Input.GetKey(KeyCode.V) && Input.GetKeyDown(KeyCode.F2)) {
            Cursor.visible = !Cursor.visible;
        }
        if (Input.GetKey(KeyCode.V) && Input.GetKeyDown(KeyCode.F3)) {
            if (UI_Manager.UI_CAT_Game.transform.root.gameObject.activeInHierarchy) {
                UI_Manager.UI_CAT_Game.transform.root.gameObject.SetActive(false);
            }
            else {
                UI_Manager.UI_CAT_Game.transform.root.gameObject.SetActive(true);
            }
        }
        // Camera Options []
        if (Input.GetKey(KeyCode.V) && Input.GetKeyDown(KeyCode.F4)) {
            // EssKIT_Camera is disabled while orbiting so its rotation does not fight the LookAt
            // below.
            camerarot = !camerarot;
            if (!camerarot) {
                ss_Camera_TargetCameraMain.GetComponent<EssKIT_Camera>().enabled = true;
            } else {
                ss_Camera_TargetCameraMain.GetComponent<EssKIT_Camera>().enabled = false;                
            }
        }

        if (camerarot) {
            // Orbits the player around the world origin at speed degrees per second while the
            // camera looks at the origin. Each frame's scroll wheel axis value is added to speed.
            ss_MainPlayerTarget.transform.RotateAround(Vector3.zero, Vector3.up, Time.deltaTime * speed);
            ss_Camera_TargetCameraMain.transform.LookAt(Vector3.zero);
            speed += Input.GetAxis("Mouse ScrollWheel");

            // Orbit-mode tuning keys: H/J change cloud noise by 0.01 per second, K/L change fog
            // visibility by 30 per second, P toggles the brush sphere, and U/Y shift the ground
            // colour's red and the sky colour's blue by 1 per second.
            if (Input.GetKey(KeyCode.H)) {
                Effects_Manager.ss_EFFECT_GameVolumeFog.NoiseIntensity += Time.deltaTime * 0.01f;
            }
            else if (Input.GetKey(KeyCode.J)) {
                Effects_Manager.ss_EFFECT_GameVolumeFog.NoiseIntensity -= Time.deltaTime * 0.01f;
            }
           
            if (Input.GetKey(KeyCode.K)) {
                Effects_Manager.ss_EFFECT_GameVolumeFog.Visibility += Time.deltaTime * 30;
            }
            else if (Input.GetKey(KeyCode.L)) {
                Effects_Manager.ss_EFFECT_GameVolumeFog.Visibility -= Time.deltaTime * 30;
            }
            if (Input.GetKeyDown(KeyCode.P) && ss_TargetTerrain.SS_BrushProjection.transform.Find("Sphere").gameObject.activeInHierarchy) {
                ss_TargetTerrain.SS_BrushProjection.transform.Find("Sphere").gameObject.SetActive(false);
            }
            else if (Input.GetKeyDown(KeyCode.P) && !ss_TargetTerrain.SS_BrushProjection.transform.Find("Sphere").gameObject.activeInHierarchy) {
                ss_TargetTerrain.SS_BrushProjection.transform.Find("Sphere").gameObject.SetActive(true);
            }
            if (Input.GetKey(KeyCode.U)) {
                var colorMin = ss_TargetTerrain.GetComponent<Renderer>().material.GetColor("_ColorMin");
                var colorMax = ss_TargetTerrain.GetComponent<Renderer>().material.GetColor("_ColorMax");
                colorMin.r += Time.deltaTime;
                colorMax.b += Time.deltaTime;
                ss_TargetTerrain.GetComponent<Renderer>().material.SetColor("_ColorMin", colorMin);
                ss_TargetTerrain.GetComponent<Renderer>().material.SetColor("_ColorMax", colorMax);
            }
            if (Input.GetKey(KeyCode.Y)) {
                var colorMin = ss_TargetTerrain.GetComponent<Renderer>().material.GetColor("_ColorMin");
                var colorMax = ss_TargetTerrain.GetComponent<Renderer>().material.GetColor("_ColorMax");
                colorMin.r -= Time.deltaTime;
                colorMax.b -= Time.deltaTime;
                ss_TargetTerrain.GetComponent<Renderer>().material.SetColor("_ColorMin", colorMin);
                ss_TargetTerrain.GetComponent<Renderer>().material.SetColor("_ColorMax", colorMax);
            }
        }
        // The game-menu control in watch mode (Default) returns to Terrain editing instead of
        // opening the menu.
        if (ENVIRO_GetControl("GameMenu", ss_ControlMode_internal.Down)) {
            if (ss_EditorType == EditorType.Default) {
                UI_Manager.UI_CAT_Game.GetComponent<Animation>().Play("InGame_WatchModeDisable");
                ChangeEditorType(1);
            }
            else {
                MENU_GameMenu();
            }
        }
    }
    /// <summary>
    /// Plays the helper animation named by EffectType. Only "Radius", "Strength", "Rotation" and
    /// "Resize" do anything.
    /// </summary>
    void GAME_GUIEffect(string EffectType) {
        if (EffectType == "Radius")
            UI_Manager.HELPER_UI_ChangeRadius.GetComponent<Animation>().Play();
        if (EffectType == "Strength")
            UI_Manager.HELPER_UI_ChangeStrength.GetComponent<Animation>().Play();
        if (EffectType == "Rotation")
            UI_Manager.HELPER_UI_ChangeRotation.GetComponent<Animation>().Play();
        if (EffectType == "Resize")
            UI_Manager.HELPER_UI_ChangeResize.GetComponent<Animation>().Play();
    }
    /// <summary>
    /// Desktop only. Camera rotation is allowed only while the middle mouse button is held and the
    /// pointer is not over UI. At 60 fps the easing closes about 8% of the gap to the target each
    /// frame. Because of the early VR return, ENVIRO_CheckFluidBlend runs only on desktop.
    /// </summary>
    private void CAMERA_Update() {
        // Cam Manager
        if (VR_Mode) {
            return;
        }
        if (Input.GetMouseButton(2) && !EventSystem.current.IsPointerOverGameObject()) {
            ss_Camera_TargetCameraMain.GetComponent<EssKIT_Camera>().EnableRotation = true;
        }
        else {
            ss_Camera_TargetCameraMain.GetComponent<EssKIT_Camera>().EnableRotation = false;
        }
        ss_Camera_TargetMoveElement.transform.rotation = Quaternion.Euler(0, ss_Camera_TargetCameraMain.transform.rotation.eulerAngles.y, 0);
        // The camera eases toward the movement target at 5 x deltaTime per frame. The line above copies
        // only the camera's yaw.
        ss_Camera_TargetCameraMain.transform.position = Vector3.Lerp(ss_Camera_TargetCameraMain.transform.position, ss_Camera_TargetMoveElement.transform.position, 5 * Time.deltaTime);
        ENVIRO_CheckFluidBlend();
    }
    /// <summary>
    /// Radio-style size buttons: the button whose name equals Size is disabled and the rest are
    /// enabled, so button names must equal the size strings. The size is then stored for
    /// MENU_GetWorldSize.
    /// </summary>
    public void ENVIRO_SetWorldSize(string Size) {

        if (VR_Mode) {
            foreach (var v in UI_Manager.UI_Sizes_VR) {
                if (v.name == Size) {
                    v.interactable = false;
                }
                else {
                    v.interactable = true;
                }
            }
        }
        else {
            foreach (var v in UI_Manager.UI_Sizes) {
                if (v.name == Size) {
                    v.interactable = false;
                }
                else {
                    v.interactable = true;
                }
            }
        }
        UI_Manager.WorldSize = Size;
    }
    /// <summary>
    /// Stores the world type, which must be "Planar" or "Spatial" for MENU_GetWorldSize and
    /// MENU_SetUpLandByIndex to tell the two apart.
    /// </summary>
    public void ENVIRO_SetWorldType(string T) {
        UI_Manager.WorldType = T;
    }
    /// <summary>
    /// Fades the composed fluid alpha by 3 per second. It fades in toward
    /// ss_WaterFluids_AlphaStorage when ENVIRO_CheckFluidValidation holds or the player is low.
    /// Above 7 + GradMin2 × 5 it fades out toward 0; for example, with GradMin2 at 0.5 the cut-off
    /// height is 9.5. The bound is checked before each step, so the alpha can pass it by one
    /// frame's step.
    /// </summary>
    private void ENVIRO_CheckFluidBlend() {
        SSFPro_ComposeFluid SSFCOMPOSE = null;
        if (VR_Mode) {
            SSFCOMPOSE = ss_MainPlayerTarget.GetComponent<SSFPro_ComposeFluid>();
        }
        else {
            SSFCOMPOSE = ss_Camera_TargetCameraMain.GetComponent<SSFPro_ComposeFluid>();
        }
        if (ENVIRO_CheckFluidValidation()) {
            if (SSFCOMPOSE.m_color.a <= ss_WaterFluids_AlphaStorage)
            {
                Color cc = SSFCOMPOSE.m_color;
                cc.a = cc.a + Time.deltaTime * 3f;
                SSFCOMPOSE.m_color = cc;
            }
        }
        else {
            if (ss_MainPlayerTarget.transform.position.y > 7 + (Effects_Manager.ss_EFFECT_GameVolumeFog.GradMin2 * 5)) {
                if (SSFCOMPOSE.m_color.a >= 0)
                {
                    Color cc = SSFCOMPOSE.m_color;
                    cc.a = cc.a - Time.deltaTime * 3f;
                    SSFCOMPOSE.m_color = cc;
                }
            }
            else {
                if (SSFCOMPOSE.m_color.a <= ss_WaterFluids_AlphaStorage) {
                    Color cc = SSFCOMPOSE.m_color;
                    cc.a = cc.a + Time.deltaTime * 3f;
                    SSFCOMPOSE.m_color = cc;
                }
            }
        }
    }
    /// <summary>
    /// True when any of these holds: GradMin2 ≥ 0.98, Coverage &lt; 1 with NoiseIntensity &lt;
    /// 0.25, NoiseIntensity ≤ 0.065, or Coverage ≤ 0.45. For example, Coverage 0.8 with noise 0.3
    /// gives false, and the same coverage with noise 0.2 gives true.
    /// </summary>
    private bool ENVIRO_CheckFluidValidation() {
        if (
            Effects_Manager.ss_EFFECT_GameVolumeFog.GradMin2 >= .98f ||
            (Effects_Manager.ss_EFFECT_GameVolumeFog.Coverage < 1f && Effects_Manager.ss_EFFECT_GameVolumeFog.NoiseIntensity < .25f) ||
            Effects_Manager.ss_EFFECT_GameVolumeFog.NoiseIntensity <= .065f ||
            Effects_Manager.ss_EFFECT_GameVolumeFog.Coverage <= .45f)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Alpha used for the water _BaseColor. The density slider, LOAD_World and START_Scenarion set
    /// it, and the colour setters keep it.
    /// </summary>
    private float WaterDensity = 0.5f;
    /// <summary>
    /// Each playing frame it switches between underwater and normal audio and blur, moves the water
    /// sound under the surface, and keeps the fluid emitter matching ss_WaterFluids_Enabled.
    /// </summary>
    private void ENVIRO_RefreshWaterLogic() {
        float lowPass = 0;
        Effects_Manager.ss_AudioGroup.audioMixer.GetFloat("LowPass", out lowPass);

        Dist = Vector3.Distance(ss_MainPlayerTarget.transform.position, ss_WaterSounds.transform.position);

        // Underwater means below water object 0 and within the fog size minus 5 of the water
        // sound. At ground index 1 that radius is 25.
        if (ss_MainPlayerTarget.transform.position.y < ss_WaterObjects[0].transform.position.y &&
            Dist < GameFogSizePerGround[SelectedTypeIndex] - 5f) {
            // Writes happen only when the mixer's "LowPass" value differs, so the filter and blur
            // switch once per transition and not every frame.
            if (lowPass != 1200) {
                Effects_Manager.ss_AudioGroup.audioMixer.SetFloat("LowPass", 1200);
                if (!VR_Mode) {
                    ss_Camera_TargetCameraMain.GetComponent<Blur>().enabled = true;
                }
                else {
                    ss_MainPlayerTarget.GetComponent<Blur>().enabled = true;
                }
            }
        }
        else {
            if (lowPass != 22000) {
                Effects_Manager.ss_AudioGroup.audioMixer.SetFloat("LowPass", 22000);
                if (!VR_Mode) {
                    ss_Camera_TargetCameraMain.GetComponent<Blur>().enabled = false;
                }
                else {
                    ss_MainPlayerTarget.GetComponent<Blur>().enabled = false;
                }
            }
        }
        // The water sound sits on the vertical axis through the origin, 4 units under the surface
        // in 50x50 worlds and 11 units under it in any other size.
        if (UI_Manager.WorldSize == "50x50") {
            ss_WaterSounds.transform.position = new Vector3(0, ss_WaterObjects[0].transform.position.y - 4, 0);
        }
        else {
            ss_WaterSounds.transform.position = new Vector3(0, ss_WaterObjects[0].transform.position.y - 11, 0);
        }
        if (!ss_WaterFluids_Enabled) {
            if (ss_WaterFluids.transform.parent.GetComponent<ParticleSystem>().isPlaying) {
                ss_WaterFluids.transform.parent.GetComponent<ParticleSystem>().Stop();
            }
        }
        else {
            if (!ss_WaterFluids.transform.parent.GetComponent<ParticleSystem>().isPlaying) {
                ss_WaterFluids.transform.parent.GetComponent<ParticleSystem>().Play();
            }
        }
    }
    /// <summary>
    /// Handles the hold-and-scroll or stick controls for the current mode. Terrain mode adjusts
    /// brush radius and strength and keeps the sculpting component enabled. Objects mode resizes
    /// and rotates the held object and then runs the object editor. In other modes, sculpting is
    /// switched off.
    /// </summary>
    private void ENVIRO_InEditorHotkeys() {
        // TERRAIN MODE
        if (ss_EditorType == EditorType.Terrain) {
            if (!VR_Mode) {
                // BrushSize
                if (ENVIRO_GetControl("BrushSize", ss_ControlMode_internal.Hold)) {
                    UI_Manager.UI_Radius.value += Input.GetAxis("Mouse ScrollWheel") * 35f;
                    if (Mathf.Abs( Input.GetAxis("Mouse ScrollWheel")) > 0) {
                        GAME_GUIEffect("Radius");
                    }
                }
                // BrushStrength
                if (ENVIRO_GetControl("BrushStrength", ss_ControlMode_internal.Hold)) {
                    UI_Manager.UI_Strength.value += Input.GetAxis("Mouse ScrollWheel") * 5;
                    if (Mathf.Abs(Input.GetAxis("Mouse ScrollWheel")) > 0) {
                        GAME_GUIEffect("Strength");
                    }
                }
            }
            else {
                // VR
                if (!Vive_Oculus) {
                    // Vive: with the left touchpad pressed, x beyond ±0.3 changes the radius by 30
                    // per second and y beyond ±0.3 changes the strength by 7 per second. Both axes
                    // can act in the same frame.
                    var device = SteamVR_Controller.Input((int)VRConfig.Left_Controller_VIVE.GetComponent<SteamVR_TrackedObject>().index);
                    Vector2 touchpad = device.GetAxis(Valve.VR.EVRButtonId.k_EButton_Axis0);
                    if (device.GetPress(Valve.VR.EVRButtonId.k_EButton_Axis0)) {
                        // Radius
                        if (touchpad.x < -.3f) {
                            UI_Manager.UI_Radius_VR.value -= 30 * Time.deltaTime;
                            GAME_GUIEffect("Radius");
                        }
                        else if (touchpad.x > .3f) {
                            UI_Manager.UI_Radius_VR.value += 30 * Time.deltaTime;
                            GAME_GUIEffect("Radius");
                        }
                        // Strength
                        if (touchpad.y < -.3f) {
                            UI_Manager.UI_Strength_VR.value -= 7 * Time.deltaTime;
                            GAME_GUIEffect("Strength");
                        }
                        else if (touchpad.y > .3f) {
                            UI_Manager.UI_Strength_VR.value += 7 * Time.deltaTime;
                            GAME_GUIEffect("Strength");
                        }
                    }
                }
                else {
                    // Oculus: the left stick needs no press but a wider dead zone of ±0.7, with
                    // the same rates as the touchpad.
                    var thumbstick = OVRInput.Get(OVRInput.Axis2D.PrimaryThumbstick, OVRInput.Controller.LTouch);
                    {
                        // Radius
                        if (thumbstick.x < -.7f) {
                            UI_Manager.UI_Radius_VR.value -= 30 * Time.deltaTime;
                            GAME_GUIEffect("Radius");
                        }
                        else if (thumbstick.x > .7f) {
                            UI_Manager.UI_Radius_VR.value += 30 * Time.deltaTime;
                            GAME_GUIEffect("Radius");
                        }
                        // Strength
                        if (thumbstick.y < -.7f) {
                            UI_Manager.UI_Strength_VR.value -= 7 * Time.deltaTime;
                            GAME_GUIEffect("Strength");
                        }
                        else if (thumbstick.y > .7f) {
                            UI_Manager.UI_Strength_VR.value += 7 * Time.deltaTime;
                            GAME_GUIEffect("Strength");
                        }
                    }
                }
            }

            if (!ss_TargetTerrain.enabled) {
                ss_TargetTerrain.enabled = true;
            }
        }
        else {
            // Leaving Terrain mode disables the sculpting component and its childrenrerbrush, so
            // no brush acts in the other modes.
            if (ss_TargetTerrain.enabled) {

                ss_TargetTerrain.childrenrerbrush.enabled = false;
                ss_TargetTerrain.enabled = false;
            }
        }

        // OBJECT MODE []
        if (ss_EditorType == EditorType.Objects) {
            if (Selected_GameObject) {
                if (!VR_Mode) {

                    // Holding the ObjectResize key (left ctrl) turns scrolling into resizing; plain
                    // scrolling rotates, 90 degrees per scroll unit.
                    if (ENVIRO_GetControl("ObjectResize", ss_ControlMode_internal.Hold)) {
                        UI_Manager.UI_ObjResize.value += Input.GetAxis("Mouse ScrollWheel") * 8;
                        if (Mathf.Abs(Input.GetAxis("Mouse ScrollWheel")) > 0) {
                            GAME_GUIEffect("Resize");
                        }
                    }
                    else {
                        Selected_GameObject.transform.Rotate(0, Input.GetAxis("Mouse ScrollWheel") * 90, 0);
                        if (Mathf.Abs(Input.GetAxis("Mouse ScrollWheel")) > 0) {
                            GAME_GUIEffect("Rotation");
                        }
                    }
                }
                else {
                    // VR
                    if (!Vive_Oculus) {
                        var device = SteamVR_Controller.Input((int)VRConfig.Right_Controller_VIVE.GetComponent<SteamVR_TrackedObject>().index);
                        Vector2 touchpad = device.GetAxis(Valve.VR.EVRButtonId.k_EButton_Axis0);
                        if (device.GetPress(Valve.VR.EVRButtonId.k_EButton_Axis0)) {
                            // Resize
                            if (touchpad.y < -.6f) {
                                UI_Manager.UI_ObjResize_VR.value -= 5 * Time.deltaTime;
                                GAME_GUIEffect("Resize");
                            }
                            else if (touchpad.y > .6f) {
                                UI_Manager.UI_ObjResize_VR.value += 5 * Time.deltaTime;
                                GAME_GUIEffect("Resize");
                            }
                            // Rotation
                            if (touchpad.x < -.6f) {
                                Selected_GameObject.transform.Rotate(0, (Time.deltaTime * 130) * -1, 0);
                                GAME_GUIEffect("Rotation");
                            }
                            else if (touchpad.x > .6f) {
                                Selected_GameObject.transform.Rotate(0, Time.deltaTime * 130, 0);
                                GAME_GUIEffect("Rotation");
                            }
                        }
                    }
                    else {
                        // Oculus: the right stick acts beyond ±0.8, with the same resize and
                        // rotation rates.
                        Vector2 touchpad = OVRInput.Get(OVRInput.Axis2D.PrimaryThumbstick, OVRInput.Controller.RTouch);
                        // Resize
                        if (touchpad.y < -.8f) {
                            UI_Manager.UI_ObjResize_VR.value -= 5 * Time.deltaTime;
                            GAME_GUIEffect("Resize");
                        }
                        else if (touchpad.y > .8f) {
                            UI_Manager.UI_ObjResize_VR.value += 5 * Time.deltaTime;
                            GAME_GUIEffect("Resize");
                        }
                        // Rotation
                        if (touchpad.x < -.8f) {
                            Selected_GameObject.transform.Rotate(0, (Time.deltaTime * 130) * -1, 0);
                            GAME_GUIEffect("Rotation");
                        }
                        else if (touchpad.x > .8f) {
                            Selected_GameObject.transform.Rotate(0, Time.deltaTime * 130, 0);
                            GAME_GUIEffect("Rotation");
                        }
                    }
                }
            }
            // The object editor runs every frame in Objects mode, whether or not something is
            // held.
            OBJECTS_UpdateObjectsEditor();
        }
    }
    /// <summary>
    /// Maps a logical control name to controller input in VR, or to a Unity key name for
    /// Input.GetKey, GetKeyDown or GetKeyUp. Names with no VR mapping, such as BrushSize, read the
    /// keyboard even in VR. An unknown name is used as the key name itself.
    /// </summary>
    private bool ENVIRO_GetControl(string Function, ss_ControlMode_internal cMode) {
        bool result = false;
        string keyName = "space";
        switch (Function) {
            case "BrushSize":
                keyName = "left ctrl";
                break;
            case "BrushStrength":
                keyName = "left shift";
                break;
            case "ObjectEditorSelection":
                keyName = "mouse 0";
                if (VR_Mode) {
                    // Oculus selection is the right index trigger, Vive selection is the right
                    // controller's Axis1 (the trigger).
                    if (Vive_Oculus) {
                        if (cMode == ss_ControlMode_internal.Down) {
                            return OVRInput.GetDown(OVRInput.Button.PrimaryIndexTrigger, OVRInput.Controller.RTouch);
                        }
                        else if (cMode == ss_ControlMode_internal.Hold) {
                            return OVRInput.Get(OVRInput.Button.PrimaryIndexTrigger, OVRInput.Controller.RTouch);
                        }
                        else {
                            return OVRInput.GetUp(OVRInput.Button.PrimaryIndexTrigger, OVRInput.Controller.RTouch);
                        }
                    }
                    else {
                        var device = SteamVR_Controller.Input((int)VRConfig.Right_Controller_VIVE.GetComponent<SteamVR_TrackedObject>().index);
                        if (cMode == ss_ControlMode_internal.Down) {
                            return device.GetPressDown(Valve.VR.EVRButtonId.k_EButton_Axis1);
                        }
                        else if (cMode == ss_ControlMode_internal.Hold) {
                            return device.GetPress(Valve.VR.EVRButtonId.k_EButton_Axis1);
                        }
                        else {
                            return device.GetPressUp(Valve.VR.EVRButtonId.k_EButton_Axis1);
                        }
                    }
                }
                break;
            case "ObjectEditorCopy":
                keyName = "left shift";
                // Copy in VR is the Vive right grip or the Oculus right button One. On desktop it
                // is left shift.
                if (VR_Mode) {
                    if (!Vive_Oculus) {
                        var device = SteamVR_Controller.Input((int)VRConfig.Right_Controller_VIVE.GetComponent<SteamVR_TrackedObject>().index);
                        if (cMode == ss_ControlMode_internal.Down) {
                            return device.GetPressDown(Valve.VR.EVRButtonId.k_EButton_Grip);
                        }
                        else if (cMode == ss_ControlMode_internal.Hold) {
                            return device.GetPress(Valve.VR.EVRButtonId.k_EButton_Grip);
                        }
                        else {
                            return device.GetPressUp(Valve.VR.EVRButtonId.k_EButton_Grip);
                        }
                    }
                    else {
                        if (cMode == ss_ControlMode_internal.Down) {
                            return OVRInput.GetDown(OVRInput.Button.One, OVRInput.Controller.RTouch);
                        }
                        else if (cMode == ss_ControlMode_internal.Hold) {
                            return OVRInput.Get(OVRInput.Button.One, OVRInput.Controller.RTouch);
                        }
                        else {
                            return OVRInput.GetUp(OVRInput.Button.One, OVRInput.Controller.RTouch);
                        }
                    }
                }
                break;
            case "ObjectEditorDelete":
                keyName = "delete";
                break;
            case "ObjectEditorDeselection":
                keyName = "mouse 1";
                // Deselection in VR reads the same trigger as selection on each headset. On
                // desktop it is the right mouse button.
                if (VR_Mode) {
                    if (!Vive_Oculus) {
                        var device = SteamVR_Controller.Input((int)VRConfig.Right_Controller_VIVE.GetComponent<SteamVR_TrackedObject>().index);

                        if (cMode == ss_ControlMode_internal.Down) {
                            return device.GetPressDown(Valve.VR.EVRButtonId.k_EButton_Axis1);
                        }
                        else if (cMode == ss_ControlMode_internal.Hold) {
                            return device.GetPress(Valve.VR.EVRButtonId.k_EButton_Axis1);
                        }
                        else {
                            return device.GetPressUp(Valve.VR.EVRButtonId.k_EButton_Axis1);
                        }
                    }
                    else {
                        if (cMode == ss_ControlMode_internal.Down) {
                            return OVRInput.GetDown(OVRInput.Button.PrimaryIndexTrigger, OVRInput.Controller.RTouch);
                        }
                        else if (cMode == ss_ControlMode_internal.Hold) {
                            return OVRInput.Get(OVRInput.Button.PrimaryIndexTrigger, OVRInput.Controller.RTouch);
                        }
                        else {
                            return OVRInput.GetUp(OVRInput.Button.PrimaryIndexTrigger, OVRInput.Controller.RTouch);
                        }
                    }
                }
                break;
            case "ObjectResize":
                keyName = "left ctrl";
                break;
            case "GameMenu":
                keyName = "escape";
                // The game menu in VR is the left controller's menu button on Vive and the left
                // button Two on Oculus. Recenter below uses the same buttons on the right
                // controller.
                if (VR_Mode) {
                    if (!Vive_Oculus) {
                        var device = SteamVR_Controller.Input((int)VRConfig.Left_Controller_VIVE.GetComponent<SteamVR_TrackedObject>().index);

                        if (cMode == ss_ControlMode_internal.Down) {
                            return device.GetPressDown(Valve.VR.EVRButtonId.k_EButton_ApplicationMenu);
                        }
                        else if (cMode == ss_ControlMode_internal.Hold) {
                            return device.GetPress(Valve.VR.EVRButtonId.k_EButton_ApplicationMenu);
                        }
                        else {
                            return device.GetPressUp(Valve.VR.EVRButtonId.k_EButton_ApplicationMenu);
                        }
                    }
                    else {
                        if (cMode == ss_ControlMode_internal.Down) {
                            return OVRInput.GetDown(OVRInput.Button.Two, OVRInput.Controller.LTouch);
                        }
                        else if (cMode == ss_ControlMode_internal.Hold) {
                            return OVRInput.Get(OVRInput.Button.Two, OVRInput.Controller.LTouch);
                        }
                        else {
                            return OVRInput.GetUp(OVRInput.Button.Two, OVRInput.Controller.LTouch);
                        }
                    }
                }
                break;
            case "Recenter":
                if (!Vive_Oculus) {
                    var device = SteamVR_Controller.Input((int)VRConfig.Right_Controller_VIVE.GetComponent<SteamVR_TrackedObject>().index);
                    if (cMode == ss_ControlMode_internal.Down) {
                        return device.GetPressDown(Valve.VR.EVRButtonId.k_EButton_ApplicationMenu);
                    }
                    else if (cMode == ss_ControlMode_internal.Hold) {
                        return device.GetPress(Valve.VR.EVRButtonId.k_EButton_ApplicationMenu);
                    }
                    else if (cMode == ss_ControlMode_internal.Up){
                        return device.GetPressUp(Valve.VR.EVRButtonId.k_EButton_ApplicationMenu);
                    }
                }
                else {
                    if (cMode == ss_ControlMode_internal.Down) {
                        return OVRInput.GetDown(OVRInput.Button.Two, OVRInput.Controller.RTouch);
                    }
                    else if (cMode == ss_ControlMode_internal.Hold) {
                        return OVRInput.Get(OVRInput.Button.Two, OVRInput.Controller.RTouch);
                    }
                    else if (cMode == ss_ControlMode_internal.Up) {
                        return OVRInput.GetUp(OVRInput.Button.Two, OVRInput.Controller.RTouch);
                    }
                }
                break;
            default:
                keyName = Function;
                break;
        }

        // Keyboard fallback for desktop and for names without a VR mapping.
        if (cMode == ss_ControlMode_internal.Down) {
            result = Input.GetKeyDown(keyName);
        }
        else if (cMode == ss_ControlMode_internal.Hold) {
            result = Input.GetKey(keyName);
        }
        else {
            result = Input.GetKeyUp(keyName);
        }
        return result;
    }
    /// <summary>
    /// Creates a new world from the menu. The name is validated, the ground prefab for the chosen
    /// type and size is built, the picked colours and per-ground land settings are applied, and
    /// START_GAME runs after a 2 s fade.
    /// </summary>
    public void CREATE_World() {
        string CleanWorldName = string.Empty;

        if (VR_Mode) {
            CleanWorldName = UI_Manager.WorldName_VR.text;
        }
        else {
            CleanWorldName = UI_Manager.WorldName.text;
        }
        GlobalWorldName = CleanWorldName;
        // Empty names, names with "%" (reserved for campaign saves) and names of existing worlds
        // are rejected with a popup, and nothing is built.
        if (string.IsNullOrEmpty(CleanWorldName)) {
            DebugAlt(LanguageManager.Warning_WorldNameMissing);
            return;
        }
        if (CleanWorldName.Contains("%")) {
            DebugAlt(LanguageManager.Warning_WorldNameInvalid);
            return;
        }
        if (saveloadSystem.CheckWorld(CleanWorldName)) {
            DebugAlt(LanguageManager.Warning_WorldExists);
            return;
        }
        // For example, type "Planar" with size "100x100" selects the first planar prefab whose
        // name contains "100x100".
        int groundIndex = MENU_GetWorldSize(UI_Manager.WorldType, UI_Manager.WorldSize);
        GameObject G = null;
        if (UI_Manager.WorldType == "Spatial") {
            G = Instantiate(Grounds_SPACIAL[groundIndex], Vector3.zero, Quaternion.identity);
        }
        else {
            G = Instantiate(Grounds_PLANAR[groundIndex], Vector3.zero, Quaternion.identity);
        }
        // The prefab's first child is detached and the wrapper destroyed, so the ground becomes a
        // root object.
        var child = G.transform.GetChild(0).gameObject;
        child.transform.parent = null;
        Destroy(G);
        G = child;
        Color groundColor = Color.green;
        Color skyColor = Color.cyan;
        if (VR_Mode) {
            groundColor = UI_Manager.GroundColor_VR.Result;
            skyColor = UI_Manager.SkyColor_VR.Result;
        }
        else {
            groundColor = UI_Manager.GroundColor.Result;
            skyColor = UI_Manager.SkyColor.Result;
        }
        SelectedTypeIndex = groundIndex;

        // The brush must be attached before MENU_SetUpColorsByColors, which colours the brush
        // particle through BrushParticle.
        G.GetComponent<MDM_SculptingPro>().SS_BrushProjection = ss_BrushObject;
        G.GetComponent<MDM_SculptingPro>().BrushParticle = G.GetComponent<MDM_SculptingPro>().SS_BrushProjection.transform.GetComponentInChildren<ParticleSystem>();

        MENU_SetUpColorsByColors(groundColor, skyColor, G, 0);
        // MENU_SetUpLandByIndex may replace SelectedTypeIndex with an adjusted index.
        MENU_SetUpLandByIndex(groundIndex);
        ss_TargetTerrain = G.GetComponent<MDM_SculptingPro>();
        StartCoroutine(FadeDelay(2f, "StartGame"));
    }
    /// <summary>
    /// Applies a loaded WorldConfig whose TargetTerrain already exists. It restores colours, land
    /// settings, water, sun, weather, fog, fluids and the sculpted mesh, reapplies campaign state
    /// for "%" worlds, and starts the game directly, since the fade already happened in
    /// LOAD_WorldDelay.
    /// </summary>
    public void LOAD_World(SaveLoadSystem.WorldConfig wConfig) {

        UI_Manager.WorkShop_UploadRootPanel.SetActive(false);
        UI_Manager.WorkShop_Root.SetActive(false);

        BGStartingColor = wConfig.BackgroundColor;

        ss_TargetTerrain = wConfig.TargetTerrain.GetComponent<MDM_SculptingPro>();

        ss_TargetTerrain.SS_BrushProjection = ss_BrushObject;
        ss_TargetTerrain.BrushParticle = ss_TargetTerrain.SS_BrushProjection.transform.GetComponentInChildren<ParticleSystem>();
        UI_Manager.WorldType = wConfig.WorldType;
        UI_Manager.WorldSize = wConfig.WorldSize;
        // The saved water type is passed so that water object becomes the active one. The water
        // colour set there is overwritten just below.
        MENU_SetUpColorsByColors(wConfig.WorldColor_Ground, wConfig.WorldColor_Sky, ss_TargetTerrain.gameObject, wConfig.WaterType);
        MENU_SetUpLandByIndex(MENU_GetWorldSize(wConfig.WorldType, wConfig.WorldSize));
        WaterDensity = wConfig.WaterDensity;
        // Every water object gets the saved level and colour, with alpha equal to the saved
        // density.
        foreach (GameObject W in ss_WaterObjects) {
            W.transform.position = new Vector3(W.transform.position.x, wConfig.WaterLevel, W.transform.position.z);
            W.GetComponentInChildren<Renderer>().material.SetColor("_BaseColor", new Color (wConfig.WaterColor.r, wConfig.WaterColor.g, wConfig.WaterColor.b, WaterDensity));
        }
        // Weather
        Effects_Manager.ss_Sun.intensity = wConfig.SunIntensity;
        Effects_Manager.ss_Sun.color = wConfig.SunColor;
        Effects_Manager.ss_Sun.transform.rotation = Quaternion.Euler(wConfig.SunRotation);

        WEATHER_EnableStorms(wConfig.WeatherType);

        Effects_Manager.ss_EFFECT_GameVolumeFog.Visibility = wConfig.FogIntensity;
        Effects_Manager.ss_EFFECT_GameVolumeFog.FogMainColor = wConfig.FogColor;
        Effects_Manager.ss_EFFECT_GameVolumeFog.NoiseIntensity = (wConfig.CloudsIntensity);
        Effects_Manager.ss_EFFECT_GameVolumeFog.Coverage = wConfig.CloudsDensity;
        Effects_Manager.ss_EFFECT_GameVolumeFog.Speed = new Vector4(wConfig.CloudsSpeed, 0, 0, 0);
        Effects_Manager.ss_EFFECT_GameVolumeFog.GradMin2 = wConfig.CloudsHeight;
        Effects_Manager.ss_EFFECT_GameVolumeFog._AmbientColor = wConfig.CloudsColor;

        ss_WaterFluids.transform.parent.position = wConfig.FluidPosition;
        ss_WaterFluids.transform.parent.rotation = Quaternion.Euler(wConfig.FluidRotation);
        ss_WaterFluids_Enabled = wConfig.FluidEnabled;
        // Only the enabled case updates the fluid buttons. A disabled save leaves them as they
        // were.
        if (ss_WaterFluids_Enabled) {
            UI_Manager.UI_FluidEnable.interactable = false;
            UI_Manager.UI_FluidDisable.interactable = true;
            if (VR_Mode) {
                UI_Manager.UI_FluidEnable_VR.interactable = false;
                UI_Manager.UI_FluidDisable_VR.interactable = true;
            }
        }
        if (VR_Mode) {
            ss_MainPlayerTarget.GetComponent<SSFPro_ComposeFluid>().m_color = wConfig.FluidColor;
        }
        else {
            ss_Camera_TargetCameraMain.GetComponent<SSFPro_ComposeFluid>().m_color = wConfig.FluidColor;
        }
        ss_WaterFluids.transform.parent.GetComponent<ParticleSystem>().startSpeed = wConfig.FluidSpeed;
        ss_WaterFluids.m_pointScale = wConfig.FluidSize;
        // Runs on the save/load component, so the scenario refresh below does not stop it.
        saveloadSystem.StartCoroutine(RefreshFluidTransp());
        // The saved vertices go into the sculpting component's point lists and the mesh. Normals
        // and bounds are recalculated so lighting and culling match the restored shape.
        ss_TargetTerrain.ThreatedPoints = wConfig.Vertices;
        ss_TargetTerrain.StoredVertices.Clear();
        ss_TargetTerrain.StoredVertices.AddRange(wConfig.Vertices);
        ss_TargetTerrain.transform.GetComponent<MeshFilter>().mesh.vertices = wConfig.Vertices;
        ss_TargetTerrain.transform.GetComponent<MeshFilter>().mesh.RecalculateNormals();
        ss_TargetTerrain.transform.GetComponent<MeshFilter>().mesh.RecalculateBounds();
        // Every GenericObject refreshes its position after the terrain shape has changed.
        foreach (GenericObject go in FindObjectsOfType(typeof(GenericObject))) {
            go.GG_RefreshPosition();
        }
        Debug.Log(wConfig.WorldName);
        // Campaign worlds get the campaign height range on the terrain shader and have their
        // level's scene state and task check reapplied.
        if (wConfig.WorldName.Contains("%")) {
            ss_TargetTerrain.GetComponent<Renderer>().material.SetFloat("_HeightMin", -.5f);
            ss_TargetTerrain.GetComponent<Renderer>().material.SetFloat("_HeightMax", 5f);
            REFRESH_ScenarioReqs();
            SCENARIO_CheckForTask();
        }

        GlobalWorldName = wConfig.WorldName;

        START_GAME();
    }
    /// <summary>
    /// Half a second after loading, recomputes the fluid alpha from the restored fog visibility.
    /// </summary>
    IEnumerator RefreshFluidTransp() {
        yield return new WaitForSeconds(.5f);
        WEATHER_RecompileFuildTransparency();
        yield return null;
    }
    // Scenario Settings
    public void START_Scenarion() {
        saveloadSystem.DeleteSlot("%Scenario%");
        PlayerPrefs.SetInt("ScenarioLevel", 0);
        string CleanWorldName = "%Scenario%";
        GlobalWorldName = CleanWorldName;

        if (VR_Mode) {
            UI_Manager.WorldName_VR.text = CleanWorldName;
        }
        else {
            UI_Manager.WorldName.text = CleanWorldName;
        }
        UI_Manager.WorldType = "Spatial";
        UI_Manager.WorldSize = "100x100";
        int groundIndex = MENU_GetWorldSize(UI_Manager.WorldType, UI_Manager.WorldSize);
        GameObject G = null;
        if (UI_Manager.WorldType == "Spatial") {
            G = Instantiate(Grounds_SPACIAL[groundIndex], Vector3.zero, Quaternion.identity);
        }
        else {
            G = Instantiate(Grounds_PLANAR[groundIndex], Vector3.zero, Quaternion.identity);
        }
        var child = G.transform.GetChild(0).gameObject;
        child.transform.parent = null;
        Destroy(G);
        G = child;
        Color groundColor = Scenario.GColor;
        Color skyColor = Scenario.SColor;

        BGStartingColor = Scenario.BackColor;
        SelectedTypeIndex = groundIndex;
        G.GetComponent<MDM_SculptingPro>().SS_BrushProjection = ss_BrushObject;
        G.GetComponent<MDM_SculptingPro>().BrushParticle = G.GetComponent<MDM_SculptingPro>().SS_BrushProjection.transform.GetComponentInChildren<ParticleSystem>();
        MENU_SetUpColorsByColors(groundColor, skyColor, G, 0);
        MENU_SetUpLandByIndex(groundIndex);
        Effects_Manager.ss_EFFECT_GameVolumeFog.FogMainColor = Color.cyan;
        Effects_Manager.ss_EFFECT_GameVolumeFog.Coverage = 0;
        Effects_Manager.ss_EFFECT_GameVolumeFog.NoiseIntensity = 0;
        Effects_Manager.ss_EFFECT_GameVolumeFog.Visibility = 100;
        G.GetComponent<Renderer>().material.SetFloat("_HeightMin", -.5f);
        G.GetComponent<Renderer>().material.SetFloat("_HeightMax", 5f);
        // Water object 1 is the visible one, but object 0 is moved to the same height because
        // saving and the underwater test read object 0.
        TERRAIN_WaterType(1);
        ss_WaterObjects[1].transform.position = new Vector3(ss_WaterObjects[1].transform.position.x, 2, ss_WaterObjects[1].transform.position.z);
        ss_WaterObjects[0].transform.position = ss_WaterObjects[1].transform.position;
        WaterDensity = .15f;
        foreach (GameObject W in ss_WaterObjects) {
            Color baseWcolor = Color.blue;
            W.GetComponentInChildren<Renderer>().material.SetColor("_BaseColor", new Color(baseWcolor.r, baseWcolor.g, baseWcolor.b, WaterDensity));
        }
        ss_TargetTerrain = G.GetComponent<MDM_SculptingPro>();
        ss_TargetTerrain.SS_BrushSize = 50;
        ss_TargetTerrain.SS_BrushStrength = 1; 

        REFRESH_ScenarioReqs();
        StartCoroutine(FadeDelay(2f, "StartGame"));
    }
    /// <summary>
    /// Advances the campaign one level. REFRESH_ScenarioReqs calls StopAllCoroutines, so the
    /// atmosphere coroutine is started after it or it would be stopped at once.
    /// </summary>
    public void SCENARIO_TaskDone() {
        saveloadSystem.ScenarioLevel++;
        REFRESH_ScenarioReqs();

        StartCoroutine(Scenario_SetAtmosphere());
        WEATHER_RecompileFuildTransparency();
    }
    /// <summary>
    /// Rebuilds the scene for saveloadSystem.ScenarioLevel. It stops every coroutine on this
    /// component (subtitles, delays, atmosphere, music ducking), clears the pending-completion
    /// flag, stops all level voices, replays the show and hide lists, then starts the level's
    /// voice, subtitles, terrain physics and tutorial box before rechecking the task.
    /// </summary>
    public void REFRESH_ScenarioReqs() {
        StopAllCoroutines();
        taskDone_JustDelay = false;
        foreach (Scenario_.Subs_ x in Scenario.Level) {
            x.a.Stop();
        }
        // For example, at level 3 the loop applies levels 0, 1 and 2 and stops, then level 3's
        // lists follow. Within a level, hiding runs before showing, so an object on both lists
        // ends up shown.
        int indexer = 0;
        if (!VR_Mode) {
            foreach (Scenario_.Subs_ ss in Scenario.Level) {
                foreach (GameObject g in ss.ObjectsToHide_PC) {
                    g.SetActive(false);
                }
                foreach (GameObject g in ss.ObjectsToShow_PC) {
                    g.SetActive(true);
                }
                indexer++;
                // Replays the show and hide lists of the earlier levels in order, so a level
                // loaded directly from a save ends up in the same scene state as one reached by
                // playing through. The current level's own lists are applied afterwards (at level 0
                // they are the only ones).
                if (indexer >= saveloadSystem.ScenarioLevel) {
                    break;
                }
            }
            // Classic Level
            foreach (GameObject g in Scenario.Level[saveloadSystem.ScenarioLevel].ObjectsToHide_PC) {
                g.SetActive(false);
            }
            foreach (GameObject g in Scenario.Level[saveloadSystem.ScenarioLevel].ObjectsToShow_PC) {
                g.SetActive(true);
            }
        }
        else {
            foreach (Scenario_.Subs_ ss in Scenario.Level) {
                foreach (GameObject g in ss.ObjectsToHide_VR) {
                    g.SetActive(false);
                }
                foreach (GameObject g in ss.ObjectsToShow_VR) {
                    g.SetActive(true);
                }
                indexer++;
                if (indexer >= saveloadSystem.ScenarioLevel) {
                    break;
                }
            }
            // Classic Level
            foreach (GameObject g in Scenario.Level[saveloadSystem.ScenarioLevel].ObjectsToHide_VR) {
                g.SetActive(false);
            }
            foreach (GameObject g in Scenario.Level[saveloadSystem.ScenarioLevel].ObjectsToShow_VR) {
                g.SetActive(true);
            }
        }
        // When the level has a voice clip, it plays and the music is ducked for the clip length
        // minus 2 seconds.
        if (Scenario.Level[saveloadSystem.ScenarioLevel].a) {
            Scenario.Level[saveloadSystem.ScenarioLevel].a.Play();
            SCENARIO_AudioPlaying(Scenario.Level[saveloadSystem.ScenarioLevel].a.clip.length);
        }
        StartCoroutine(SubtitlesGenerator(saveloadSystem.ScenarioLevel));
        // Initial Level Ground = 0
        if (saveloadSystem.ScenarioLevel == 0) {
            ss_TargetTerrain.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            ss_TargetTerrain.gameObject.GetComponent<Rigidbody>().useGravity = false;
        }
        else {
            if (ss_TargetTerrain.gameObject.GetComponent<Rigidbody>()) {
                Destroy(ss_TargetTerrain.gameObject.GetComponent<Rigidbody>());
            }
        }
        TutorialInfo_Manager.SetTutorialBox(saveloadSystem.ScenarioLevel);
        TutorialInfo_Manager.UpdateTextDynamicValue(string.Empty, saveloadSystem.ScenarioLevel);
        SCENARIO_CheckForTask();
    }
    /// <summary>
    /// Counts progress for levels 1–8, shows it as "count/goal" in the tutorial box, and completes
    /// the task. Levels 1 and 2 complete at once, while levels 3–8 complete after a delay. Nothing
    /// is counted while a delayed completion is pending.
    /// </summary>
    void SCENARIO_UpdateScenarioTaskByCount() {
        if (taskDone_JustDelay)
        {
            return;
        }
        int objIndexer = 0;
        switch (saveloadSystem.ScenarioLevel) {
            case 1: {
                    // Level 1 counts every GenericObject in the scene. For example, 12 objects
                    // show "12/15", and 15 complete the task.
                    TutorialInfo_Manager.UpdateTextDynamicValue(FindObjectsOfType(typeof(GenericObject)).Length + "/15", saveloadSystem.ScenarioLevel);
                    if (FindObjectsOfType(typeof(GenericObject)).Length >= 15) {
                        // If 15 components are created
                        SCENARIO_TaskDone();
                    }
                }
                break;
            case 2: {
                    // Plant Seeds Stages 2
                    foreach (GenericObject go in FindObjectsOfType(typeof(GenericObject))) {
                        if (go.gg_IsAlive) {
                            objIndexer++;
                        }
                    }
                    TutorialInfo_Manager.UpdateTextDynamicValue(objIndexer + "/7", saveloadSystem.ScenarioLevel);
                    if (objIndexer >= 7) {
                        // If 7 created seeds are still alive
                        SCENARIO_TaskDone();
                    }
                }
                break;
            case 3: {
                    // Level 3 counts humans and sets each one fighting. Three humans start a 40 s
                    // delayed completion.
                    foreach (GenericObject go in FindObjectsOfType(typeof(GenericObject))) {
                        if (go.gg_IsHuman) {
                            objIndexer++;

                            go.gg_IsFighting = true;
                        }
                    }
                    TutorialInfo_Manager.UpdateTextDynamicValue(objIndexer + "/3", saveloadSystem.ScenarioLevel);
                    if (objIndexer >= 3) {
                        // If 3 creatures are created
                        StartCoroutine(TaskDone_Delay(40));
                    }
                }
                break;
            case 4: {
                    // Eliminate Humanity
                    objIndexer = 0;
                    foreach (GenericObject go in FindObjectsOfType(typeof(GenericObject))) {
                        if (go.gg_IsHuman) {
                            objIndexer++;
                        }
                    }
                    // Level 4 shows the remaining humans against 0 and completes 10 s after none
                    // are left.
                    TutorialInfo_Manager.UpdateTextDynamicValue(objIndexer + "/0", saveloadSystem.ScenarioLevel);
                    if (objIndexer == 0) {
                        // Once all humans are dead
                        StartCoroutine(TaskDone_Delay(10));
                    }
                }
                break;
            case 5: {
                    objIndexer = 0;
                    // Levels 5–8 count objects tagged "ByHuman". Levels 6–8 also filter on
                    // gg_StructureLevel 2, 3 and 4, so each tagged object must carry a
                    // GenericObject.
                    foreach (GameObject go in GameObject.FindGameObjectsWithTag("ByHuman")) {
                        objIndexer++;
                    }
                    TutorialInfo_Manager.UpdateTextDynamicValue(objIndexer + "/5", saveloadSystem.ScenarioLevel);
                    if (objIndexer >= 5) {
                        // When 5 buildings are created
                        StartCoroutine(TaskDone_Delay(15));
                    }
                }
                break;
            case 6: {
                    objIndexer = 0;
                    foreach (GameObject go in GameObject.FindGameObjectsWithTag("ByHuman")) {
                        if (go.GetComponent<GenericObject>().gg_StructureLevel == 2) {
                            objIndexer++;
                        }
                    }
                    TutorialInfo_Manager.UpdateTextDynamicValue(objIndexer + "/6", saveloadSystem.ScenarioLevel);
                    if (objIndexer >= 6) {
                        // When 6 buildings stage 2 are created
                        StartCoroutine(TaskDone_Delay(15));
                    }
                }
                break;
            case 7: {
                    objIndexer = 0;
                    foreach (GameObject go in GameObject.FindGameObjectsWithTag("ByHuman")) {
                        if (go.GetComponent<GenericObject>().gg_StructureLevel == 3) {
                            objIndexer++;
                        }
                    }
                    TutorialInfo_Manager.UpdateTextDynamicValue(objIndexer + "/7", saveloadSystem.ScenarioLevel);
                    if (objIndexer >= 7) {
                        // When 7 buildings stage 3 are created
                        StartCoroutine(TaskDone_Delay(20));
                    }
                }
                break;
            case 8: {
                    objIndexer = 0;
                    foreach (GameObject go in GameObject.FindGameObjectsWithTag("ByHuman")) {
                        if (go.GetComponent<GenericObject>().gg_StructureLevel == 4) {
                            objIndexer++;
                        }
                    }
                    TutorialInfo_Manager.UpdateTextDynamicValue(objIndexer + "/5", saveloadSystem.ScenarioLevel);
                    if (objIndexer >= 5) {
                        // When 5 buildings stage 4 are created
                        StartCoroutine(TaskDone_Delay(25));
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Set while a TaskDone_Delay wait is running, and cleared by REFRESH_ScenarioReqs.
    /// </summary>
    bool taskDone_JustDelay;
    IEnumerator TaskDone_Delay(float delay) {
        taskDone_JustDelay = true;
        // Completion is delayed so the player sees the result before the next level starts. The
        // flag blocks recounting in the meantime; REFRESH_ScenarioReqs clears it.
        yield return new WaitForSeconds(delay);
        SCENARIO_TaskDone();
        yield return null;
    }
    /// <summary>
    /// Makes sure the lone level-3 human is switched to mode 1 only once.
    /// </summary>
    bool humanAlreadySetMode;
    /// <summary>
    /// Campaign task check, called after selection changes, drag starts, snowfall, loads and level
    /// refreshes. A world named without "%" returns at once, but an empty name does not. Levels 0
    /// and above 9 do nothing, and level 9 only stops every human from evolving.
    /// </summary>
    public void SCENARIO_CheckForTask() {
        // not scenario
        if (!string.IsNullOrEmpty(GlobalWorldName) && !GlobalWorldName.Contains("%")) {
            return;
        }
        if (saveloadSystem.ScenarioLevel == 1) {
            // Create Settlement [Level 1 / 15 objects]
            SCENARIO_UpdateScenarioTaskByCount();
        }
        else if (saveloadSystem.ScenarioLevel == 2) {
            // Plant Seeds [mushroom] task [Level 2 / will need plant + grow 7]
            SCENARIO_UpdateScenarioTaskByCount();
        }
        else if (saveloadSystem.ScenarioLevel == 3) {
            // Evolve a survivor [level 3]
            int humcount_Task_Karl = 0;
            // The first human found is the one switched to mode 1 when it is the only human.
            GenericObject reftosurv = null;
            foreach (GameObject g in GameObject.FindGameObjectsWithTag("Human")) {
                if (reftosurv == null) {
                    reftosurv = g.GetComponent<GenericObject>();
                }
                humcount_Task_Karl++;
            }
            if (humcount_Task_Karl == 1 && !humanAlreadySetMode) {
                reftosurv.GG_Human_SetMode(1);
                humanAlreadySetMode = true;
            }
            SCENARIO_UpdateScenarioTaskByCount();
        }
        else if (saveloadSystem.ScenarioLevel == 4) {
            // Eliminate Humanity
            SCENARIO_UpdateScenarioTaskByCount();
        }
        else if (saveloadSystem.ScenarioLevel == 5) {
            // create structures ages 1 ,, when 5 structures are created, proceed
            SCENARIO_UpdateScenarioTaskByCount();
        }
        else if (saveloadSystem.ScenarioLevel == 6) {
            // Create structures Age 2 ,, when 6 structures age 2 are created, proceed
            SCENARIO_UpdateScenarioTaskByCount();
        }
        else if (saveloadSystem.ScenarioLevel == 7) {
            // Create structures Age 3 ,, when 7 structures age 3 are created, proceed
            SCENARIO_UpdateScenarioTaskByCount();
        }
        else if (saveloadSystem.ScenarioLevel == 8) {
            // Create structures Age 4 ,, when 5 structures age 4 are created, proceed
            SCENARIO_UpdateScenarioTaskByCount();
        }
        else if (saveloadSystem.ScenarioLevel == 9) {
            foreach (GameObject go in GameObject.FindGameObjectsWithTag("Human")) {
                go.GetComponent<GenericObject>().gg_IsEvolving = false;
            }
            SCENARIO_UpdateScenarioTaskByCount();
        }
    }
    /// <summary>
    /// Shows the level's subtitle lines in order on the platform's subtitle text, each for its
    /// Duration, then hides the text. At level 0 it first waits 4 s. For example, lines of 3 and 5
    /// seconds take 8 seconds in total, or 12 at level 0.
    /// </summary>
    IEnumerator SubtitlesGenerator(int currentIndex) {
        if (currentIndex == 0) {
            yield return new WaitForSeconds(4f);
        }
        if (VR_Mode) {
            SubtitlesVR.enabled = true;
        }
        else {
            Subtitles.enabled = true;
        }
        int IndexProcess = 0;
        while (IndexProcess < ScenarioStorySubtitles[currentIndex].SubCategory.Count) {
            if (VR_Mode) {
                SubtitlesVR.text = ScenarioStorySubtitles[currentIndex].SubCategory[IndexProcess].Line;
            }
            else {
                Subtitles.text = ScenarioStorySubtitles[currentIndex].SubCategory[IndexProcess].Line;
            }
            yield return new WaitForSeconds(ScenarioStorySubtitles[currentIndex].SubCategory[IndexProcess].Duration);
            IndexProcess++;
        }
        if (VR_Mode) {
            SubtitlesVR.enabled = false;
        }
        else {
            Subtitles.enabled = false;
        }
        yield return null;
    }
    /// <summary>
    /// Blends the fog towards the new level's fog colour, visibility and cloud intensity over 250 s
    /// and copies the fog colour into the ambient cloud colour. Each frame lerps from the current
    /// value by t/250, so most of the change happens well before the end. The level index is
    /// captured at start, so a later level change does not retarget a running blend.
    /// </summary>
    IEnumerator Scenario_SetAtmosphere() {
        // Go onto next level atmosphere

        int curindex = saveloadSystem.ScenarioLevel;
        float visibility = Effects_Manager.ss_EFFECT_GameVolumeFog.Visibility;
        Color color = Effects_Manager.ss_EFFECT_GameVolumeFog.FogMainColor;
        float cintens = Effects_Manager.ss_EFFECT_GameVolumeFog.Coverage;
        // Cloud noise and speed are set once at the start of the blend: speed 2 in VR, 8 on
        // desktop.
        Effects_Manager.ss_EFFECT_GameVolumeFog.NoiseIntensity = .2f;
        if (VR_Mode) {
            Effects_Manager.ss_EFFECT_GameVolumeFog.Speed = new Vector4(2, 0, 0, 0);
        }
        else {
            Effects_Manager.ss_EFFECT_GameVolumeFog.Speed = new Vector4(8, 0, 0, 0);
        }
        float ElapsedTime = 0;
        float TotalTime = 250;
        while (ElapsedTime < TotalTime) {
            ElapsedTime += Time.deltaTime;

            color = Color.Lerp(color, Scenario.Level[curindex].FogColor, (ElapsedTime / TotalTime));
            visibility = Mathf.Lerp(visibility, Scenario.Level[curindex].FogIntensity, (ElapsedTime / TotalTime));
            cintens = Mathf.Lerp(cintens, Scenario.Level[curindex].CloudsIntensity, (ElapsedTime / TotalTime));

            Effects_Manager.ss_EFFECT_GameVolumeFog.Visibility = visibility;
            Effects_Manager.ss_EFFECT_GameVolumeFog.FogMainColor = color;
            Effects_Manager.ss_EFFECT_GameVolumeFog._AmbientColor = color;
            Effects_Manager.ss_EFFECT_GameVolumeFog.Coverage = cintens;

            yield return null;
        }
    }
    /// <summary>
    /// Ducks the music for the voice clip length minus 2 seconds.
    /// </summary>
    public void SCENARIO_AudioPlaying(float delay) {
        StartCoroutine(ScenarioAudioPlayDelay(delay - 2f));
    }
    /// <summary>
    /// Lowers the music from its current volume to 0.2 at 0.2 per second (from 1.0 that takes 4 s),
    /// holds for d seconds, then raises it back to EssOptions.MAX_MusicVolume at the same rate.
    /// </summary>
    IEnumerator ScenarioAudioPlayDelay(float d) {
        float mvolume = EssOptions.Options.Sounds.OPT_MusicSource[0].volume;
        while (mvolume > .2f) {
            mvolume -= Time.deltaTime * .2f;
            EssOptions.Options.Sounds.OPT_MusicSource[0].volume = mvolume;
            yield return null;
        }
        yield return new WaitForSeconds(d);
        while (mvolume < EssOptions.MAX_MusicVolume) {
            mvolume += Time.deltaTime * .2f;
            EssOptions.Options.Sounds.OPT_MusicSource[0].volume = mvolume;
            yield return null;
        }
        yield return null;
    }
    /// <summary>
    /// World name and path flag kept for FadeDelay's "LoadWorld" step.
    /// </summary>
    string worldToLoad;
    bool fullpath;
    /// <summary>
    /// Hides the workshop panels and stores the request, then asks the save system to load the
    /// world after a 1.3 s fade.
    /// </summary>
    public void LOAD_WorldDelay(string wname, bool fullPath = false) {

        UI_Manager.WorkShop_UploadRootPanel.SetActive(false);
        UI_Manager.WorkShop_Root.SetActive(false);

        worldToLoad = wname;
        fullpath = fullPath;

        StartCoroutine(FadeDelay(1.3f, "LoadWorld"));
    }
    /// <summary>
    /// Plays the fade (on desktop also the player target's animation), waits the delay, then runs
    /// the named step: "StartGame", "Menu" (scene 1), "Credits" (scene 2) or "LoadWorld". Other
    /// strings only fade. It runs on this component, so a StopAllCoroutines before the delay ends
    /// cancels the step.
    /// </summary>
    IEnumerator FadeDelay(float delay, string PrepareFunction = "StartGame") {

        if (!VR_Mode) {
            ss_MainPlayerTarget.GetComponent<Animation>().Play();
        }

        if (!VR_Mode) {
            Fadeimage.GetComponent<Animation>().Play();
        } else {
            FadeimageVR.GetComponent<Animation>().Play();
        }

        yield return new WaitForSeconds(delay);

        if (PrepareFunction == "StartGame") {
            START_GAME();
        } else if (PrepareFunction == "Menu") {
            UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        } else if (PrepareFunction == "Credits") {
            UnityEngine.SceneManagement.SceneManager.LoadScene(2);
        } else if (PrepareFunction == "LoadWorld") {
            saveloadSystem.LoadWorld(worldToLoad, fullpath);
        }

        yield return null;
    }

    // World generation
    public void START_GAME() {
        ss_TargetTerrain.SS_BrushProjection = ss_BrushObject;
        ss_TargetTerrain.BrushParticle = ss_TargetTerrain.SS_BrushProjection.transform.GetComponentInChildren<ParticleSystem>();
        ss_TargetTerrain.BrushParticle.Play();

        ss_IsPlaying = true;
        foreach (AmplifyBloom.AmplifyBloomEffect Effekt in Effects_Manager.ss_EFFECT_Bloom) {
            Effekt.OverallThreshold = Effects_Manager.ss_EFFECT_Bloom_InGameThreshold;
            if (VR_Mode) Effekt.OverallThreshold += .2f;
        }
        //  Access
        if (!VR_Mode) {
            ss_Camera_TargetMoveElement.enabled = true;
            ss_Camera_TargetMoveElement.transform.position = ss_GameSpawn.position;
            // The desktop camera is unparented so it follows the movement element only through
            // CAMERA_Update's easing.
            ss_Camera_TargetCameraMain.transform.parent = null;
            ss_Camera_TargetCameraMain.backgroundColor = BGStartingColor;
        }
        else {
            ss_MainPlayerTarget.GetComponent<Camera>().backgroundColor = BGStartingColor;
            // Options for VR
            EssOptions.transform.parent = VRConfig.OptionsPos_Game;
            EssOptions.transform.localScale = Vector3.one;
            EssOptions.transform.localPosition = Vector3.zero;
            EssOptions.transform.localRotation = Quaternion.identity;
        }
        //  Fogs
        Effects_Manager.ss_EFFECT_GameVolumeFog.gameObject.SetActive(true);
        Effects_Manager.ss_EFFECT_MenuVolumeFog.gameObject.SetActive(false);
        // The sun's visible disc glows in the sun light's colour.
        Effects_Manager.ss_SunGraphic.material.SetColor("_EmissionColor", Effects_Manager.ss_Sun.color);
        // Set audio ranges
        float offset = 0;
        // Rain, wind and water audio reach the fog size, minus 5 in any world other than 50x50.
        // For example, ground index 1 in a non-50x50 world gives 25.
        if (UI_Manager.WorldSize != "50x50") {
            offset = 5;
        }
        A_RainingAudio.maxDistance = GameFogSizePerGround[SelectedTypeIndex] - offset;
        A_WindAudio.maxDistance = GameFogSizePerGround[SelectedTypeIndex] - offset;
        ss_WaterSounds.maxDistance = GameFogSizePerGround[SelectedTypeIndex] - offset;

        ChangeEditorType(1);
       
        MENU_RefreshUI("InGame");
    }
    /// <summary>
    /// Puts the ground and sky colours on the terrain and brush shaders and sets the fluid colour
    /// to half the sky RGB while keeping its alpha. For example, sky (1, 0.8, 0.6) gives (0.5, 0.4,
    /// 0.3). Every water object is then tinted with the ground colour at alpha 0.5 and deactivated,
    /// and only WaterIndex is activated. The ground's BrushParticle must already be set.
    /// </summary>
    void MENU_SetUpColorsByColors(Color GColor, Color SColor, GameObject SelectedGround, int WaterIndex) {
        SelectedGround.GetComponent<Renderer>().material.SetColor("_ColorMin", GColor);
        SelectedGround.GetComponent<Renderer>().material.SetColor("_ColorMax", SColor);
        SelectedGround.GetComponent<MDM_SculptingPro>().BrushParticle.GetComponent<Renderer>().material.SetColor("_ColorMin", GColor);
        SelectedGround.GetComponent<MDM_SculptingPro>().BrushParticle.GetComponent<Renderer>().material.SetColor("_ColorMax", SColor);
        // Fluid Color
        if (VR_Mode) {
            ss_MainPlayerTarget.GetComponent<SSFPro_ComposeFluid>().m_color = new Color(
                SColor.r / 2f,
                SColor.g / 2f,
                SColor.b / 2f, ss_MainPlayerTarget.GetComponent<SSFPro_ComposeFluid>().m_color.a);
        }
        else {
            ss_Camera_TargetCameraMain.GetComponent<SSFPro_ComposeFluid>().m_color = new Color(
                SColor.r / 2f,
                SColor.g / 2f,
                SColor.b / 2f, ss_Camera_TargetCameraMain.GetComponent<SSFPro_ComposeFluid>().m_color.a);
        }
        foreach (GameObject gg in ss_WaterObjects) {
            gg.GetComponentInChildren<Renderer>().material.SetColor("_BaseColor", new Color(GColor.r, GColor.g, GColor.b, .5f));
            gg.SetActive(false);
        }
        ss_WaterObjects[WaterIndex].SetActive(true);
    }
    /// <summary>
    /// Applies the per-ground sizes: fog volume, rain and snow emitter area, water scale and water
    /// x/z position, with water y reset to -1. Spatial 150x150 worlds use the next index. For
    /// example, such a ground found at index 2 uses index 3, giving a 45×25×45 fog. The final index
    /// must stay within 0–3, and it is stored in SelectedTypeIndex.
    /// </summary>
    void MENU_SetUpLandByIndex(int index) {
        if (UI_Manager.WorldType == "Planar") {
            Effects_Manager.ss_EFFECT_GameVolumeFog.fogVolumeScale = new Vector3(GameFogSizePerGround[index], 25, GameFogSizePerGround[index]);
        }
        else {
            if (UI_Manager.WorldSize == "150x150") {
                Effects_Manager.ss_EFFECT_GameVolumeFog.fogVolumeScale = new Vector3(Effects_Manager.ss_EFFECT_GameVolumeFog.fogVolumeScale.x, 35, Effects_Manager.ss_EFFECT_GameVolumeFog.fogVolumeScale.z);
                index++;
            }
            Effects_Manager.ss_EFFECT_GameVolumeFog.fogVolumeScale = new Vector3(GameFogSizePerGround[index], 25, GameFogSizePerGround[index]);
        }
        ParticleSystem.ShapeModule EmissionSetRaining = Effects_Manager.ss_WEATHER_Raining.shape;
        EmissionSetRaining.scale = new Vector3(GameFogSizePerGround[index], GameFogSizePerGround[index], .1f);
        // Snow
        ParticleSystem.ShapeModule EmissionSetSnow = Effects_Manager.ss_WEATHER_Snowing.shape;
        EmissionSetSnow.scale = new Vector3(GameFogSizePerGround[index], GameFogSizePerGround[index], .1f);
        SelectedTypeIndex = index;
        foreach (GameObject gg in ss_WaterObjects) {
            gg.transform.localScale = new Vector3(WaterSizePerGround[index], WaterSizePerGround[index], WaterSizePerGround[index]);
            gg.transform.position = new Vector3(WaterLocationPerGround[index], -1, WaterLocationPerGround[index]);
        }
    }
    /// <summary>
    /// Returns the index of the first prefab of the given type whose name contains entry. Matching
    /// is by substring, so "50x50" also matches a name containing "150x150", and prefab order
    /// decides which is found. With no match it returns the array length, and with an unknown type
    /// it returns 0.
    /// </summary>
    public int MENU_GetWorldSize(string type, string entry) {
        int datacount = 0;
        if (type == "Spatial") {
            foreach (GameObject obj in Grounds_SPACIAL) {
                if (obj.name.Contains(entry))
                    return datacount;
                datacount++;
            }
        }
        if (type == "Planar") {
            foreach (GameObject obj in Grounds_PLANAR) {
                if (obj.name.Contains(entry))
                    return datacount;
                datacount++;
            }
        }
        return datacount;
    }
    /// <summary>
    /// Switches editor mode. The watch-mode panel animation plays only when entering or leaving
    /// Default. Any hover highlight and held object are released. In Terrain mode every
    /// GenericObject's collider is disabled, otherwise enabled. A mode-specific button sound (3, 7
    /// or 8, or 0 for Default) plays.
    /// </summary>
    public void ChangeEditorType(int i) {
        // Watch; Meaning that edit mode should be disabled and only pure watching allowed
        if (i == 3 && ss_EditorType != EditorType.Default) {
            if (!VR_Mode) {
                UI_Manager.UI_CAT_Game.GetComponent<Animation>().Play("InGame_WatchMode");
            } else {
                UI_Manager.UI_CAT_Game_VR.GetComponent<Animation>().Play("InGame_WatchMode");
            }
        }
        if (i != 3 && ss_EditorType == EditorType.Default) {
            if (!VR_Mode) {
                UI_Manager.UI_CAT_Game.GetComponent<Animation>().Play("InGame_WatchModeDisable");
            } else {
                UI_Manager.UI_CAT_Game_VR.GetComponent<Animation>().Play("InGame_WatchModeDisable");
            }
        }
        ss_EditorType = (EditorType)i;
        if (CurrentlySelecting) {
            CurrentlySelecting.GG_Deselecting();
            CurrentlySelecting = null;
        }

        if (Selected_GameObject) {
            Selected_GameObject.GG_EnableCollider(false);
            Selected_GameObject = null;
            OBJECTS_ObjectDeselectedEvent();
        }
        if (ss_EditorType == EditorType.Terrain) {
            foreach (GenericObject GO in FindObjectsOfType(typeof(GenericObject))) {
                GO.GG_DisableCollider();
            }
            UI_Manager.HELPER_UI_Root_RightHand_ETerrain.SetActive(true);
        }
        else {
            foreach (GenericObject GO in FindObjectsOfType(typeof(GenericObject))) {
                GO.GG_EnableCollider(false);
            }
            UI_Manager.HELPER_UI_Root_RightHand_ETerrain.SetActive(false);
        }
        if (ss_EditorType == EditorType.Terrain) {
            MENU_BUTTON_PLAYSOUND(3);
        } else if (ss_EditorType == EditorType.Objects) {
            MENU_BUTTON_PLAYSOUND(7);
        } else if (ss_EditorType == EditorType.Weather) {
            MENU_BUTTON_PLAYSOUND(8);
        } else {
            MENU_BUTTON_PLAYSOUND();
        }
    }
    // Workshop Managmenent
    public void WorkShop_Load() {
        WorkShop_ClearSlots();
        string path = (Application.dataPath + "/Data/");
        var entries = System.IO.Directory.GetDirectories(path);
        foreach (string dir in entries) {
            string dirname = System.IO.Path.GetFileName(dir);
            if (dirname.Contains("%")) {
                continue;
            }

            GameObject newItem = Instantiate(UI_Manager.WorkShop_Item, UI_Manager.WorkShop_ItemContent.transform);
            newItem.transform.Find("Name").GetComponent<Text>().text = dirname;
            newItem.name = dirname;
            Texture2D tex = new Texture2D(1024, 768);
            tex.LoadImage(System.IO.File.ReadAllBytes(dir + "/" + dirname + "_Shot.jpg"));
            Sprite spr = Sprite.Create(tex, new Rect(Vector2.zero, new Vector2(tex.width, tex.height)), Vector2.zero);
            // LoadDelegate
            newItem.transform.Find("Load").GetComponent<Image>().sprite = spr;
            // newItem and spr are declared inside the loop, so each button's listener captures its
            // own item name and texture.
            newItem.transform.Find("Load").GetComponent<Button>().onClick.AddListener(() => { WorkShop_SelectWorldToLoad(newItem.name, spr.texture); });
        }
    }
    /// <summary>
    /// Opens the upload panel for a world, showing its screenshot as the icon and passing the
    /// texture and the world folder path to the Steam Workshop upload UI.
    /// </summary>
    public void WorkShop_SelectWorldToLoad(string name, Texture tex) {
        UI_Manager.WorkShop_UploadRootPanel.gameObject.SetActive(true);
        Debug.Log(name);
        UI_Manager.WorkShop_UploadRootPanel_Script.transform.Find("IconRect").transform.Find("RawImage").GetComponent<RawImage>().texture = tex;
        UI_Manager.WorkShop_UploadRootPanel_Script.GetComponent<LapinerTools.Steam.UI.SteamWorkshopUIUpload>().SetIconPath(tex, Application.dataPath + "/Data/" + name);
    }
    /// <summary>
    /// Destroy takes effect at the end of the frame, so childCount stays the same during the loop
    /// and every GetChild(i) remains valid.
    /// </summary>
    public void WorkShop_ClearSlots() {
        for (int i = 0; i < UI_Manager.WorkShop_ItemContent.transform.transform.childCount; i++) {
            Destroy(UI_Manager.WorkShop_ItemContent.transform.GetChild(i).gameObject);
        }
    }
    // ColorControl [Editing Stages]
    public void OBJECTS_ChangeRotation(Slider rot) {
        if (!Selected_GameObject) {
            return;
        }
        Selected_GameObject.transform.rotation = Quaternion.Euler(Selected_GameObject.transform.rotation.eulerAngles.x, rot.value, Selected_GameObject.transform.rotation.eulerAngles.z);
        MENU_BUTTON_PLAYSOUND(4);
    }
    /// <summary>
    /// Applies the slider as a uniform scale and records it as gg_StartingScale. The fluid emitter
    /// is never rescaled.
    /// </summary>
    public void OBJECTS_ChangeScale(Slider sca) {
        if (!Selected_GameObject) {
            return;
        }
        if (Selected_GameObject.name.Contains("Fluid")) {
            return;
        }
        Selected_GameObject.transform.localScale = new Vector3(sca.value, sca.value, sca.value);
        Selected_GameObject.gg_StartingScale = Vector3.one * sca.value;
        MENU_BUTTON_PLAYSOUND(4);
    }
    // Object Vertex UI
    GenericObject CurrentlySelecting;
    /// <summary>
    /// Screen depth at which a dragged object is placed when the drag ray hits nothing: the
    /// object's depth when picked, 4 for new spawns, 5 for the fluid emitter.
    /// </summary>
    float SelectedObj_LastZDistance;
    bool moving;
    /// <summary>
    /// Set when an object is spawned from a menu button. It lets the editor run while the pointer
    /// is still over UI, so a spawn can be dragged out of the panel.
    /// </summary>
    bool creating;
    Vector3 lastHitPos;
    bool onGround;
    /// <summary>
    /// Cleared on deselection and set 0.05 s after the next selection by MoveEnabler. Until then,
    /// dragging, dropping, copying and deleting are ignored.
    /// </summary>
    bool canMove = true;
    /// <summary>
    /// Object editor for one frame. With nothing held, it highlights the object under the ray and
    /// picks it on the selection press. With an object held, holding the button drags it over its
    /// drag layers, the copy key duplicates or discards it, releasing drops it or deletes it if it
    /// is not over ground, and the delete and deselect controls act on it.
    /// </summary>
    void OBJECTS_UpdateObjectsEditor() {
        // Unless a spawn is being dragged, pointing at UI clears the highlight and skips the
        // editor, so clicks on UI never pick objects behind it.
        if (!creating && EventSystem.current.IsPointerOverGameObject()) {
            if (CurrentlySelecting) {
                CurrentlySelecting.GG_Deselecting();
                CurrentlySelecting = null;
            }
            return;
        }
        Ray SelectionRay = new Ray();
        if (!VR_Mode) {
            SelectionRay = ss_Camera_TargetCameraMain.ScreenPointToRay(Input.mousePosition);
        }
        else {
            if (!Vive_Oculus)
                SelectionRay = new Ray(VRConfig.Right_Controller_VIVE.transform.position, VRConfig.Right_Controller_VIVE.transform.forward);
            else
                SelectionRay = new Ray(VRConfig.Right_Controller_OCULUS.transform.position, VRConfig.Right_Controller_OCULUS.transform.forward);
        }

        RaycastHit hit = new RaycastHit();

        if (!Selected_GameObject) {
            // Select Object
            if (Physics.Raycast(SelectionRay, out hit, Mathf.Infinity)) {
                if (hit.collider) {
                    // GenericObject is looked up on the collider's root, so hitting any child
                    // collider selects the whole object.
                    if (hit.collider.transform.root.GetComponent<GenericObject>()) {
                        if (CurrentlySelecting && !hit.collider.transform.root.GetComponent<GenericObject>().selected) {
                            CurrentlySelecting.GG_Deselecting();
                            CurrentlySelecting = null;
                        }

                        if (CurrentlySelecting == null) {
                            CurrentlySelecting = hit.collider.transform.root.GetComponent<GenericObject>();
                            CurrentlySelecting.GG_Selecting();
                        }
                        // Select object
                        if (ENVIRO_GetControl("ObjectEditorSelection", ss_ControlMode_internal.Down)) {
                            Selected_GameObject = hit.collider.transform.root.GetComponent<GenericObject>();
                            Selected_GameObject.GG_Deselecting();
                            if (!VR_Mode)
                                SelectedObj_LastZDistance = ss_Camera_TargetCameraMain.WorldToScreenPoint(Selected_GameObject.transform.position).z;
                            OBJECTS_ObjectSelectedEvent();
                        }
                    }
                    else {
                        if (CurrentlySelecting) {
                            CurrentlySelecting.GG_Deselecting();
                            CurrentlySelecting = null;
                        }
                    }
                }
                else {
                    if (CurrentlySelecting) {
                        CurrentlySelecting.GG_Deselecting();
                        CurrentlySelecting = null;
                    }
                }
            }
            else {
                if (CurrentlySelecting) {
                    CurrentlySelecting.GG_Deselecting();
                    CurrentlySelecting = null;
                }
            }
        }
        else {
            if (!canMove) {
                return;
            }
            GraphicalSelectionObj.transform.position = Selected_GameObject.transform.position + Vector3.up * 2f;
            // Drag or Drop
            if (ENVIRO_GetControl("ObjectEditorSelection", ss_ControlMode_internal.Hold)) {
                if (!moving) {
                    // On the first held frame, pressing on the held object starts a move and
                    // disables its collider so the drag ray passes through it. Pressing anything
                    // else restores the collider and releases the object.
                    if (Physics.Raycast(SelectionRay, out hit, Mathf.Infinity)) {
                        onGround = false;
                        if (hit.collider.transform.root == Selected_GameObject.transform) {
                            Selected_GameObject.GG_DisableCollider();
                            moving = true;
                        }
                        else {
                            Selected_GameObject.GG_EnableCollider();
                            Selected_GameObject = null;
                            OBJECTS_ObjectDeselectedEvent();
                            return;
                        }
                    }
                }
                else {
                    // Check if there is anything to hit with 
                    if (Physics.Raycast(SelectionRay, out hit, Mathf.Infinity, Selected_GameObject.gg_DragViaSeparateLayer)) {
                        if (hit.collider) {
                            lastHitPos = hit.point;
                            Selected_GameObject.transform.position = Vector3.Lerp(Selected_GameObject.transform.position, hit.point, 10 * Time.deltaTime);
                            onGround = true;
                        }
                        else {
                            Vector3 point = Input.mousePosition;
                            point.z = SelectedObj_LastZDistance;
                            if (!VR_Mode) {
                                point = ss_Camera_TargetCameraMain.ScreenToWorldPoint(point);
                                Selected_GameObject.transform.position = point;
                            }
                            else {
                                if (!Vive_Oculus)
                                    Selected_GameObject.transform.position = VRConfig.Right_Controller_VIVE.transform.position + VRConfig.Right_Controller_VIVE.transform.forward;
                                else
                                    Selected_GameObject.transform.position = VRConfig.Right_Controller_OCULUS.transform.position + VRConfig.Right_Controller_OCULUS.transform.forward;
                            }
                            onGround = false;
                        }
                    }
                    else {
                        // When the drag ray misses, a moving object is held at the recorded screen
                        // depth under the mouse on desktop, or one unit in front of the right
                        // controller in VR, and is not over ground.
                        if (moving) {
                            Vector3 point = Input.mousePosition;
                            point.z = SelectedObj_LastZDistance;
                            if (!VR_Mode) {
                                point = ss_Camera_TargetCameraMain.ScreenToWorldPoint(point);
                                Selected_GameObject.transform.position = point;
                            }
                            else {
                                if (!Vive_Oculus)
                                    Selected_GameObject.transform.position = VRConfig.Right_Controller_VIVE.transform.position + VRConfig.Right_Controller_VIVE.transform.forward;
                                else
                                    Selected_GameObject.transform.position = VRConfig.Right_Controller_OCULUS.transform.position + VRConfig.Right_Controller_OCULUS.transform.forward;
                            }
                        }
                        onGround = false;
                    }
                }
                // The copy key while dragging: the fluid emitter cannot be copied, and off ground
                // the held object is deleted. Over ground, a clone is made where the object is,
                // the original keeps its place with its collider back, and the clone becomes the
                // held object.
                if (ENVIRO_GetControl("ObjectEditorCopy", ss_ControlMode_internal.Down)) {
                    if (Selected_GameObject.name.Contains("Fluid")) {
                        return;
                    }

                    if (!onGround) {
                        Selected_GameObject.GG_Delete();
                        OBJECTS_ObjectDeselectedEvent();
                        MENU_BUTTON_PLAYSOUND(2);
                        return;
                    }
                    var Instantiation = Instantiate(Selected_GameObject.gameObject);
                    // In a campaign world, a clone that exceeds the human limit is deleted by the
                    // check, and the original stays held.
                    if (!SCENARIO_CheckForHumanCount(Instantiation)) {
                        return;
                    }
                    Selected_GameObject.GG_EnableCollider();
                    // The clone takes the original's name, without the "(Clone)" suffix
                    // Instantiate adds.
                    Instantiation.name =  Selected_GameObject.name;
                    Selected_GameObject = null;
                    Selected_GameObject = Instantiation.GetComponent<GenericObject>();
                    OBJECTS_ObjectSelectedEvent();
                }
            }
            else if (ENVIRO_GetControl("ObjectEditorSelection", ss_ControlMode_internal.Up)) {
                // Releasing over nothing deletes the object. Over ground, it snaps to the last hit
                // point and the move and spawn flags clear.
                if (!onGround) {
                    Selected_GameObject.GG_Delete();
                    OBJECTS_ObjectDeselectedEvent();
                    MENU_BUTTON_PLAYSOUND(2);
                    return;
                }
                Selected_GameObject.transform.position = lastHitPos;
                moving = false;
                creating = false;
                Selected_GameObject.GG_EnableCollider(false);
                MENU_BUTTON_PLAYSOUND(6);
            }
            if (ENVIRO_GetControl("ObjectEditorDelete", ss_ControlMode_internal.Down)) {
                OBJECTS_ObjectDelete();
            }
            if (ENVIRO_GetControl("ObjectEditorDeselection", ss_ControlMode_internal.Down)) {
                Selected_GameObject.GG_EnableCollider();
                OBJECTS_ObjectDeselectedEvent();
            }
        }
        // These laser positions are set after Update's own laser handling in the same frame, so
        // while editing objects the laser ends at this ray's hit or at the held object.
        if (VR_Mode) {
            if (!Vive_Oculus)
                VRConfig.VR_Line.SetPosition(0, VRConfig.Right_Controller_VIVE.transform.position);
            else
                VRConfig.VR_Line.SetPosition(0, VRConfig.Right_Controller_OCULUS.transform.position);

            if (hit.collider) {
                VRConfig.VR_Line.SetPosition(1, hit.point);
            }
            else if (Selected_GameObject) {
                VRConfig.VR_Line.SetPosition(1, Selected_GameObject.transform.position);
            }
        }
    }
    /// <summary>
    /// Re-enables drag handling 0.05 s after a selection.
    /// </summary>
    IEnumerator MoveEnabler() {
        yield return new WaitForSeconds(.05f);
        canMove = true;
        yield return null;
    }
    /// <summary>
    /// Shows the platform's inspector with the object's name and, in smaller rich text, its
    /// category. It syncs the resize slider to the object's x scale, plays the selection sound and
    /// marker animation, rechecks the campaign task, and schedules MoveEnabler.
    /// </summary>
    public void OBJECTS_ObjectSelectedEvent() {
        if (!VR_Mode) {
            UI_Manager.UI_Inspector.SetActive(true);
            UI_Manager.UI_Inspector.transform.Find("ObjName").GetComponent<Text>().text = Selected_GameObject.GetComponent<GenericObject>().gg_Name + "\n<size=11>" + Selected_GameObject.GetComponent<GenericObject>().gg_Category + "</size>";
        }
        else {
            UI_Manager.UI_Inspector_VR.SetActive(true);
            UI_Manager.UI_Inspector_VR.transform.Find("ObjName").GetComponent<Text>().text = Selected_GameObject.GetComponent<GenericObject>().gg_Name + "\n<size=11>" + Selected_GameObject.GetComponent<GenericObject>().gg_Category + "</size>";
            UI_Manager.HELPER_UI_Root_RightHand_EObj.SetActive(true);
        }
        if (VR_Mode) {
            UI_Manager.UI_ObjResize_VR.value = Selected_GameObject.transform.localScale.x;
        }
        else {
            UI_Manager.UI_ObjResize.value = Selected_GameObject.transform.localScale.x;
        }
        MENU_BUTTON_PLAYSOUND(1);
        GraphicalSelectionObj.GetComponent<Animation>().Play("ObjectSelection");
        SCENARIO_CheckForTask();
        StartCoroutine(MoveEnabler());
    }
    /// <summary>
    /// Rechecks the campaign task, hides the inspector and VR helpers, clears the held object and
    /// the move, spawn and drag flags, and plays the deselection animation and sound.
    /// </summary>
    public void OBJECTS_ObjectDeselectedEvent() {
        SCENARIO_CheckForTask();
        if (!VR_Mode) {
            UI_Manager.UI_Inspector.SetActive(false);
        }
        else {
            UI_Manager.UI_Inspector_VR.SetActive(false);
            UI_Manager.HELPER_UI_Root_RightHand_EObj.SetActive(false);
        }
        Selected_GameObject = null;
        creating = false;
        moving = false;
        canMove = false;
        GraphicalSelectionObj.GetComponent<Animation>().Play("ObjectDeselection");
        MENU_BUTTON_PLAYSOUND(5);
    }
    /// <summary>
    /// Spawns the module named by a menu button and starts dragging it at once. The button name is
    /// "&lt;Category&gt;_&lt;ObjectName&gt;", and everything after the first underscore is the
    /// object name. The category and a module with that gg_Name must exist. The call is ignored
    /// while a move is in progress.
    /// </summary>
    public void OBJECTS_ObjectDragAndDrop(Button Origin) {
        if (moving) {
            return;
        }
        // Deselect Old
        if (Selected_GameObject) {
            Selected_GameObject.GG_EnableCollider();
            Selected_GameObject = null;
            OBJECTS_ObjectDeselectedEvent();
        }
        SCENARIO_CheckForTask();
        string AssignedEssenceCat = Origin.name.Split('_')[0];
        // For example, "Nature_Tree" has 11 characters with category "Nature" (6), giving
        // Substring(7, 4), which is "Tree".
        string AssignedObjName = Origin.name.Substring(AssignedEssenceCat.Length + 1, Origin.name.Length - 1 - AssignedEssenceCat.Length);
        int AssignedEssenceCatObj = 0;
        foreach (ObjectCategoriesInternal OIC in ObjectCategories) {
            if (AssignedEssenceCat == OIC.CategoryName)
                break;
            AssignedEssenceCatObj++;
        }
        GameObject ChoosenOne = null;
        string ChoosenOneName = string.Empty;

        foreach (GameObject GO in ObjectCategories[AssignedEssenceCatObj].Modules) {
            if (GO.GetComponent<GenericObject>().gg_Name == AssignedObjName) {
                ChoosenOne = Instantiate(GO);
                ChoosenOneName = ChoosenOne.name;
                break;
            }
        }
        if (!SCENARIO_CheckForHumanCount(ChoosenOne)) {
            return;
        }
        creating = true;
        moving = true;
        Selected_GameObject = ChoosenOne.GetComponent<GenericObject>();
        Selected_GameObject.name = ChoosenOneName;
        Selected_GameObject.GG_Deselecting();
        Selected_GameObject.GG_DisableCollider();
        if (!VR_Mode)
            SelectedObj_LastZDistance = 4f;
        OBJECTS_ObjectSelectedEvent();
    }
    /// <summary>
    /// Limits humans in campaign worlds only. When the number of "Human"-tagged objects, counting
    /// the new one already in the scene, exceeds the current level, the new one is deleted and a
    /// warning shown. For example, at level 3 a fourth human gives 4 &gt; 3 and is rejected.
    /// </summary>
    private bool SCENARIO_CheckForHumanCount(GameObject Entry) {
        if (!string.IsNullOrEmpty(GlobalWorldName) && GlobalWorldName.Contains("%")) {
            if (Entry.tag == "Human") {
                if (GameObject.FindGameObjectsWithTag("Human").Length > saveloadSystem.ScenarioLevel) {
                    Entry.GetComponent<GenericObject>().GG_Delete();
                    DebugAlt(LanguageManager.Warning_NoMoreObjects);
                    return false;
                }
                else {
                    return true;
                }
            }
            else {
                return true;
            }
        }
        else {
            return true;
        }
    }
    /// <summary>
    /// Deletes the held object, clears the selection and plays the delete sound. With nothing held
    /// it does nothing.
    /// </summary>
    public void OBJECTS_ObjectDelete() {
        if (!Selected_GameObject) {
            return;
        }
        Selected_GameObject.GG_Delete();
        Selected_GameObject = null;
        OBJECTS_ObjectDeselectedEvent();
        MENU_BUTTON_PLAYSOUND(2);
    }
    /// <summary>
    /// Shows only the chosen category's object list on the platform's UI and points its ScrollRect
    /// at it. It activates only the child of UI_CameraRenderObjects named after the category, then
    /// hides that container again.
    /// </summary>
    public void OBJECTS_ChangeCategory(int Index) {
        UI_Manager.UI_CameraRenderObjects.transform.gameObject.SetActive(true);
        if (!VR_Mode) {
            foreach (ObjectCategoriesInternal OID in ObjectCategories) {
                OID.CategoryObjectUI.SetActive(false);
            }
            ObjectCategories[Index].CategoryObjectUI.SetActive(true);
            ObjectCategories[Index].CategoryObjectUI.transform.parent.GetComponent<ScrollRect>().content = ObjectCategories[Index].CategoryObjectUI.GetComponent<RectTransform>();
        }
        else {
            foreach (ObjectCategoriesInternal OID in ObjectCategories) {
                OID.CategoryObjectUIVR.SetActive(false);
            }
            ObjectCategories[Index].CategoryObjectUIVR.SetActive(true);
            ObjectCategories[Index].CategoryObjectUIVR.transform.parent.GetComponent<ScrollRect>().content = ObjectCategories[Index].CategoryObjectUIVR.GetComponent<RectTransform>();
        }
        foreach (Transform g in UI_Manager.UI_CameraRenderObjects.transform) {
            if (g.name == ObjectCategories[Index].CategoryName) {
                g.gameObject.SetActive(true);
            }
            else {
                g.gameObject.SetActive(false);
            }
        }
        UI_Manager.UI_CameraRenderObjects.transform.gameObject.SetActive(false);
        MENU_BUTTON_PLAYSOUND();
    }
    /// <summary>
    /// Sets the fluid colour to a third of the picked RGB, keeping the current alpha. For example,
    /// (0.9, 0.6, 0.3) gives (0.3, 0.2, 0.1).
    /// </summary>
    public void OBJECTS_ChangeFluidColor(ColorPicker c) {
        if (VR_Mode) {
            ss_MainPlayerTarget.GetComponent<SSFPro_ComposeFluid>().m_color = new Color(c.Result.r / 3f, c.Result.g / 3f, c.Result.b / 3f, ss_MainPlayerTarget.GetComponent<SSFPro_ComposeFluid>().m_color.a);
        }
        else {
            ss_Camera_TargetCameraMain.GetComponent<SSFPro_ComposeFluid>().m_color = new Color(c.Result.r / 3f, c.Result.g / 3f, c.Result.b / 3f, ss_Camera_TargetCameraMain.GetComponent<SSFPro_ComposeFluid>().m_color.a);
        }
    }
    /// <summary>
    /// Turns fluids on or off and updates the paired buttons. An emitter beyond x = 500 is first
    /// brought to (0, 10, 0). Enabling also hands the emitter's GenericObject to the object editor
    /// as the held object, at screen depth 5, so it can be placed.
    /// </summary>
    public void OBJECTS_ChangeFluidEnableDisable(bool enableDisable) {
        ss_WaterFluids_Enabled = enableDisable;
        if (ss_WaterFluids.transform.parent.position.x > 500) {
            ss_WaterFluids.transform.parent.position = new Vector3(0,10,0);
        }
        if (enableDisable) {
            UI_Manager.UI_FluidEnable.interactable = false;
            UI_Manager.UI_FluidDisable.interactable = true;
            if (VR_Mode) {
                UI_Manager.UI_FluidEnable_VR.interactable = false;
                UI_Manager.UI_FluidDisable_VR.interactable = true;
            }

            Selected_GameObject = ss_WaterFluids.transform.parent.GetComponent<GenericObject>();
            if (!VR_Mode)
                SelectedObj_LastZDistance = 5f;
            OBJECTS_ObjectSelectedEvent();
            MENU_BUTTON_PLAYSOUND(0);
        }
        else {
            UI_Manager.UI_FluidEnable.interactable = true;
            UI_Manager.UI_FluidDisable.interactable = false;
            if (VR_Mode) {
                UI_Manager.UI_FluidEnable_VR.interactable = true;
                UI_Manager.UI_FluidDisable_VR.interactable = false;
            }
            MENU_BUTTON_PLAYSOUND(5);
        }
    }
    /// <summary>
    /// Sets the fluid emitter's start speed, the value MENU_SaveGame reads back through
    /// startSpeedMultiplier.
    /// </summary>
    public void OBJECTS_ChangeFluidSpeed(Slider Speed) {
        ss_WaterFluids.transform.parent.GetComponent<ParticleSystem>().startSpeed = Speed.value;
        MENU_BUTTON_PLAYSOUND(4);
    }
    /// <summary>
    /// Sets the fluid point size that MENU_SaveGame stores as FluidSize.
    /// </summary>
    public void OBJECTS_ChangeFluidSize(Slider Size) {
        ss_WaterFluids.m_pointScale = Size.value;
        MENU_BUTTON_PLAYSOUND(4);
    }
    // Weather Control
    public void WEATHER_ChangeTime(Slider s) {
        if (s.name.Contains("X")) {
            Effects_Manager.ss_Sun.transform.rotation = Quaternion.Euler(s.value, Effects_Manager.ss_Sun.transform.rotation.eulerAngles.y, 0);
        }
        else {
            Effects_Manager.ss_Sun.transform.rotation = Quaternion.Euler(Effects_Manager.ss_Sun.transform.rotation.eulerAngles.x, s.value, 0);
        }
        MENU_BUTTON_PLAYSOUND(4);
    }
    /// <summary>
    /// Sets the background of the platform's camera, the value MENU_SaveGame stores.
    /// </summary>
    public void WEATHER_ChangeBGColor(ColorPicker s) {
        if (!VR_Mode) {
            ss_Camera_TargetCameraMain.backgroundColor = s.PUBLIC_GetColor();
        }
        else {
            ss_MainPlayerTarget.GetComponent<Camera>().backgroundColor = s.PUBLIC_GetColor();
        }
    }
    public void WEATHER_ChangeSunIntens(Slider s) {
        Effects_Manager.ss_Sun.intensity = s.value;
        MENU_BUTTON_PLAYSOUND(4);
    }
    /// <summary>
    /// Keeps the sun disc's emission in step with the light colour.
    /// </summary>
    public void WEATHER_ChangeSunColor(ColorPicker s) {
        Effects_Manager.ss_Sun.color = s.PUBLIC_GetColor();
        Effects_Manager.ss_SunGraphic.material.SetColor("_EmissionColor", s.PUBLIC_GetColor());
    }
    /// <summary>
    /// Fluid opacity depends on fog visibility, so it is recomputed after every change.
    /// </summary>
    public void WEATHER_ChangeFogIntens(Slider s) {
        Effects_Manager.ss_EFFECT_GameVolumeFog.Visibility = s.value;
        WEATHER_RecompileFuildTransparency();
        MENU_BUTTON_PLAYSOUND(4);
    }
    public void WEATHER_ChangeFogColor(ColorPicker s) {
        Effects_Manager.ss_EFFECT_GameVolumeFog.FogMainColor = s.PUBLIC_GetColor();
    }
    /// <summary>
    /// Sets the fluid alpha target to fog visibility × 0.02, clamped to 0.2–0.8. For example, 25
    /// gives 0.5, 100 gives 0.8 and 5 gives 0.2. The target is always stored, but the alpha is
    /// written directly only when ENVIRO_CheckFluidValidation is false. Otherwise
    /// ENVIRO_CheckFluidBlend fades up to it.
    /// </summary>
    public void WEATHER_RecompileFuildTransparency() {
        Color c = Color.black;
        // Take Fluid Color [Raw]

        if (VR_Mode) {
            c = ss_MainPlayerTarget.GetComponent<SSFPro_ComposeFluid>().m_color;
        }
        else {
            c = ss_Camera_TargetCameraMain.GetComponent<SSFPro_ComposeFluid>().m_color;
        }
        // Range 
        float RangedCapture = Effects_Manager.ss_EFFECT_GameVolumeFog.Visibility;
        RangedCapture *= .02f;
        RangedCapture = Mathf.Clamp(RangedCapture, .2f, .8f);
        ss_WaterFluids_AlphaStorage = RangedCapture;
        if (!ENVIRO_CheckFluidValidation())
        {
            c.a = RangedCapture;
            if (VR_Mode)
            {
                ss_MainPlayerTarget.GetComponent<SSFPro_ComposeFluid>().m_color = c;
            }
            else
            {
                ss_Camera_TargetCameraMain.GetComponent<SSFPro_ComposeFluid>().m_color = c;
            }
        }
    }
    /// <summary>
    /// The slider name selects the cloud property, checked in order: "Intens", "Density", "Speed",
    /// "Height". A name matching none of them only plays the sound.
    /// </summary>
    public void WEATHER_ChangeClouds_MultipleSlider(Slider s) {
        if (s.name.Contains("Intens")) {
            Effects_Manager.ss_EFFECT_GameVolumeFog.NoiseIntensity = s.value;
        }
        else if (s.name.Contains("Density")) {
            Effects_Manager.ss_EFFECT_GameVolumeFog.Coverage = s.value;
        }
        else if (s.name.Contains("Speed")) {
            Effects_Manager.ss_EFFECT_GameVolumeFog.Speed = new Vector4(s.value, 0, 0, 0);
        }
        else if (s.name.Contains("Height")) {
            Effects_Manager.ss_EFFECT_GameVolumeFog.GradMin2 = s.value;
        }
        MENU_BUTTON_PLAYSOUND(4);
    }
    public void WEATHER_ChangeCloudsColor(ColorPicker s) {
        Effects_Manager.ss_EFFECT_GameVolumeFog._AmbientColor = s.PUBLIC_GetColor();
    }
    /// <summary>
    /// Weather codes: 0 snow (and a campaign task check), 1 rain with its audio, 20 a meteor at
    /// height 25 somewhere in the fog square with a random 0.2–1 scale, 21 a second meteor prefab
    /// at (0, 50, 0) followed by the ending. Any other value stops rain and snow. For example, at
    /// ground index 0, code 20 places the meteor within ±7.5 on x and z.
    /// </summary>
    public void WEATHER_EnableStorms(int index) {
        if (index == 0) {
            Effects_Manager.ss_WEATHER_Snowing.Play();
            Effects_Manager.ss_WEATHER_Raining.Stop();
            A_RainingAudio.enabled = false;
            SCENARIO_CheckForTask();
        }
        else if (index == 1) {
            Effects_Manager.ss_WEATHER_Snowing.Stop();
            Effects_Manager.ss_WEATHER_Raining.Play();
            A_RainingAudio.enabled = true;
        }
        else if (index == 20) {
            GameObject MET = Instantiate(Effects_Manager.ss_MeteorPrefab);
            MET.transform.position = new Vector3(Random.Range(-GameFogSizePerGround[SelectedTypeIndex] / 2, GameFogSizePerGround[SelectedTypeIndex] / 2), 25, Random.Range(-GameFogSizePerGround[SelectedTypeIndex] / 2, GameFogSizePerGround[SelectedTypeIndex] / 2));
            MET.transform.localScale = Vector3.one * Random.Range(.2f, 1f);
        }
        else if (index == 21) {
            GameObject MET = Instantiate(Effects_Manager.ss_MeteorPrefab2);
            MET.transform.position = new Vector3(0, 50, 0);
            StartCoroutine(End());
        }
        else {
            Effects_Manager.ss_WEATHER_Snowing.Stop();
            Effects_Manager.ss_WEATHER_Raining.Stop();
            A_RainingAudio.enabled = false;
        }

        MENU_BUTTON_PLAYSOUND(1);
    }
    /// <summary>
    /// Eight seconds after the second meteor, fades for 2 s into the credits scene.
    /// </summary>
    IEnumerator End() {
        yield return new WaitForSeconds(8);
        StartCoroutine(FadeDelay(2f, "Credits"));
        yield return null;
    }
    // LandControl
    public void TERRAIN_ChangeTerrainColor_Lower(ColorPicker c) {
        if (ss_TargetTerrain == null) {
            return;
        }
        ss_TargetTerrain.GetComponent<Renderer>().material.SetColor("_ColorMin", c.Result);
        TERRAIN_ShareColor();
    }
    /// <summary>
    /// Same as the lower colour, for the terrain's _ColorMax (sky) colour.
    /// </summary>
    public void TERRAIN_ChangeTerrainColor_Upper(ColorPicker c) {
        if (ss_TargetTerrain == null) {
            return;
        }
        ss_TargetTerrain.GetComponent<Renderer>().material.SetColor("_ColorMax", c.Result);
        TERRAIN_ShareColor();
    }
    void TERRAIN_ShareColor() {
        if (ss_TargetTerrain == null) {
            return;
        }
        ss_TargetTerrain.GetComponent<MDM_SculptingPro>().BrushParticle.GetComponent<Renderer>().material.SetColor("_ColorMin", ss_TargetTerrain.GetComponent<Renderer>().material.GetColor("_ColorMin"));
        ss_TargetTerrain.GetComponent<MDM_SculptingPro>().BrushParticle.GetComponent<Renderer>().material.SetColor("_ColorMax", ss_TargetTerrain.GetComponent<Renderer>().material.GetColor("_ColorMax"));
    }
    /// <summary>
    /// Sets the brush radius and shows the value with one decimal in the popup. For example, 12.345
    /// shows "12.3".
    /// </summary>
    public void TERRAIN_ChangeRadius(Slider s) {
        ss_TargetTerrain.SS_BrushSize = s.value;
        MENU_BUTTON_PLAYSOUND(4);
        DebugAlt("<size=15>" + s.value.ToString("0.0") + "</size>");
    }
    public void TERRAIN_ChangeStrength(Slider s) {
        ss_TargetTerrain.SS_BrushStrength = s.value;
        MENU_BUTTON_PLAYSOUND(4);
        DebugAlt("<size=15>" + s.value.ToString("0.0") + "</size>");
    }
    string originalRadius, originalStrength;
    /// <summary>
    /// The label's text is cached on the first call, and later calls write the cached text plus the
    /// current radius, so the value never piles up. For example, "Radius" becomes "Radius 12.3%".
    /// The cache is shared by all labels passed in.
    /// </summary>
    public void TERRAIN_GetRadius(Text t) {
        if (string.IsNullOrEmpty(originalRadius)) {
            originalRadius = t.text;
        }
        t.text = originalRadius + " " + ss_TargetTerrain.SS_BrushSize.ToString("0.0") + "%";
    }
    public void TERRAIN_GetStrength(Text t) {
        if (string.IsNullOrEmpty(originalStrength)) {
            originalStrength = t.text;
        }
        t.text = originalStrength + " " + ss_TargetTerrain.SS_BrushStrength.ToString("0.0") + "%";
    }
    /// <summary>
    /// Moves every water object to the slider height, keeping them level with the reference object
    /// 0.
    /// </summary>
    public void TERRAIN_WaterLevel(Slider Level) {
        foreach (GameObject gg in ss_WaterObjects) {
            gg.transform.position = new Vector3(gg.transform.position.x, Level.value, gg.transform.position.z);
        }
        MENU_BUTTON_PLAYSOUND(4);
    }
    /// <summary>
    /// Recolours every water object, keeping the current WaterDensity as alpha.
    /// </summary>
    public void TERRAIN_WaterColor(ColorPicker c) {
        foreach (GameObject gg in ss_WaterObjects) {
            gg.GetComponentInChildren<Renderer>().material.SetColor("_BaseColor", new Color(c.Result.r, c.Result.g, c.Result.b, WaterDensity));
        }
    }
    /// <summary>
    /// Changes only the alpha of every water object's colour and remembers it for later
    /// recolouring.
    /// </summary>
    public void TERRAIN_WaterDensity(Slider d) {
        WaterDensity = d.value;
        foreach (GameObject gg in ss_WaterObjects) {
            Color clrr = gg.GetComponentInChildren<Renderer>().material.GetColor("_BaseColor");
            gg.GetComponentInChildren<Renderer>().material.SetColor("_BaseColor", new Color(clrr.r, clrr.g, clrr.b, WaterDensity));
        }
        MENU_BUTTON_PLAYSOUND(4);
    }
    /// <summary>
    /// Deactivates every water object and then activates the one at index Water, so exactly one
    /// stays visible.
    /// </summary>
    public void TERRAIN_WaterType(int Water) {
        foreach (GameObject gg in ss_WaterObjects) {
            gg.SetActive(false);
        }
        ss_WaterObjects[Water].SetActive(true);
        MENU_BUTTON_PLAYSOUND(1);
    }
    public void VR_Options() {
        EssOptions.gameObject.SetActive(true);
    }
    /// <summary>
    /// Shows a short message in the platform's popup text and replays its animation, used for
    /// warnings and slider values.
    /// </summary>
    public void DebugAlt(string txt) {
        if (!VR_Mode) {
            DebugObj.text = txt;
            DebugObj.GetComponent<Animation>().Play();
        } else {
            DebugObjVR.text = txt;
            DebugObjVR.GetComponent<Animation>().Play();
        }
    }
}
