using System.Linq;
using MD_Plugin;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Starts in VR with the Vive rig; a test that needs the Oculus rig or the PC starts again.</summary>
public class VrTests : GameTest
{
    public VrTests() : base("vive") { }

    static GameManager.VR_Config C { get { return Manager.VRConfig; } }
    static Transform Right { get { return Game.Oculus ? C.Right_Controller_OCULUS : C.Right_Controller_VIVE; } }
    static string V { get { return (Game.Oculus ? "OculusRig" : "ViveRig") + "/LeftController/CanvasPos/VRGame/"; } }
    static GenericObject[] Rocks() { return Object.FindObjectsOfType<GenericObject>().Where(g => g.gg_Name == "Rock").ToArray(); }
    static void Near(Vector3 e, Vector3 a) { Assert.True((e - a).magnitude < 0.05f, "expected " + e + ", was " + a); }
    void Menu(string vr, params string[] clicks) { if (vr == "oculus") Game.Setup(Data, true, true); StartMenu(); Run(clicks.Select(c => "click VRMenu/MENU/" + c).ToArray()); }

    [Theory, InlineData("vive"), InlineData("oculus")]
    public void ControllersPlaceSelectCopyResizeSculptAndRecenter(string vr)
    {
        Menu(vr, "Main/Explore", "Explore/New");
        Run("set VRMenu/MENU/CreateNew/NameField w", "click VRMenu/MENU/CreateNew/Create", "wait 3");
        // The Vive pad acts while pressed, the Oculus stick at once.
        System.Func<string, string> pad = side => vr == "vive" ? "vr " + side + " pad hold" : "wait 0.02";
        // Trigger down on a catalogue button spawns the object; held, it carries it to where the laser meets the ground.
        Right.LookAt(new Vector3(0, 0, 2));
        Run("click " + V + "GAME/Editors/Objects", "click " + V + "GAME/ObjectsPanel/Categories/Props", "vr right trigger hold", "click " + V + "GAME/ObjectsPanel/Catalogue/Props/Props_Rock",
            "wait 1", "vr right trigger release", "wait 0.2");
        Near(new Vector3(0, 0, 2), Rocks().Single().transform.position);
        Near(new Vector3(0, 0, 2), C.VR_Line.GetPosition(1));
        // A second press deselects; trigger held on it selects and drags it; grip (Oculus One) copies it, the copy follows the laser.
        Run("vr right trigger press", "vr right trigger hold", "wait 0.2", "vr right grip press");
        Right.LookAt(new Vector3(2, 0, 2));
        Run("wait 1", "vr right trigger release", "wait 0.2");
        Assert.Equal(2, Rocks().Length);
        var copy = Manager.Selected_GameObject;
        Near(new Vector3(2, 0, 2), copy.transform.position);
        Assert.Equal("Rock\n<size=11>Props</size>", Text(V + "GAME/Inspector/ObjName"));
        // The right pad up (Oculus stick) grows it from the size its VR inspector slider gave it, and that slider follows; right turns it.
        Run("set " + V + "GAME/Inspector/SizeSlider 2", pad("right"), "vr right stick 1 1", "wait 0.1", "vr right stick 0 0");
        Assert.InRange(copy.transform.localScale.x, 2.4f, 2.7f);
        Assert.Equal(copy.transform.localScale.x, Find<Slider>(V + "GAME/Inspector/SizeSlider").value, 3);
        Assert.InRange(copy.transform.eulerAngles.y, 13, 18);
        // Terrain editor: the left pad (Oculus stick) right and up widen and strengthen the brush.
        Run("click " + V + "GAME/Editors/Terrain", pad("left"), "vr left stick 1 1", "wait 0.5", "vr left stick 0 0");
        var brush = Object.FindObjectOfType<MDM_SculptingPro>();
        Assert.InRange(brush.SS_BrushSize, 64, 67);
        Assert.InRange(brush.SS_BrushStrength, 4.3f, 4.7f);
        Assert.Equal(brush.SS_BrushSize, Find<Slider>(V + "GAME/TerrainPanel/RadiusSlider").value);
        // Watch hides the editors; the left menu (Oculus left Two) brings them back on the VR panel, then opens the game menu.
        Run("click " + V + "GAME/Editors/Watch", "vr left menu press");
        Assert.Equal("InGame_WatchModeDisable", Find<Animation>(V + "GAME").Played.Last());
        Run("vr left menu press");
        Assert.True(Find(V + "GameMenu").activeSelf);
        Assert.False(Find(V + "GAME").activeSelf);
        // Right menu (Oculus right Two) brings the rig under the head, turned the way it looks.
        var head = Game.Oculus ? C.Head_OCULUS : C.Head_VIVE;
        head.localPosition = new Vector3(1, 1.6f, 0);
        head.localRotation = Quaternion.Euler(0, 90, 0);
        Run("vr right menu press", "wait 15");
        Near(new Vector3(1, 0, -3), head.root.position);
        Assert.Equal(90, head.root.eulerAngles.y, 1);
        Assert.Empty(Host.Exceptions);
    }

