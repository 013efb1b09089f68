/*
 * Tests the object editor through simulated mouse and keyboard input on a placed Rock. It covers
 * hover highlighting, selection into the inspector, dragging, scroll and slider edits, shift
 * copying and three ways of deleting. Rocks lists every GenericObject named Rock, so counts catch
 * stray copies or leftovers. Near accepts positions within 0.05 units and names both vectors when
 * it fails.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ObjectEditorTests : GameTest
{
    static GenericObject[] Rocks() { return Object.FindObjectsOfType<GenericObject>().Where(g => g.gg_Name == "Rock").ToArray(); }

    static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.05f, actual + " is not near " + expected); }

    [Fact]
    public void PlaceHoverSelectDragAndDeselect()
    {
        CreateWorld("Garden");
        var rock = Place("Props", "Rock", new Vector3(2, 0, 0));
        // Placing a Rock leaves the Props catalogue open and the Nature one shut.
        Assert.True(Find("Canvas/GAME/ObjectsPanel/Catalogue/Props").activeSelf);
        Assert.False(Find("Canvas/GAME/ObjectsPanel/Catalogue/Nature").activeSelf);
        Near(new Vector3(2, 0, 0), rock.transform.position);
        Run("press mouse 1");
        // The right mouse button after placing leaves the inspector hidden.
        Assert.False(Find("Canvas/GAME/Inspector").activeSelf);

        // Aiming 0.3 units above the rock's base puts the cursor on the rock itself.
        MouseAt(new Vector3(2, 0.3f, 0));
        Run("wait 0.1");
        Assert.True(rock.selected);
        MouseAt(new Vector3(-2, 0, -2));
        Run("wait 0.1");
        Assert.False(rock.selected);
        // Hovering marks the rock as selected without changing its scale.
        Assert.Equal(Vector3.one, rock.transform.localScale);

        MouseAt(new Vector3(2, 0.3f, 0));
        Run("hold mouse 0", "wait 0.2");
        Assert.True(Find("Canvas/GAME/Inspector").activeSelf);
        // The inspector shows the name with the category below it in a smaller rich-text size.
        Assert.Equal("Rock\n<size=11>Props</size>", Text("Canvas/GAME/Inspector/ObjName"));
        MouseAt(new Vector3(-2, 0, -2));
        Run("wait 1", "release mouse 0", "wait 0.1");
        Near(new Vector3(-2, 0, -2), rock.transform.position);
        // A single rock means the drag moved the original rather than copying it.
        Assert.Single(Rocks());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ScrollAndSlidersResizeAndRotateTheSelection()
    {
        CreateWorld("Garden");
        var rock = Place("Props", "Rock", new Vector3(2, 0, 0));
        Run("hold left ctrl", "scroll 0.125", "release left ctrl");
        // Ctrl with 0.125 of scroll doubles the scale.
        Assert.Equal(Vector3.one * 2, rock.transform.localScale);
        Run("scroll 0.5");
        // Without ctrl, 0.5 of scroll turns the rock to 45 degrees and leaves the scale unchanged.
        Assert.Equal(45, rock.transform.eulerAngles.y, 1);
        Assert.Equal(Vector3.one * 2, rock.transform.localScale);
        Run("set Canvas/GAME/Inspector/RotationSlider 120", "set Canvas/GAME/Inspector/SizeSlider 3", "press mouse 1");
        // The sliders set absolute values, so rotation becomes exactly 120 degrees and scale 3.
        Assert.Equal(120, rock.transform.eulerAngles.y, 1);
        Assert.Equal(Vector3.one * 3, rock.transform.localScale);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ShiftCopiesAndDeleteKeyButtonOrDropOffGroundDeletes()
    {
        CreateWorld("Garden");
        var rock = Place("Props", "Rock", new Vector3(2, 0, 0));
        Run("press mouse 1");
        MouseAt(new Vector3(2, 0.3f, 0));
        Run("hold mouse 0", "wait 0.2");
        MouseAt(new Vector3(-2, 0, -2));
        // Pressing shift mid-drag leaves the original at the current spot and carries a copy on.
        Run("wait 1", "press left shift");
        MouseAt(new Vector3(2, 0, 2));
        Run("wait 1", "release mouse 0", "wait 0.1");
        var copy = Rocks().Single(r => r != rock);
        Near(new Vector3(-2, 0, -2), rock.transform.position);
        Near(new Vector3(2, 0, 2), copy.transform.position);

        Run("press delete", "wait 0.1");
        // The delete key removes only the selected copy, leaving the original.
        Assert.Equal(new[] { rock }, Rocks());
        MouseAt(rock.transform.position + Vector3.up * 0.3f);
        Run("press mouse 0", "click Canvas/GAME/Inspector/Delete", "wait 0.1");
        Assert.Empty(Rocks());
        // Deleting from the inspector also closes it.
        Assert.False(Find("Canvas/GAME/Inspector").activeSelf);

        // A Rock picked from the catalogue and released at screen point (960, 1070) is not
        // created.
        Run("click Canvas/GAME/ObjectsPanel/Catalogue/Props/Props_Rock", "mouse 960 1070", "hold mouse 0", "wait 0.5", "release mouse 0", "wait 0.1");
        Assert.Empty(Rocks());
        Assert.Empty(Host.Exceptions);
    }
}
