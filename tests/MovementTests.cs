/*
 * Exercises EssKIT_Movement on the scene's Player and on standalone rigs built in code, along with
 * the camera and hotkeys. Rig builds a disabled object with the given body component and adds the
 * movement component. It lets the caller set fields and only then activates the object, so the
 * component's start-up code sees the configured values. Key tests read bindings both from the
 * options manager and from raw name=key arrays.
 */
using Essential_Kit;
using UnityEngine;
using Xunit;
using static Essential_Kit.EssKIT_Movement;

public class MovementTests : GameTest
{
    static Transform Player { get { return Find("Player").transform; } }

    // A movement rig as a scene would place it: fields set before it wakes.
    static EssKIT_Movement Rig(System.Action<EssKIT_Movement> setup, System.Type body)
    {
        // Passing the body type to the GameObject constructor adds the Rigidbody or
        // CharacterController before the movement component.
        var go = new GameObject("Rig", body);
        // Unity defers Awake of a component added to an inactive object until the object is
        // activated, which gives the setup callback its chance to run first.
        go.SetActive(false);
        var m = go.AddComponent<EssKIT_Movement>();
        setup(m);
        go.SetActive(true);
        return m;
    }

    [Fact]
    public void PcRigFliesWithTheOptionKeysAndMakesMovementSound()
    {
        CreateWorld("Foo");
        var start = Player.position;
        var sound = Manager.A_MovementSound;
        Run("hold w", "wait 1");
        // While flying, the movement sound plays at full volume.
        Assert.True(sound.volume >= 1);
        Run("release w", "hold space", "wait 0.5", "release space", "hold a", "hold c", "wait 0.4", "release a", "release c", "wait 1");
        var moved = Player.position - start;
        // About 5 units of z come from the one-second w hold. The small rise comes from holding
        // space for 0.5 s, and the negative x from the 0.4 s a and c hold.
        Assert.InRange(moved.z, 4.9f, 5.3f);
        Assert.InRange(moved.y, 0.3f, 0.5f);
        Assert.InRange(moved.x, -2.4f, -2f);
        // Once the player stops, the movement sound has fallen silent.
        Assert.True(sound.volume <= 0);
        // Flying toward a direction object goes the way that object faces.
        var move = Player.GetComponent<EssKIT_Movement>();
        move.MoveToDirection = _MoveToDirection.Object;
        move.MoveToDirectionObject = new GameObject("Facing").transform;
        // A yaw of 90 degrees faces +x, so forward input moves along x.
        move.MoveToDirectionObject.eulerAngles = new Vector3(0, 90, 0);
        start = Player.position;
        Run("hold w", "wait 0.5", "release w", "wait 1");
        Assert.InRange(Player.position.x - start.x, 2, 3);
        // xUnit rounds both values to one decimal place before comparing.
        Assert.Equal(start.z, Player.position.z, 1);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void CameraTurnsWithMiddleMouseOrbitModeAndHotkeys()
    {
        StartMenu();
        Run("click Canvas/MENU/Main/Campaign", "click Canvas/MENU/Scenario/NewGame", "wait 3", "mouse 960 540", "hold mouse 2", "mouse 1060 540",
            "wait 0.1", "release mouse 2", "mouse 1160 540");
        var cam = Find("Main Camera").transform;
        // 100 pixels of drag with the middle button held turn the camera and player by 30 degrees.
        // The next 100 pixels, moved after release, add nothing.
        Assert.Equal(30, cam.eulerAngles.y, 1);
        Assert.Equal(30, Player.eulerAngles.y, 1);

        // With v held, F2 hides the cursor and F3 toggles the canvas. The second F3 brings the
        // canvas back, and F4 switches to orbit mode, which disables the camera script.
        Run("hold v", "press f2");
        Assert.False(Cursor.visible);
        Run("press f3");
        Assert.False(Find("Canvas").activeSelf);
        Run("press f3", "press f4", "release v", "scroll 30", "wait 1");
        Assert.True(Find("Canvas").activeSelf);
        Assert.False(cam.GetComponent<EssKIT_Camera>().enabled);
        var p = Player.position;   // orbits the world centre at 30 degrees a second, the camera on the centre
        Assert.Equal(12, new Vector2(p.x, p.z).magnitude, 1);
        Assert.InRange(p.x, -7, -5);
        // Less than one degree between the camera's forward and the direction back to the origin
        // means it looks at the world centre.
        Assert.True(Vector3.Angle(cam.forward, -cam.position) < 1);

        var fog = Manager.Effects_Manager.ss_EFFECT_GameVolumeFog;
        var terrain = Find<Renderer>("Terrain").material;
        float noise = fog.NoiseIntensity, visibility = fog.Visibility, red = terrain.GetColor("_ColorMin").r;
        Run("hold h", "hold k", "hold u", "press p", "wait 0.5", "release h", "release k", "release u");
        Assert.True(fog.NoiseIntensity > noise);
        // Half a second with these keys held raises fog visibility by 14 to 18, and P hides the
        // brush sphere.
        Assert.InRange(fog.Visibility - visibility, 14, 18);
        Assert.True(terrain.GetColor("_ColorMin").r > red);
        Assert.False(Find("Brush/Sphere").activeSelf);
        // The opposite keys, held for the same half second, bring the fog and the terrain colour
        // back to where they started, and P shows the brush again.
        Run("hold j", "hold l", "hold y", "press p", "wait 0.5", "release j", "release l", "release y");
        Assert.Equal(noise, fog.NoiseIntensity, 4);
        Assert.Equal(visibility, fog.Visibility, 0);
        Assert.Equal(red, terrain.GetColor("_ColorMin").r, 1);
        Assert.True(Find("Brush/Sphere").activeSelf);
        // v with F4 leaves orbit mode and enables the camera script again.
        Run("hold v", "press f4");
        Assert.True(cam.GetComponent<EssKIT_Camera>().enabled);
        Run("press f1");   // completes the campaign level
        Assert.True(Find("Canvas/Tutorial1").activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void RigidbodyRigMovesJumpsFromTheGroundAndRotatesByKeysTargetOrCursor()
    {
        StartMenu();
        var floor = new GameObject("Floor", typeof(BoxCollider));
        floor.GetComponent<BoxCollider>().size = new Vector3(40, 1, 40);
        // The 1-unit-thick box centred at y = -0.5 puts its top face at y = 0.
        floor.transform.position = new Vector3(0, -0.5f, 0);
        var rig = Rig(m =>
        {
            m.MovementType = _MovementType.RigidbodyController;
            m.RotationManager.RotationType = _RotationManager._RotationType.Keys;
            m.RotationManager.RotationSpeed = 90;
        }, typeof(Rigidbody));
        var t = rig.transform;
        var body = rig.GetComponent<Rigidbody>();
        t.position = new Vector3(0, 0.5f, 0);
        Run("wait 0.5", "hold d", "wait 1", "release d");
        Assert.InRange(t.position.x, 5, 5.2f);   // 51 frames held
        // 51 frames of 0.02 s make 1.02 s, so 90 degrees a second gives 91.8 degrees. The 5 to 5.2
        // units of x likewise come to about 0.1 per frame.
        Assert.Equal(91.8, t.eulerAngles.y, 1);

        Run("press space", "wait 0.3");
        // Three tenths of a second after the jump, the rig is between 1.1 and 1.6 units up.
        Assert.InRange(t.position.y, 1.1f, 1.6f);
        var rising = body.velocity.y;
        Run("press space");   // more than a unit above the ground: no second jump
        Assert.True(body.velocity.y < rising);
        Run("wait 1.5");
        // Gravity brings the rig back down onto the floor's top face.
        Assert.InRange(t.position.y, -0.01f, 0.05f);

        var r = rig.RotationManager;
        r.RotationType = _RotationManager._RotationType.TargetObject;
        r.Target = new GameObject("Target").transform;
        r.Target.position = t.position + new Vector3(0, 0, 10);
        r.RotationSpeed = 50;   // a lerp factor of 1 per frame
        Run("wait 0.1");
        Assert.Equal(180, t.eulerAngles.y, 0);   // faces away from the target
        r.Reversed = true;
        Run("wait 0.1");
        // DeltaAngle maps 360 to 0, so either form of a zero yaw passes.
        Assert.Equal(0, Mathf.DeltaAngle(0, t.eulerAngles.y), 0);
        r.UseCursorAsTarget = true;
        var s = Camera.main.WorldToScreenPoint(t.position);
        // Invariant formatting keeps a decimal point in the coordinates whatever the culture. The
        // cursor sits 200 pixels straight above the rig on screen.
        Run(System.FormattableString.Invariant($"mouse {s.x} {s.y + 200}"), "wait 0.1");
        // Aiming at the cursor turns the rig about its z axis by 90 degrees.
        Assert.Equal(90, t.eulerAngles.z, 0);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void KeyLookupsAndRefreshControlsWithAndWithoutPrefs()
    {
        StartMenu();
        Assert.Equal("space", Manager.EssOptions.Action__OPTIONS_GetKey("Jump"));
        Assert.Equal("a", Manager.EssOptions.Action__OPTIONS_GetKey("Fly"));
        Assert.Equal("k", EssKIT_Options.Action__OPTIONS_GetKey("Jump", new[] { "Forward=w", "Jump=k" }));
        // Only the first = splits the entry, so Forward== yields the key =.
        Assert.Equal("=", EssKIT_Options.Action__OPTIONS_GetKey("Forward", new[] { "Forward==" }));
        Assert.Equal("", EssKIT_Options.Action__OPTIONS_GetKey("Jump", new[] { "Forward=w" }));
        // An entry without = ahead of the match yields an empty result, even though a later entry
        // matches.
        Assert.Equal("", EssKIT_Options.Action__OPTIONS_GetKey("Jump", new[] { "junk", "Jump=k" }));

        PlayerPrefs.DeleteKey("GAME.KeyboardSettings");
        var rig = Rig(m =>
        {
            m.InputKeyboard.LoadInputFromOptionsRegistry = true;
            m.RotationManager.RotationType = _RotationManager._RotationType.Keys;
            m.RotationManager.KeyFromOptionsRegistry = true;
        }, typeof(CharacterController));
        var keys = rig.InputKeyboard;
        Assert.Equal("GAME.KeyboardSettings=Forward", keys.ForwardCustom);   // no prefs: kept as written
        PlayerPrefs.SetString("GAME.KeyboardSettings", "Forward=i,Right=l,Jump=u,Down=o,");
        // Each resolved field takes the key stored under its name. Back is missing from the prefs,
        // so it keeps its reference string.
        rig.Action__RefreshControls();
        Assert.Equal("i l GAME.KeyboardSettings=Back u GAME.KeyboardSettings=Down",   // Down only in free flight
            string.Join(" ", keys.ForwardCustom, keys.RightCustom, keys.BackCustom, keys.JumpCustom, keys.DownCustom));
        // The rotation's right key is resolved from the same prefs as the movement's.
        Assert.Equal("l", rig.RotationManager.RightKeyCustom);
        PlayerPrefs.SetString("GAME.KeyboardSettings", "Forward=t,Right=r,");
        rig.Action__RefreshControls();   // movement keys come again from their stored names; rotation keys are already resolved
        // Forward follows the new prefs to t. Jump keeps u, and the rotation key keeps l although
        // the prefs now map Right to r.
        Assert.Equal("t u l", string.Join(" ", keys.ForwardCustom, keys.JumpCustom, rig.RotationManager.RightKeyCustom));
        Assert.Empty(Host.Exceptions);
    }
}