    [Theory, InlineData("vive"), InlineData("oculus")]
    public void StartsIntoTheVrMenuWithTheRig(string vr)
    {
        Menu(vr);
        Assert.True(Find("VRMenu/MENU/Main").activeInHierarchy);
        Assert.False(Find("Canvas").activeSelf);
        Assert.Null(Find("Player"));
        Assert.False(Find(V.TrimEnd('/')).activeSelf); // the game panel waits on the left controller
        Assert.NotNull(Find(V.Split('/')[0] + "/Head/VRHead/Alert"));
        Assert.Equal(vr == "oculus", Find(V.Split('/')[0] + "/RightController/HelperParent/RightHandHelpers/EObj/OculusHelpers").activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void VrKeyboardBallPickerLaserAndOptionsInTheMenu()
    {
        Menu("vive", "Main/Options");
        Assert.True(Find("VRAnchors/OptionsPos_Menu/Options").activeSelf);
        Run("click VRMenu/MENU/Main/Explore", "click VRMenu/MENU/Explore/New", "click VRMenu/MENU/CreateNew/NameField", "click VRKeyboard/m", "set VRKeyboard/Shift on", "click VRKeyboard/a", "click VRKeyboard/Backspace", "click VRKeyboard/x", "click VRKeyboard/OK", "wait 0.1");
        Assert.Equal("mX", Manager.UI_Manager.WorldName_VR.text);
        Assert.True(Find("VRKeyboard").activeSelf); // hiding plays first
        Run("wait 0.1");
        Assert.False(Find("VRKeyboard").activeSelf);
        // The laser ends on the ball; the trigger picks the pixel under it (u 0.8, v 0.3 of an 8x8 texture).
        var at = Find("VRMenu/MENU/CreateNew/GroundBall").transform.TransformPoint(new Vector3(0.3f, 0, -0.2f));
        Right.LookAt(at);
        Run("vr right trigger hold");
        var pixel = new Color(6 / 7f, 2 / 7f, 1 / 7f, 1);
        Assert.True(pixel == Find<ColorPicker>("VRMenu/MENU/CreateNew/GroundColor").Result);
        Assert.True(Manager.VR_BallColorPicker.enabled);
        Assert.True(pixel == Manager.VR_BallColorPicker.material.color);
        Near(at, C.VR_Line.GetPosition(1));
        Assert.Equal(0.13f, C.VR_Line.widthMultiplier);
        Right.LookAt(Right.position + Vector3.up);
        Run("vr right trigger release");
        Assert.False(Manager.VR_BallColorPicker.enabled);
        Near(Right.position + Vector3.up * 20, C.VR_Line.GetPosition(1));
        Assert.Equal(0.02f, C.VR_Line.widthMultiplier);
        Run("click VRMenu/MENU/CreateNew/Create", "wait 3");
        Assert.True(pixel == Object.FindObjectOfType<MDM_SculptingPro>().GetComponent<Renderer>().material.GetColor("_ColorMin"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void WorkshopListsWorldsButTheCampaignAndHandsOneToTheUploadPanel()
    {
        const string W = "VRAnchors/WorkshopPos_Menu/Workshop/";   // where the VR menu shows it
        StartMenu();
        foreach (var name in new[] { "Isle.2", "%Scenario%" }) System.IO.Directory.CreateDirectory(Data + "/Data/" + name);
        System.IO.File.WriteAllBytes(Data + "/Data/Isle.2/Isle.2_Shot.jpg", new Texture2D(64, 32).EncodeToJPG());
        Run("click VRMenu/MENU/Main/Workshop", "click VRMenu/MENU/Main/Workshop");
        Assert.Equal(new[] { "Isle.2" }, Find(W + "Items").GetComponentsInChildren<Text>().Select(t => t.text));
        Run("click " + W + "Items/Isle.2/Load");
        var upload = Find<LapinerTools.Steam.UI.SteamWorkshopUIUpload>(W + "Upload");
        Assert.True(upload.gameObject.activeSelf);
        Assert.Equal(Data + "/Data/Isle.2", upload.IconPath);
        Assert.Equal(64, upload.Icon.width);
        Assert.Same(upload.Icon, Find<RawImage>(W + "Upload/IconRect/RawImage").texture);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AlertsShowOnTheVrOrPcText()
    {
        foreach (var vr in new[] { true, false })
        {
            if (!vr) Game.Setup(Data);
            StartMenu();
            Run(new[] { "Main/Explore", "Explore/New", "CreateNew/Create" }.Select(c => "click " + (vr ? "VRMenu" : "Canvas") + "/MENU/" + c).ToArray());
            var (shown, quiet) = vr ? (Manager.DebugObjVR, Manager.DebugObj) : (Manager.DebugObj, Manager.DebugObjVR);
            Assert.Equal(LanguageManager.Warning_WorldNameMissing, shown.text);
            Assert.Single(shown.GetComponent<Animation>().Played);
            Assert.Equal("", quiet.text);
            Assert.Contains("Alert: \"" + shown.text + "\"", Commands.ScreenText());   // `show` prints the head canvas too
        }
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void LaserBeamLengthFollowsTheRaycastAndTheCanvas()
    {
        StartMenu();
        var beam = new GameObject("Pointer").AddComponent<CurvedUI.CurvedUILaserBeam>();
        beam.transform.position = Vector3.up * 50;
        var scaled = new GameObject("Beam").transform;
        foreach (var (f, v) in new (string, object)[] { ("LaserBeamTransform", scaled), ("LaserBeamDot", new GameObject("Dot").transform), ("hideWhenNotAimingAtCanvas", true) })
            beam.GetType().GetField(f, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(beam, v);
        var canvas = new GameObject("Panel", typeof(Canvas), typeof(CurvedUI.CurvedUISettings), typeof(BoxCollider));
        canvas.transform.position = new Vector3(0, 50, 5); // a unit box: its face 4.5 ahead
        var image = new GameObject("Image", typeof(RectTransform), typeof(Image));
        image.transform.SetParent(canvas.transform, false);
        System.Func<float> length = () => { Run("wait 0.02"); return scaled.localScale.z; };
        Assert.Equal(4.5f, length(), 3); // stops on the canvas where a graphic is drawn
        image.SetActive(false);
        Assert.Equal(10000, length()); // nothing drawn there: the full beam
        Object.DestroyImmediate(canvas.GetComponent<CurvedUI.CurvedUISettings>());
        Assert.Equal(0, length()); // not a canvas: hidden
        canvas.SetActive(false);
        Assert.Equal(0, length()); // nothing hit: hidden
        Assert.Empty(Host.Exceptions);
    }
}
