/*
 * Exercises the event-trigger component imported as E by building triggers in code and firing them
 * through keyboard, mouse, raycast, trigger and collision sources. Each test then checks the
 * effect of every action category on its target. Trigger is the single factory: it fills what a
 * scene would hold, applies the test's own settings last and only then activates the object, while
 * New makes bare targets. Effects outside the scene are read back from Host: opened addresses, log
 * lines, root objects, the active scene and exceptions. Unless a test turns it off, each trigger
 * ends inactive after acting, which several assertions rely on.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using E = Essential_Kit.EssKIT_EventTrigger;
using S = Essential_Kit.EssKIT_EventTrigger.etEventSectorInternal;
using Src = Essential_Kit.EssKIT_EventTrigger.etEventSelection_Internal;
using Act = Essential_Kit.EssKIT_EventTrigger.etEventSectorInternal.etEventActionCategoryInternal;

public class EventTriggerTests : GameTest
{
    /// <summary>
    /// n starts at 7, which SaveLoad saves and Custom adds to; s starts as "x", which Custom
    /// extends to "xyz".
    /// </summary>
    public class Holder : MonoBehaviour { public int n = 7; public float f; public string s = "x"; }

    // Placed as a scene holds it (the inspector leaves no list or section null, Awake sees the fields); keyboard ones fire
    // on K going down, or on the options key named by "File=Key".
    static E Trigger(Src src, Act act, Action<S> set = null, float x = 0, string key = null)
    {
        // Triggers start 3 up at z -15, with the x argument keeping each test's triggers apart
        // (20, 30, 50, 60, 70).
        var go = new GameObject("Trigger", typeof(BoxCollider));
        go.transform.position = new Vector3(x, 3, -15);
        go.SetActive(false);
        var t = go.AddComponent<E>();
        t.etEventSelection = src;
        // K is the key unless key is given; a given key sets the special-key flag and names the
        // options entry to read instead.
        t.etEventSelection_Mouse_Input = KeyCode.K;
        t.etEventSelection_Mouse_SpecialKeyInput = key != null;
        t.etEventSelection_Mouse_CustomSpecialInput = key;
        t.etEventType_Keyboard = E.etEventType_KeyboardInternal.KeyDown;
        // The array is empty rather than null, so a trigger acts alone until a test fills
        // etNextEventTriggers.
        t.etNextEventTriggers = new E[0];
        var e = t.etEventSector = new S { etEventActionCategory = act, etEvent_catDestroy_DestroyTargetObjects = new GameObject[0], etEvent_catActivation_ActivateTargetObjects = new GameObject[0],
            etEvent_catActivation_DeActivateTargetObjects = new GameObject[0], RigidbodyForEvent = new S.RigidbodyInternal(), etEvent_catUnityEvent_Event = new UnityEngine.Events.UnityEvent() };
        // These are the defaults: text goes to a UI Text, colour goes to a MeshRenderer, and the
        // colour is red, which the tests assert against.
        e.etEvent_catTEXT_Type = S.etEvent_catTEXT_TypeInternal.UIText;
        e.etEvent_catCOLOR_Type = S.etEvent_catCOLOR_TypeInternal.MeshRenderer;
        e.etEvent_catColor_ChangeToColor = Color.red;
        // set runs after the defaults, so it can replace any of them, such as the empty destroy
        // list.
        set?.Invoke(e);
        go.SetActive(true);
        return t;
    }
    /// <summary>
    /// Each call makes a separate object named O carrying a RectTransform, so no two components in
    /// a test share an object.
    /// </summary>
    static T New<T>() where T : Component { return new GameObject("O", typeof(RectTransform)).AddComponent<T>(); }

    [Fact]
    public void KeyPressRunsEachActionOnceThenDisablesTheTrigger()
    {
        StartMenu();
        var h = New<Holder>(); var text = New<Text>(); var image = New<Image>(); var mesh = New<MeshRenderer>(); var body = New<Rigidbody>(); var anim = New<Animation>();
        GameObject gone = new GameObject("D"), off = new GameObject("Off"), on = new GameObject("On"), snapped = new GameObject("Snapped");
        on.SetActive(false);
        var eased = new GameObject("Eased").transform;
        eased.position = new Vector3(3, 2, 1);   // as far from the origin as its target
        // This trigger stays enabled and is kept out of the triggers array; with a LerpSpeed of
        // 0.05, it is still expected at exactly (1, 2, 3) after the 0.1 s wait.
        Trigger(Src.Keyboard, Act.Transform, e => { e.etEvent_catTransform_TargetTransform = eased; e.etEvent_catTransform_MoveToLocation = new Vector3(1, 2, 3);
            e.etEvent_catTransform_EnableLinearInterpolation = true; e.etEvent_catTransform_LerpSpeed = 0.05f; }).etDisableEventTriggerAfterAction = false;
        // The options string maps Forward to k, so the first text trigger, keyed by
        // GAME.KeyboardSettings=Forward, fires on the same press as the triggers keyed to K.
        PlayerPrefs.SetString("GAME.KeyboardSettings", "Forward=k,");
        var tex = new Texture2D(4, 2);
        bool invoked = false;
        var triggers = new[]
        {
            Trigger(Src.Keyboard, Act.Text, e => { e.etTEXT_UIText = text; e.etTEXT_SourceText = "Hello"; }, 0, "GAME.KeyboardSettings=Forward"),
            Trigger(Src.Keyboard, Act.Image, e => { e.etIMAGE_SourceTexture = tex; e.etIMAGE_UIImage = image; }),
            Trigger(Src.Keyboard, Act.Color, e => e.etCOLOR_MRenderer = mesh),
            Trigger(Src.Keyboard, Act.Destroy, e => e.etEvent_catDestroy_DestroyTargetObjects = new[] { gone }),
            Trigger(Src.Keyboard, Act.Activation, e => { e.etEvent_catActivation_ActivateTargetObjects = new[] { on }; e.etEvent_catActivation_DeActivateTargetObjects = new[] { off }; }),
            Trigger(Src.Keyboard, Act.Transform, e => { e.etEvent_catTransform_TargetTransform = off.transform; e.etEvent_catTransform_MoveToLocation = new Vector3(1, 2, 3); }),
            // eased, but disabled right after: it lands at once
            Trigger(Src.Keyboard, Act.Transform, e => { e.etEvent_catTransform_TargetTransform = snapped.transform; e.etEvent_catTransform_MoveToLocation = new Vector3(4, 5, 6);
                e.etEvent_catTransform_EnableLinearInterpolation = true; }),
            // the triggered object is asked for, but a key sends none: the prefab is copied
            Trigger(Src.Keyboard, Act.Instantiate, e => { e.etEvent_catInstantiate_TriggeredObject = true; e.etEvent_catInstantiate_SourceToInstantiate = Host.MakePrefab(new GameObject("Sprout"));
                e.etEvent_catInstantiate_LocationToInstantiate = h.transform; }),
            Trigger(Src.Keyboard, Act.Rigidbody, e => { e.RigidbodyForEvent.Target = body; e.RigidbodyForEvent.AddForceToDirection = Vector3.up; e.RigidbodyForEvent.Force = 100;
                e.RigidbodyForEvent.LockXPosition = e.RigidbodyForEvent.LockZPosition = true; }),
            Trigger(Src.Keyboard, Act.Animation, e => e.etEvent_catAnimation_TargetObjectWithAnim = anim),   // no sender: the assigned one plays
            Trigger(Src.Keyboard, Act.OpenWeb),
            Trigger(Src.Keyboard, Act.SaveLoad, e => { e.etEvent_catSaveLoad_Behaviour = h; e.etEvent_catSaveLoad_BehaviourVariable = "n"; }),
            Trigger(Src.Keyboard, Act.SaveLoad, e => { e.etEvent_catSaveLoad_Save = false; e.etEvent_catSaveLoad_Behaviour = h; e.etEvent_catSaveLoad_BehaviourVariable = "f"; }),
            Trigger(Src.Keyboard, Act.SaveLoad, e => { e.etEvent_catSaveLoad_Save = false; e.etEvent_catSaveLoad_Behaviour = h; e.etEvent_catSaveLoad_BehaviourVariable = "n";
                e.etEvent_catSaveLoad_KeyName = "NeverSaved"; }),
            Trigger(Src.Keyboard, Act.UnityEvent, e => e.etEvent_catUnityEvent_Event.AddListener(() => invoked = true)),
            Trigger(Src.Keyboard, Act.Custom, e => { e.etEvent_catCustom_TargetBehaviour = h; e.etEvent_catCustom_PropertyName = "s"; e.etEvent_catCustom_PropertyValue = "yz"; }),
            Trigger(Src.Keyboard, Act.Debug),
        };
        // K is pressed twice, yet each action runs once, because every trigger in the array
        // disables itself after acting.
        Run("press k", "press k", "wait 0.1");
        Assert.Equal("Hello", text.text);
        Assert.Same(tex, image.sprite.texture);
        // Vector3 == compares within 1e-5, and gone == null holds for a destroyed object under
        // Unity's equality.
        Assert.True(Color.red == mesh.material.color && gone == null && on.activeSelf && !off.activeSelf && new Vector3(1, 2, 3) == off.transform.position);
        Assert.True(body.velocity.y > 0);
        // LockXPosition and LockZPosition become the freeze flags for X and Z, and the upward
        // force of 100 leaves a positive y velocity.
        Assert.Equal(RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ, body.constraints);
        Assert.Single(anim.Played);
        Assert.Equal(new Vector3(1, 2, 3), eased.position);
        Assert.Equal(new Vector3(4, 5, 6), snapped.transform.position);
        // The prefab is copied exactly once, although the triggered object was asked for.
        Assert.Single(Host.Roots(), g => g.name == "Sprout");
        // OpenWeb, with none of its fields set, still records one opened address.
        Assert.Equal(new[] { "https://google.com" }, Host.OpenedUrls);
        Assert.Equal(7f, h.f); // saved from n, loaded into f
        Assert.Equal(7, h.n);  // nothing saved under NeverSaved: n keeps its value
        Assert.True(invoked);
        // Custom on a string appends: "x" plus "yz" gives "xyz".
        Assert.Equal("xyz", h.s);
        // The Debug trigger writes its message to the log exactly once.
        Assert.Single(Host.Log, "Hello World!");
        // Every trigger in the array ends inactive; the eased one that was left enabled is not in
        // it.
        Assert.All(triggers, t => Assert.False(t.gameObject.activeSelf));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void MouseKeyAndRaycastSourcesChainSpawnAndLoadALevel()
    {
        StartMenu();
        var text = New<Text>();
        // Src.None reacts to no input, so this trigger acts only when another trigger chains to
        // it.
        var next = Trigger(Src.None, Act.Text, e => { e.etTEXT_UIText = text; e.etTEXT_SourceText = "Chained"; }, 20);
        // A click plays the clicked object's animation, runs the next trigger and removes the clicked one.
        var click = Trigger(Src.Mouse, Act.Animation);
        var anim = click.gameObject.AddComponent<Animation>();
        click.etEventType_Mouse = E.etEventType_MouseInternal.OnMouseDown;
        click.etNextEventTriggers = new[] { next };
        // Destroying after the action makes click == null below, while next, left to its default,
        // ends inactive.
        click.etDestroyEventTriggerAfterAction = true;
        MouseAt(click.transform.position);
        Run("press mouse 0", "wait 0.1");
        Assert.Single(anim.Played);
        Assert.Equal("Chained", text.text);
        Assert.True(click == null && !next.gameObject.activeSelf);
        // A held key acts every frame; its release spawns three copies 0.1 s apart, each removed 0.5 s later.
        var h = New<Holder>();
        // Custom on an int adds: each frame K is held adds 1 to n, so 7 becomes 13 over the six
        // frames the 0.1 s hold is expected to span.
        var held = Trigger(Src.Keyboard, Act.Custom, e => { e.etEvent_catCustom_TargetBehaviour = h; e.etEvent_catCustom_PropertyName = "n"; e.etEvent_catCustom_PropertyValue = "1"; });
        // On release, this makes three Seeds at 0, 0.1 and 0.2 s, each removed 0.5 s after it
        // appears.
        var up = Trigger(Src.Keyboard, Act.Instantiate, e => { e.etEvent_catInstantiate_SourceToInstantiate = Host.MakePrefab(new GameObject("Seed")); e.etEvent_catInstantiate_LocationToInstantiate = h.transform;
            e.etEvent_catInstantiate_countOfInstantiations = 3; e.etEvent_catInstantiate_interval = 0.1f; e.etEvent_catInstantiate_DestroyInInterval = true; e.etEvent_catInstantiate_DestroyInterval = 0.5f; });
        held.etEventType_Keyboard = E.etEventType_KeyboardInternal.KeyPressed;
        up.etEventType_Keyboard = E.etEventType_KeyboardInternal.KeyUp;
        held.etDisableEventTriggerAfterAction = up.etDisableEventTriggerAfterAction = false;
        // Counts the root objects named Seed at the moment it is called.
        Func<int> seeds = () => Host.Roots().Count(g => g.name == "Seed");
        Run("hold k", "wait 0.1", "release k");
        Assert.Equal(7 + 6, h.n);
        // At release only the first Seed exists. By 0.3 s all three exist (made at 0, 0.1 and
        // 0.2); by 0.8 s the last one, made at 0.2, was removed at 0.7, leaving none.
        Assert.Equal(1, seeds());
        Run("wait 0.3");
        Assert.Equal(3, seeds());
        Run("wait 0.5");
        Assert.Equal(0, seeds());
        // A sphere cast no longer than its length that leaves a "Player" object switches the target on.
        var target = new GameObject("Target");
        target.SetActive(false);
        var ray = Trigger(Src.Raycast, Act.Activation, e => e.etEvent_catActivation_ActivateTargetObjects = new[] { target }, 30);
        ray.etEventType_Raycast = E.etEventType_RaycastInternal.RaycastExit;
        // With a length of 5, the player placed 3 ahead is inside the cast; moving it 5 further,
        // to 8, takes it out, which is what RaycastExit waits for.
        ray.etEventType_Raycast_Length = 5;
        ray.GetComponent<Collider>().enabled = false;
        var player = new GameObject("P", typeof(BoxCollider)) { tag = "Player" };
        player.transform.position = ray.transform.position + Vector3.forward * 3;
        Run("wait 0.1");
        // Still inside the cast, the player does not fire RaycastExit, so the target stays off.
        Assert.False(target.activeSelf);
        player.transform.position += Vector3.forward * 5;
        Run("wait 0.1");
        Assert.True(target.activeSelf);
        // Loading the level named Credits shows in Host as scene index 2.
        Trigger(Src.Keyboard, Act.LoadLevel, e => e.etEvent_catLoadLevel_LevelName = "Credits");
        Run("press k", "wait 0.1");
        Assert.Equal(2, Host.ActiveScene);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TriggerAndCollisionSourcesActOnWhatCameIn()
    {
        StartMenu();
        // Each ball is a tagged sphere with a Rigidbody, dropped from y 6 onto triggers that sit
        // at y 3.
        Func<string, float, GameObject> ball = (tag, x) =>
        {
            var b = new GameObject("Ball", typeof(MeshRenderer), typeof(SphereCollider), typeof(Rigidbody)) { tag = tag };
            b.GetComponent<SphereCollider>().radius = 0.25f;
            b.transform.position = new Vector3(x, 6, -15);
            return b;
        };
        // The zone destroys whatever entered it rather than a preset list, and without
        // etAllowAllEntities it takes only the Player-tagged ball.
        var zone = Trigger(Src.Trigger, Act.Destroy, e => e.etEvent_catDestroy__TriggeredObject = true, 50);
        zone.GetComponent<BoxCollider>().isTrigger = true;
        // A size of 2 makes the box span x 49 to 51, so both the ball at 49.5 and the one at 50.5
        // fall through it.
        zone.GetComponent<BoxCollider>().size = Vector3.one * 2;
        // The zone is left enabled after acting, so the untagged ball's survival comes from the
        // tag filter alone.
        zone.etDisableEventTriggerAfterAction = false;
        GameObject player = ball("Player", 49.5f), other = ball("Untagged", 50.5f);
        // With a Collision source on a solid box, the ball lands on it and turns red, the default
        // colour; etAllowAllEntities lets an untagged ball count.
        var floor = Trigger(Src.Collision, Act.Color, e => e.etEvent_catCOLOR__TriggeredObject = true, 60);
        floor.etAllowAllEntities = true;
        var hit = ball("Untagged", 60);
        // A zone with no prefab copies what came in, under its own name.
        var copier = Trigger(Src.Trigger, Act.Instantiate, e => { e.etEvent_catInstantiate_TriggeredObject = true; e.etEvent_catInstantiate_LocationToInstantiate = new GameObject("Spot").transform; }, 70);
        copier.GetComponent<BoxCollider>().isTrigger = true;
        copier.etAllowAllEntities = true;
        ball("Untagged", 70).name = "Seed";
        Run("wait 1.5");
        // The two Seeds are the original plus one copy, because the copier disables itself after
        // acting once.
        Assert.Equal(2, Host.Roots().Count(g => g.name == "Seed"));
        Assert.True(player == null && other != null); // only the tagged one is taken
        Assert.True(Color.red == hit.GetComponent<MeshRenderer>().material.color);
        // The floor disables itself after its single action.
        Assert.False(floor.gameObject.activeSelf);
        Assert.Empty(Host.Exceptions);
    }
}
