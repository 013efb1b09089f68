/*
 * Plays the campaign through scripted input and checks, level by level, the tutorial panels, task
 * counts, tagged objects, fog and music that the game shows. The helpers chain together. NewGame
 * opens a fresh campaign from the main menu, and Skip completes levels with V and F1.
 * SaveAndContinue saves, returns to the menu and resumes, optionally at a level written into the
 * ScenarioLevel preference, so a test can start mid-campaign. Task gives a level's task text only
 * while that level's panel is active, which is how each test tells which level is current. Every
 * test ends by asserting that Host recorded no exceptions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CampaignTests : GameTest
{
    /// <summary>
    /// This is read again from the manager on every access rather than cached, so a check made
    /// after reloading sees the volume the manager holds at that moment.
    /// </summary>
    static FogVolume Fog { get { return Manager.Effects_Manager.ss_EFFECT_GameVolumeFog; } }

    /// <summary>
    /// Opens a fresh campaign through the same menu clicks a player uses; tests call it first and
    /// then move on with Skip or SaveAndContinue.
    /// </summary>
    void NewGame() { StartMenu(); Run("click Canvas/MENU/Main/Campaign", "click Canvas/MENU/Scenario/NewGame", "wait 3"); }

    /// <summary>V+F1 completes the current level.</summary>
    void Skip(int levels)
    {
        // V stays held across every F1 press, so Skip(2) completes two levels in a row, while
        // Skip(0) only holds and releases V.
        Run("hold v");
        for (int i = 0; i < levels; i++) Run("press f1");
        Run("release v");
    }

    /// <summary>Saves the campaign from the game menu, goes back to the main menu and continues it (at another level if given).</summary>
    void SaveAndContinue(int level = -1)
    {
        // The save click comes before leaving, and Yes answers the leave dialog. The 4-second wait
        // lets the main menu appear before the next line checks it.
        Run("press escape", "click Canvas/GAME/GameMenu/Save", "click Canvas/GAME/GameMenu/BackToMenu", "click Canvas/GAME/GameMenu/BackDialog/Yes", "wait 4");
        Assert.True(Find("Canvas/MENU/Main").activeInHierarchy);
        // The default -1 keeps the saved level. A value of 0 or more overwrites the ScenarioLevel
        // preference after the save, so Continue resumes there; for example, SaveAndContinue(5)
        // from a new game opens level 5, as the third test checks.
        if (level >= 0) PlayerPrefs.SetInt("ScenarioLevel", level);
        Run("click Canvas/MENU/Main/Campaign", "click Canvas/MENU/Scenario/Continue", "wait 5");
    }

    /// <summary>
    /// Returns null while Canvas/Tutorial{level} is inactive. So Assert.NotNull(Task(4)) means
    /// level 4 has begun, and comparing Task(1) with a string also proves level 1's panel is
    /// showing.
    /// </summary>
    static string Task(int level) { return Find("Canvas/Tutorial" + level).activeSelf ? Text("Canvas/Tutorial" + level + "/Task") : null; }
    static GameObject[] Tagged(string tag) { return GameObject.FindGameObjectsWithTag(tag); }

    [Fact]
    public void NewGameRaiseTheGroundIntoTheMarkerThenSaveAndContinue()
    {
        StartMenu();
        // With no save yet, Continue must only raise the alert and leave the Scenario menu usable,
        // because New Game is clicked next.
        Run("click Canvas/MENU/Main/Campaign", "click Canvas/MENU/Scenario/Continue");
        Assert.Equal("There is no saved campaign to continue. Start a new game first", Text("Canvas/Alert"));
        Run("click Canvas/MENU/Scenario/NewGame", "wait 7");
        Assert.Equal("%Scenario%", Manager.UI_Manager.WorldName.text);
        Assert.True(Find("Canvas/Tutorial0").activeSelf);
        Assert.Equal("Raise the land", Text("Canvas/Tutorial0/Title"));
        Assert.Equal("In the beginning there was only emptiness", Text("Canvas/SubtitleLine"));
        Assert.True(Find<AudioSource>("Voice0").isPlaying);

        var marker = Find("Level0Marker");
        Assert.True(marker.activeSelf);
        Run("click Canvas/GAME/Editors/Terrain", "set Canvas/GAME/TerrainPanel/StrengthSlider 10");
        MouseAt(new Vector3(10, 0, 8));   // ground as high but beside the marker does not reach it
        Run("hold mouse 0", "wait 5", "release mouse 0", "wait 5");
        // Ground beside the marker rises above 4, yet level 0 stays open, so reaching the marker,
        // not height alone, is what ends the level.
        Assert.True(Find("Canvas/Tutorial0").activeSelf && Find<MeshFilter>("Terrain").mesh.vertices.Max(v => v.y) > 4);
        MouseAt(new Vector3(0, 1.5f, 0));
        // After raising at the marker, the panel is still shown 2 seconds after release and gone 3
        // seconds later, so the level closes after a delay rather than at once.
        Run("hold mouse 0", "wait 3.5", "release mouse 0", "wait 2");
        Assert.True(Find("Canvas/Tutorial0").activeSelf);
        Run("wait 3");
        Assert.False(Find("Canvas/Tutorial0").activeSelf);
        Assert.Equal("Place objects in your world: 1/15", Text("Canvas/Tutorial1/Task"));
        Assert.False(marker.activeSelf);
        Assert.Equal("The land is ready", Text("Canvas/SubtitleLine"));
        // Thirty seconds into level 1, the fog's visibility has to sit between 50 and 60 and the
        // red channel of its colour has to be near 1.
        Run("wait 30");
        Assert.InRange(Fog.Visibility, 50, 60);
        Assert.InRange(Fog.FogMainColor.r, 0.99f, 1);

        SaveAndContinue();
        Assert.Equal("Place objects in your world: 1/15", Task(1));
        // The raised ground survives the save and reload; it is checked here against 3.5 rather
        // than the 4 checked before saving.
        Assert.True(Find<MeshFilter>("Terrain").mesh.vertices.Max(v => v.y) > 3.5f);
        Run("wait 150");
        Assert.True(Manager.EssOptions.Options.Sounds.OPT_MusicSource[0].isPlaying);   // the playlist outlasts the level's refresh
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void LevelsOneToFourCompleteOnTheirCountsWithHumansCapped()
    {
        NewGame();
        // One skip leaves level 0, so the run starts on level 1's task, whose count already stands
        // at 1.
        Skip(1);
        Assert.Equal("Place objects in your world: 1/15", Task(1));
        // Fourteen rocks on a five-column grid 1.5 apart bring the count from 1 to 15 and open
        // level 2 at once; for example, i = 13 lands at x 1.5, z 0.
        for (int i = 0; i < 14; i++) Place("Props", "Rock", new Vector3(i % 5 * 1.5f - 3, 0, i / 5 * 1.5f - 3));
        Assert.Equal("Living things alive: 0/7", Task(2));
        // Seven fish from x -4 to 3.2 fill the living-things count and open level 3.
        for (int i = 0; i < 7; i++) Place("Animals", "Fish", new Vector3(i * 1.2f - 4, 0, 2));
        Assert.Equal("Humans placed: 0/3", Task(3));

        var first = Place("Humans", "Man", new Vector3(-2, 0, 0));
        // A freshly placed Man shows entry 1 of gg_HumanPhases, with entry 0 hidden.
        Assert.True(first.gg_HumanPhases[1].activeSelf && !first.gg_HumanPhases[0].activeSelf);
        var woman = Place("Humans", "Woman", new Vector3(0, 0, 4));
        // Left shift while dragging copies: the first copy makes three, the second is refused and the drag goes on.
        Run("press mouse 1");
        // The drag starts just above the woman, then carries her to x -3 and on to x 3, with left
        // shift pressed twice on the way.
        MouseAt(woman.transform.position + Vector3.up * 0.3f);
        Run("hold mouse 0", "wait 0.2");
        MouseAt(new Vector3(-3, 0, 4));
        Run("wait 1", "press left shift", "wait 0.1", "press left shift");
        MouseAt(new Vector3(3, 0, 4));
        Run("wait 1", "release mouse 0", "wait 0.1");
        Assert.Equal("No more humans are allowed on this level", Text("Canvas/Alert"));
        Assert.Equal("Humans placed: 3/3", Task(3));
        // Exactly three Human-tagged objects confirm that the refused copy left nothing behind.
        Assert.Equal(3, Tagged("Human").Length);
        // A fourth human placed from the catalogue is refused as well, not only one made by
        // copying.
        Place("Humans", "Woman", new Vector3(3, 0, 0));
        Place("Props", "Rock", new Vector3(-4, 0, 4));   // a refused human leaves the catalogue working
        Assert.Equal(3, Tagged("Human").Length);
        // The 14 grid rocks plus the one just placed make 15 GenericObjects named Rock.
        Assert.Equal(15, Object.FindObjectsOfType<GenericObject>().Count(g => g.gg_Name == "Rock"));
        Run("click Canvas/GAME/Inspector/Delete", "wait 0.1");

        // Level 3's humans fight: they chase and delete the others, leaving a mess where a creature was.
        Run("wait 40");
        // Within the 40 seconds, level 3 must end and level 4 begin, with at least one human gone
        // and a Mess-tagged object left.
        Assert.NotNull(Task(4));
        Assert.True(Tagged("Human").Length < 3);
        Assert.NotEmpty(Tagged("Mess"));
        // Each remaining human is picked by clicking one unit above its position and deleted
        // through the inspector, so level 4 is left with none.
        foreach (var human in Tagged("Human"))
        {
            MouseAt(human.transform.position + Vector3.up);
            Run("press mouse 0", "click Canvas/GAME/Inspector/Delete", "wait 0.1");
        }
        Place("Props", "Rock", new Vector3(0, 0, -2));
        Assert.Equal("Humans alive / target: 0/0", Task(4));
        Run("wait 10");
        Assert.Equal("Buildings raised by humans: 0/5", Task(5));   // a timed level's next one counts at once
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void HumansBuildFromLevel5AndLevel6CountsOnlySecondAgeBuildings()
    {
        NewGame();
        // Jumps straight to level 5 by overwriting the saved level, passing over levels 0 to 4.
        SaveAndContinue(5);
        Assert.Equal("Buildings raised by humans: 0/5", Task(5));
        // The campaign's water covers the ground: lower it so that there is land to build on.
        Run("click Canvas/GAME/Editors/Terrain", "set Canvas/GAME/TerrainPanel/WaterLevelSlider -3");
        // Five humans, Man and Woman in turn, stand 2 apart from x -4 to 4.
        for (int i = 0; i < 5; i++) Place("Humans", i % 2 == 0 ? "Man" : "Woman", new Vector3(2 * i - 4, 0, 0));
        Run("wait 25");
        Assert.Equal("Buildings raised by humans: 5/5", Task(5));
        // Level 5 counts Huts: when it reaches 5/5, every ByHuman object is one.
        Assert.All(Tagged("ByHuman"), b => Assert.Equal("Hut", b.GetComponent<GenericObject>().gg_Name));
        Run("wait 15");
        Assert.NotNull(Task(6));
        // Takes a snapshot of the hut count when level 6 begins, to compare after 40 more seconds.
        int huts = Tagged("ByHuman").Length;
        Run("wait 40");
        var built = Tagged("ByHuman").Select(b => b.GetComponent<GenericObject>()).ToList();
        int houses = built.Count(b => b.gg_Name == "House");
        // Between 1 and 5 Houses appear while the hut count drops below the snapshot, and level 6
        // counts only the Houses: with 2 Houses the task reads "Buildings of the second age: 2/6".
        Assert.InRange(houses, 1, 5);
        Assert.True(built.Count(b => b.gg_Name == "Hut") < huts);
        Assert.Equal("Buildings of the second age: " + houses + "/6", Task(6));
        Assert.Empty(Host.Exceptions);
    }
}
