/*
 * Translates the game's UI from a text asset of key=value lines, and fades a logo overlay before
 * switching scenes. LANG_LoadLanguage reads the chosen language file in three consecutive sections
 * divided by marker lines. The first section holds UI labels, written into this component's Text
 * fields by reflection. The second holds warning strings and tutorial texts, and the third holds
 * scenario subtitles handed to the GameManager. Field names double as the keys in the file, so a
 * label and its VR, Oculus or copy twins are found by name, and the GameManager's subtitle and
 * tutorial lists are cleared and refilled on every call. LogoManager fades an overlay image on
 * timers and then loads a scene by build index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Valve.VR;
using VRTK;
using VRTK.UnityEventHelper;
using MD_Plugin;

public class LanguageManager : MonoBehaviour
{
    /// <summary>
    /// Indexed by the argument of LANG_LoadLanguage; each asset's name is also compared with
    /// LanguageExceptionsForSlimExtreme.
    /// </summary>
    public TextAsset[] LanguageFiles;
    public GameManager gmmngr;
    /// <summary>
    /// Language file names, matched exactly against TextAsset.name, whose selection switches every
    /// Text under CanvasForLanguageExceptions to FCenturyGothic.
    /// </summary>
    public string[] LanguageExceptionsForSlimExtreme;
    public GameObject[] CanvasForLanguageExceptions;
    public Font FCenturyGothic;
    public Text Subtitles_GM;
    public Text Subtitles_GM_VR;
    [Tooltip("0 = default english")]
    public int CurrentLanguage;
    public bool UseSubtitles = true;

    /// <summary>
    /// Filled from the second section of the language file, so each key there must equal one of
    /// these names exactly; SetValue on a static field ignores the instance it is given.
    /// </summary>
    public static string Warning_WorldNameMissing;
    public static string Warning_WorldNameInvalid;
    public static string Warning_WorldExists;
    public static string Warning_NoScenarioWorld;
    public static string Warning_NoMoreObjects;
    public static string Warning_NonVROptions;

    /// <summary>
    /// From here down each field name is a key in the language file. A key whose name plus VR is
    /// also a field fills both, e.g. Scenario=... also sets ScenarioVR.
    /// </summary>
    [Header("UI PC - MAIN GENERIC")]
    // text declaration
    public Text Scenario;
    public Text Explore;
    public Text Options;
    public Text Quit;
    public Text MPause;
    public Text MGodRest;
    public Text MResume;
    public Text MSaveWorld;
    public Text MOptions;
    public Text MHelp;
    public Text MBackMenu;
    public Text MQuit;
    public Text QSure;
    public Text QY;
    public Text QN;
    public Text QY2;
    public Text QN2;
    public Text QSure2;
    public Text Help_Pause;
    public Text Help_Controls;
    public Text Help_TerrainE;
    public Text Help_TerrainEC;
    public Text Help_TerrainEC2;
    public Text Help_ObjectsE;
    public Text Help_ObjectsEC;
    public Text Help_ObjectsEC2;
    public Text VideoSettings;
    public Text SoundSettings;
    public Text FullScreen;
    public Text Resolution;
    public Text OverallQuality;
    public Text CloudsQuality;
    public Text Shadows;
    public Text Antialiasing;
    public Text VSync;
    public Text PixelLightCount;
    public Text MasterVolume;
    public Text MusicVolume;
    public Text LanguageSettings;
    public Text Language;
    public Text Subtitles;
    public Text Revert;
    public Text Apply;
    public Text Close;
    public Text NewGame;
    public Text Continue;
    public Text Back;
    public Text Back1;
    public Text Back2;
    public Text Back3;
    public Text CreateWorld;
    public Text CreateWorld1;
    public Text LoadWorld;
    public Text WorldSize;
    public Text TerrainType;
    public Text StartingColors;
    public Text WorldName;
    public Text Planar;
    public Text Spatial;
    public Text Create;
    public Text TerrainEditor;
    public Text WeatherEditor;
    public Text ObjectsEditor;
    public Text UpperColor;
    public Text LowerColor;
    public Text WaterLevel;
    public Text WaterDensity;
    public Text WaterColor;
    public Text Type;
    public Text Stream;
    public Text Lake;
    public Text Sea;
    public Text BrushStrength;
    public Text BrushRadius;
    public Text EnableFluid;
    public Text DisableFluid;
    public Text FluidSpeed;
    public Text FluidSize;
    public Text FluidColor;
    public Text Size;
    public Text Rotation;
    public Text SunIntensity;
    public Text SunColor;
    public Text BackgroundColor;
    public Text FogIntensity;
    public Text FogColor;
    public Text CloudsIntensity;
    public Text CloudsDensity;
    public Text CloudsSpeed;
    public Text CloudsHeight;
    public Text CloudsColor;
    public Text SunRotation;


    /// <summary>
    /// Outside VR mode a HelpVR_ key fills only the field of its own name, because none of these
    /// fields has a VR-suffixed twin.
    /// </summary>
    [Header("UI VR")]
    // UI VR text declaration
    public Text HelpVR_BasicsTitleDOUBLE;
    public Text HelpVR_TerrainTitleDOUBLE;
    public Text HelpVR_ObjectsTitleDOUBLE;
    public Text HelpVR_BasicsTitleDOUBLEc;
    public Text HelpVR_TerrainTitleDOUBLEc;
    public Text HelpVR_ObjectsTitleDOUBLEc;
    public Text HelpVR_BasicsTitleDOUBLE_Oculus;
    public Text HelpVR_TerrainTitleDOUBLE_Oculus;
    public Text HelpVR_ObjectsTitleDOUBLE_Oculus;
    public Text HelpVR_BasicsTitleDOUBLEc_Oculus;
    public Text HelpVR_TerrainTitleDOUBLEc_Oculus;
    public Text HelpVR_ObjectsTitleDOUBLEc_Oculus;
    public Text HelpVR_Basics_C1;
    public Text HelpVR_Basics_C2;
    public Text HelpVR_Basics_C3;
    public Text HelpVR_Basics_C4;
    public Text HelpVR_Basics_C1_Oculus;
    public Text HelpVR_Basics_C2_Oculus;
    public Text HelpVR_Basics_C3_Oculus;
    public Text HelpVR_Basics_C4_Oculus;
    public Text HelpVR_Terrain_C1;
    public Text HelpVR_Terrain_C2;
    public Text HelpVR_Terrain_C3;
    public Text HelpVR_Terrain_C4;
    public Text HelpVR_Terrain_C1_Oculus;
    public Text HelpVR_Terrain_C2_Oculus;
    public Text HelpVR_Terrain_C3_Oculus;
    public Text HelpVR_Terrain_C4_Oculus;
    public Text HelpVR_Objects_C1;
    public Text HelpVR_Objects_C2;
    public Text HelpVR_Objects_C3;
    public Text HelpVR_Objects_C4;
    public Text HelpVR_Objects_C1_Oculus;
    public Text HelpVR_Objects_C2_Oculus;
    public Text HelpVR_Objects_C3_Oculus;
    public Text HelpVR_Objects_C4_Oculus;
    public Text ScenarioVR;
    public Text ExploreVR;
    public Text OptionsVR;
    public Text QuitVR;
    public Text MPauseVR;
    public Text MGodRestVR;
    public Text MResumeVR;
    public Text MSaveWorldVR;
    public Text MOptionsVR;
    public Text MHelpVR;
    public Text MBackMenuVR;
    public Text MQuitVR;
    public Text NewGameVR;
    public Text ContinueVR;
    public Text BackVR;
    public Text Back1VR;
    public Text Back2VR;
    public Text Back3VR;
    public Text CreateWorldVR;
    public Text CreateWorld1VR;
    public Text LoadWorldVR;
    public Text WorldSizeVR;
    public Text TerrainTypeVR;
    public Text StartingColorsVR;
    public Text WorldNameVR;
    public Text PlanarVR;
    public Text SpatialVR;
    public Text CreateVR;
    public Text TerrainEditorVR;
    public Text WeatherEditorVR;
    public Text ObjectsEditorVR;
    public Text UpperColorVR;
    public Text LowerColorVR;
    public Text WaterLevelVR;
    public Text WaterDensityVR;
    public Text WaterColorVR;
    public Text TypeVR;
    public Text StreamVR;
    public Text LakeVR;
    public Text SeaVR;
    public Text BrushStrengthVR;
    public Text BrushRadiusVR;
    public Text EnableFluidVR;
    public Text DisableFluidVR;
    public Text FluidSpeedVR;
    public Text FluidSizeVR;
    public Text FluidColorVR;
    public Text SizeVR;
    public Text RotationVR;
    public Text SunIntensityVR;
    public Text SunColorVR;
    public Text BackgroundColorVR;
    public Text FogIntensityVR;
    public Text FogColorVR;
    public Text CloudsIntensityVR;
    public Text CloudsDensityVR;
    public Text CloudsSpeedVR;
    public Text CloudsHeightVR;
    public Text CloudsColorVR;
    public Text SunRotationVR;

    /// <summary>
    /// An index outside LanguageFiles throws at the first line, before anything changes. All three
    /// sections are read from one shared split and the running index val, so moving a marker shifts
    /// where the later sections start.
    /// </summary>
    public void LANG_LoadLanguage(int index)
    {
        Debug.Log(LanguageFiles[index].name);
        // Inactive children are included through GetComponentsInChildren(true); the object named
        // MainGameTitle keeps its font.
        foreach (string s in LanguageExceptionsForSlimExtreme)
        {
            if (s == LanguageFiles[index].name)
            {
                foreach (GameObject g in CanvasForLanguageExceptions)
                {
                    foreach (Text t in g.GetComponentsInChildren<Text>(true))
                    {
                        if (t.name != "MainGameTitle")
                        {
                            t.font = FCenturyGothic;
                        }
                    }
                }

            }
        }
        // Cleared first so each call replaces, rather than appends to, the previous language's
        // subtitles and tutorial texts.
        gmmngr.ScenarioStorySubtitles.Clear();
        gmmngr.TutorialInfo_Manager.UI_TutorialTexts_Translated.Clear();
        // Splitting on each character of Environment.NewLine means a \r\n break also yields an
        // empty entry; such entries hold no '=' and add nothing, but they still count in val.
        string[] list = LanguageFiles[index].text.Split(Environment.NewLine.ToCharArray());
        List<string> result = new List<string>();
        // Every line before the BREAK LINE marker increments val and the marker itself does not,
        // so val ends as the marker's index and the next pass resumes there.
        int val = 0;
        foreach (string l in list)
        {
            if (l.StartsWith("//"))
            {
                val++;
            }
            else
            {
                if (l.Contains("="))
                {
                    // Stored as key;value; with the line's last character dropped, e.g. Quit=Quit;
                    // gives key length 4, start 5 and length 10 - 4 - 2 = 4, so Quit;Quit;. Only
                    // the first '=' splits the key off, a ';' inside a value cuts it short when
                    // split later, and a line ending right at '=' makes Substring throw.
                    result.Add(l.Split('=')[0] + ";" + l.Substring(l.Split('=')[0].Length + 1, l.Length - l.Split('=')[0].Length - 2) + ";");
                }
                if (l.Contains("-------------------------BREAK LINE-------------------------"))
                {
                    break;
                }
                val++;
            }
        }
        foreach (string r in result)
        {
            try
            {
                // The key must match a public field name exactly. GetField returns null for an
                // unknown key, GetValue then throws, and the catch skips that entry.
                Text t = GetType().GetField(r.Split(';')[0]).GetValue(this) as Text;
                // Keys naming a field that is not a Text, such as the static warning strings, give
                // null here and are skipped without an error.
                if (t != null)
                {
                    // In VR mode a HelpVR_ key also fills its _Oculus twin, and DOUBLE titles also
                    // fill the "c" copies. Every such key needs all of those fields or the rest of
                    // the entry is skipped.
                    if (r.Split(';')[0].Contains("HelpVR_") && gmmngr.VR_Mode)
                    {
                        t.GetType().GetProperty("text").SetValue(t, r.Split(';')[1], null);
                        Text o = GetType().GetField(r.Split(';')[0] + "_Oculus").GetValue(this) as Text;
                        o.GetType().GetProperty("text").SetValue(o, r.Split(';')[1], null);
                        if (r.Split(';')[0].Contains("DOUBLE"))
                        {
                            t = GetType().GetField(r.Split(';')[0] + "c").GetValue(this) as Text;
                            t.GetType().GetProperty("text").SetValue(t, r.Split(';')[1], null);
                            o = GetType().GetField(r.Split(';')[0] + "c_Oculus").GetValue(this) as Text;
                            o.GetType().GetProperty("text").SetValue(o, r.Split(';')[1], null);
                        }
                    }
                    else
                    {
                        t.GetType().GetProperty("text").SetValue(t, r.Split(';')[1], null);
                        // GetField returns null when no VR twin exists, so such a label is set
                        // only once.
                        if (GetType().GetField(r.Split(';')[0] + "VR") != null)
                        {
                            t = GetType().GetField(r.Split(';')[0] + "VR").GetValue(this) as Text;
                            t.GetType().GetProperty("text").SetValue(t, r.Split(';')[1], null);
                        }
                    }
                }
            }
            catch
            {
                // A failure skips only the rest of this entry; texts already assigned from it,
                // such as the base field before a missing _Oculus twin, stay set.
                Debug.LogError("Error while translating. Full: " + r);
                continue;
            }
        }

        result.Clear();
        // The second section runs from the BREAK LINE marker up to the SCENARIO STARTS HERE marker
        // with the same key;value; encoding, and val again ends at the stop marker's index.
        for (int i = val; i < list.Length; i++)
        {
            string l = list[i];
            if (l.StartsWith("//"))
            {
                val++;
            }
            else
            {
                if (l.Contains("="))
                {
                    result.Add(l.Split('=')[0] + ";" + l.Substring(l.Split('=')[0].Length + 1, l.Length - l.Split('=')[0].Length - 2) + ";");
                }
                if (l.Contains("-------------------------SCENARIO STARTS HERE-------------------------"))
                {
                    break;
                }
                val++;
            }
        }

        foreach (string r in result)
        {
            // Tutorial texts are appended in file order; the rest of the key is not used.
            if (r.Split(';')[0].Contains("StoryTutorial"))
            {
                gmmngr.TutorialInfo_Manager.UI_TutorialTexts_Translated.Add(r.Split(';')[1]);
            }
            else
            {
                // Every other key must name a string field. This loop has no catch, so an unknown
                // key (GetField returns null) or a field of another type throws and stops the rest
                // of the load, subtitles included.
                GetType().GetField(r.Split(';')[0]).SetValue(this, r.Split(';')[1]);
            }
        }

        //start read subtitles
        result.Clear();
        // Subtitles start at the SCENARIO STARTS HERE marker; val is still incremented here but is
        // not read after this loop.
        for (int i = val; i < list.Length; i++)
        {
            string l = list[i];
            if (l.StartsWith("//"))
            {
                val++;
            }
            else
            {
                if (l.Contains("."))
                {
                    int value = 0;
                    // A header is a number followed by a dot, e.g. 3.; its value is not used, so
                    // subtitle groups are added in file order. A line such as Hello. contains a
                    // dot but fails TryParse and is ignored.
                    if (Int32.TryParse(l.Replace(".", string.Empty), out value))
                    {
                        // The subtitle line is taken two entries after the header; when \r\n
                        // breaks are split into single characters, the entry in between is the
                        // empty one left by the break. The end-marker check below then tests this
                        // subtitle line, not the header.
                        i += 2;
                        l = list[i];
                        GameManager.ScenarioSubtitles m_s = new GameManager.ScenarioSubtitles();
                        string[] x = l.Split('|');
                        foreach (string d in x)
                        {
                            // Each '|' part is text*duration. For Hello world *3, cutpoint is 12,
                            // durr becomes 3 and the text length 14 - 1 - 2 = 11 gives Hello
                            // world, so one character before the '*' is dropped. A part without
                            // '*' (IndexOf gives -1) or with a non-integer duration throws.
                            int cutpoint = d.IndexOf('*');
                            string durr = d.Substring(cutpoint, d.Length - cutpoint);
                            durr = durr.Replace("*", string.Empty);
                            string text = d;
                            text = d.Substring(0, d.Length - durr.Length - 2);
                            GameManager.ScenarioSubtitles.ScenarioSubtitleCategory category = new GameManager.ScenarioSubtitles.ScenarioSubtitleCategory();
                            category.Duration = int.Parse(durr);
                            category.Line = text;

                            m_s.SubCategory.Add(category);
                        }
                        // One ScenarioSubtitles per numbered header, holding its parts in the
                        // order written.
                        gmmngr.ScenarioStorySubtitles.Add(m_s);
                    }
                }
                if (l.Contains("-------------------------SCENARIO ENDS HERE-------------------------"))
                {
                    break;
                }
            }
        }
        //end read subtitles
    }
}

 /// <summary>
 /// With LoadIn set, the overlay fades from opaque over about 2 seconds, then WaitDuration passes,
 /// then it fades to opaque over about 2 seconds and SceneToLoad is loaded; without LoadIn the
 /// first fade is skipped.
 /// </summary>
 public class LogoManager : MonoBehaviour
{
    public Image fader;
    public bool LoadIn;
    public int SceneToLoad;
    public float WaitDuration = 2;

    private void Start()
    {
        if (LoadIn)
        {
            StartCoroutine(delayIn());
        }
        else
        {
            StartCoroutine(delay(WaitDuration));
        }
    }

    /// <summary>
    /// Alpha falls by 0.5 per second from 1, so the overlay clears in about 2 seconds; the fade-out
    /// coroutine is started from inside the loop on the frame alpha reaches 0.
    /// </summary>
    IEnumerator delayIn()
    {
        float a;
        a = 1;
        while (a > 0)
        {
            Color c = fader.color;
            a -= 0.5f * Time.deltaTime;
            c.a = a;
            fader.color = c;
            if (a <= 0)
            {
                StartCoroutine(delay(WaitDuration));
            }
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// After dur seconds the alpha restarts at 0, whatever the overlay showed during the wait, and
    /// rises by 0.5 per second; once it reaches 1, about 2 seconds later, the scene with build
    /// index SceneToLoad is requested.
    /// </summary>
    IEnumerator delay(float dur)
    {
        yield return new WaitForSeconds(dur);
        float a;
        a = 0;
        while (a < 1.1f)
        {
            Color c = fader.color;
            a += 0.5f * Time.deltaTime;
            c.a = a;
            fader.color = c;
            if (a >= 1f)
            {
                SceneManager.LoadScene(SceneToLoad);
            }
            yield return null;
        }
        yield return null;
    }
}
