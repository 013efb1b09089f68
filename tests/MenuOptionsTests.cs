/*
 * Drives the menus and options the way a player would. It checks both the live effect and what is
 * written to PlayerPrefs.txt in the data folder. Restart runs game setup again on the same data
 * folder and reopens the start menu, so the second start must read back what the first one saved.
 * Bad is the log line expected whenever stored options fail to load. Break is the separator that
 * splits a language file into sections, and the tests use it to build small language files inline.
 */
using System.IO;
using System.Linq;
using LapinerTools.Steam.UI;
using MD_Plugin;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuOptionsTests : GameTest
{
    /// <summary>
    /// Break ends with a newline so it can sit between lines of a language file built by
    /// concatenation.
    /// </summary>
    const string Bad = "Options loaded incorrectly... Refreshing.", Break = "-------------------------BREAK LINE-------------------------\n";
    /// <summary>
    /// Looked up on each access rather than cached, so it finds the manager of whichever menu is
    /// currently loaded.
    /// </summary>
    static LanguageManager Lang { get { return Object.FindObjectOfType<LanguageManager>(); } }
    /// <summary>
    /// Read fresh on each access, so asserts see the latest save.
    /// </summary>
    string Prefs { get { return File.ReadAllText(Data + "/PlayerPrefs.txt"); } }
    void Restart() { Game.Setup(Data); StartMenu(); }

    [Fact]
    public void EscapeWatchModeBackToMenuWebWorkshopCreditsAndQuit()
    {
        CreateWorld("Foo");
        var menu = Find("Canvas/GAME/GameMenu");
        Run("press escape");
        // The first escape opens the game menu, and the second one closes it again.
        Assert.True(menu.activeInHierarchy);
        Run("press escape", "click Canvas/GAME/Editors/Objects", "click Canvas/GAME/Editors/Watch");
        // Entering watch mode resets the editor type to Default.
        Assert.Equal(GameManager.EditorType.Default, Manager.ss_EditorType);
        Assert.True(Find("Canvas/GAME/TerrainPanel").activeSelf && !Find("Canvas/GAME/ObjectsPanel").activeSelf);   // the editor escape returns to
        Run("press escape", "wait 0.02");   // leaves watch mode for the terrain editor, the menu stays shut
        Assert.False(menu.activeSelf);
        // Distinct keeps the order of first plays: watch mode was entered and then disabled, with
        // no other clip played.
        Assert.Equal(new[] { "InGame_WatchMode", "InGame_WatchModeDisable" }, Find<Animation>("Canvas/GAME").Played.Distinct());
        // The terrain sculpting component is active again after watch mode ends.
        Assert.True(Find<MDM_SculptingPro>("Terrain").enabled);

        Run("press escape", "click Canvas/GAME/GameMenu/Help");
        Assert.True(Find("Canvas/GAME/GameMenu/HelpPanel").activeSelf);
        // The 2.1 s wait lets the return to the main menu finish, after which the world's terrain
        // no longer exists.
        Run("click Canvas/GAME/GameMenu/HelpPanel/Close", "click Canvas/GAME/GameMenu/Save", "click Canvas/GAME/GameMenu/BackToMenu", "click Canvas/GAME/GameMenu/BackDialog/Yes", "wait 2.1");
        Assert.True(Find("Canvas/MENU/Main").activeInHierarchy);
        Assert.Null(Find("Terrain"));
        Run("click Canvas/MENU/Main/Website", "click Canvas/MENU/Main/Workshop", "click Canvas/Workshop/Items/Foo/Load");
        // Exactly one URL was opened, which comes from the Website button; opening the workshop
        // and loading an item open none.
        Assert.Single(Host.OpenedUrls);
        // Loading item Foo points the upload's icon path at that world's folder under Data.
        Assert.Equal(Data + "/Data/Foo", Find<SteamWorkshopUIUpload>("Canvas/Workshop/Upload").IconPath);

        Run("click Canvas/MENU/Main/Credits", "wait 1");
        // After one second the credit titles have scrolled to a height between 25 and 35.
        Assert.InRange(Find("Canvas/Titles").transform.position.y, 25, 35);
        // Space cuts the credits short and stays in menu scene 1.
        Run("press space");
        Assert.Equal(1, Host.ActiveScene);
        // Left to run, the credits show scene 2 at 79.9 s and are back in scene 1 by 80.1 s.
        Run("click Canvas/MENU/Main/Credits", "wait 79.9");
        Assert.Equal(2, Host.ActiveScene);
        Run("wait 0.2");
        Assert.Equal(1, Host.ActiveScene);
        Run("click Canvas/MENU/Main/Quit", "click Canvas/QuitDialog/Yes");
        Assert.True(Host.QuitRequested);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void OptionsApplySaveLoadRevertClearAndRebindAKey()
    {
        CreateWorld("Foo");
        Run("press escape", "click Canvas/GAME/GameMenu/Options");
        // Pins both the set and the order of the resolution choices.
        Assert.Equal("800x600 1024x768 1280x768 1280x1024 1680x1050 1920x1080 2048x1080 4096x2160",
            string.Join(" ", Find<Dropdown>("Canvas/Options/ResolutionDropdown").options.Select(o => o.text)));
        Run("set Canvas/Options/ResolutionDropdown 1280x1024", "set Canvas/Options/QualityDropdown Low", "set Canvas/Options/MasterVolumeSlider 0.5",
            "set Canvas/Options/MusicVolumeSlider 0", "set Canvas/Options/SubtitlesToggle off", "click Canvas/Options/Keys/Key(Clone)/Value");
        Assert.True(Find("Canvas/Options/PressAKey").activeSelf);
        Run("press up");   // types nothing: still waiting
        Assert.True(Find("Canvas/Options/PressAKey").activeSelf);
        Assert.Equal("w", Text("Canvas/Options/Keys/Key(Clone)/Value/Forward"));
        // The equals key becomes the Forward binding, and Apply commits it along with the other
        // changed fields.
        Run("press =", "click Canvas/Options/Apply", "click Canvas/Options/Close", "press escape");
        Assert.False(Find("Canvas/Options/PressAKey").activeSelf);
        Assert.Equal("=", Text("Canvas/Options/Keys/Key(Clone)/Value/Forward"));
        Assert.Equal(1280, Screen.width);
        // Choosing Low gives quality index 1.
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(0.5f, AudioListener.volume);
        // A music slider at 0 silences the first music source.
        Assert.Equal(0, Manager.EssOptions.Options.Sounds.OPT_MusicSource[0].volume);
        Assert.False(Find("Canvas/SubtitleLine").activeSelf);
        var z = Find("Player").transform.position.z;
        Run("hold =", "wait 1", "release =");
        // Holding the rebound key for one second moves the player about 5 units along z.
        Assert.InRange(Find("Player").transform.position.z - z, 4.5f, 5.5f);

        Restart();   // a second start reads and applies what the first saved
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        // The tuple compares width and height together.
        Assert.Equal((1280, 1024), (Screen.width, Screen.height));
        Run("click Canvas/MENU/Main/Options");
        Assert.Equal(0, Find<Slider>("Canvas/Options/MusicVolumeSlider").value);
        Assert.Equal(0, Manager.EssOptions.MAX_MusicVolume);   // muted music stays muted
        Assert.False(Find<Toggle>("Canvas/Options/SubtitlesToggle").isOn);
        Assert.Equal("=", Text("Canvas/Options/Keys/Key(Clone)/Value/Forward"));
        Run("click Canvas/Options/Revert");
        // Revert only resets the fields, so the engine still runs at quality 1 until Apply.
        Assert.Equal(1, QualitySettings.GetQualityLevel());   // reverted, not yet applied
        Assert.Equal("w", Text("Canvas/Options/Keys/Key(Clone)/Value/Forward"));
        Assert.True(Find<Toggle>("Canvas/Options/SubtitlesToggle").isOn);
        Run("click Canvas/Options/Apply");
        // After Apply, the reverted quality index is 0.
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        // Key entries are comma-terminated name=key pairs.
        Assert.Contains("Forward=w,", Prefs);
        Run("click Canvas/Options/Clear");
        // Clear takes every GAME. entry out of the saved file immediately, without an Apply.
        Assert.DoesNotContain("GAME.", Prefs);
        Run("click Canvas/Options/Keys/Key(Clone)#2/Value", "press enter");   // the second row, to the keypad's enter
        // The row shows the bound key's name, while the first row's Forward binding stays w.
        Assert.Equal("enter", Find("Canvas/Options/Keys/Key(Clone)#2/Value").GetComponentInChildren<Text>().text);
        Assert.Equal("w", Text("Canvas/Options/Keys/Key(Clone)/Value/Forward"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void OptionsFallBackOnMissingOrBadPrefs()
    {
        StartMenu();   // no prefs yet: the current settings are read, then saved
        Assert.Contains(Bad, Host.Log);
        // The entry is written as name, tab, then comma-separated values.
        Assert.Contains("GAME.VideoSettings\tTrue,0,3,True,1,True,2,1,0,True", Prefs);

        // The video entry loads, the sound entry breaks: the rest keep what was read, and Init applies that.
        PlayerPrefs.SetString("GAME.VideoSettings", "False,0,1,False,0,False,0,2,0,False");
        // Parsing stops at loud. The 0.5 before it is applied to the listener volume, while the
        // sound volume after it keeps the 1 that was read.
        PlayerPrefs.SetString("GAME.SoundSettings", "0.5,loud,0.2");
        PlayerPrefs.SetString("GAME.KeyboardSettings", "Forward=i,");
        Restart();
        Assert.Contains(Bad, Host.Log);
        Assert.False(Screen.fullScreen);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(0.5f, AudioListener.volume);
        Assert.Equal(1f, Manager.EssOptions.Options.Sounds.OPT_SoundVolume.value);
        // The stored Forward=i is not taken, so Forward stays w.
        Assert.Equal("w", Manager.EssOptions.Action__OPTIONS_GetKey("Forward"));

        // Keys are matched by position: a name out of place is skipped, a missing entry stops the load.
        PlayerPrefs.SetString("GAME.SoundSettings", "1,1,1");
        PlayerPrefs.SetString("GAME.KeyboardSettings", "Forward=i,Back=k,Back=j");
        Restart();
        // Example: Forward=i fills slot 1. Back=k does not match slot 2's name and is skipped, so
        // slot 2 keeps d. Back=j fills slot 3. The list then runs out, so slot 4 keeps a and the
        // load reports Bad.
        Assert.Equal(new[] { "i", "d", "j", "a" }, Manager.EssOptions.Options.Keyboard.Keys.Take(4).Select(k => k.Key));
        Assert.Contains(Bad, Host.Log);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void LanguageFillsTextsWarningsTutorialsSubtitlesAndSwitchesTheFont()
    {
        StartMenu();
        // Each replacement changes one entry of the first language file. A trailing *5 on the
        // subtitle line is its duration, and the duration is not shown.
        var russian = new TextAsset(Lang.LanguageFiles[0].text.Replace("=Campaign;", "=Kampaniya;").Replace("Start a new game first;", "Nachni igru;")
            .Replace("=Raise the land;", "=Podnimi zemlyu;").Replace("In the beginning there was only emptiness *5", "V nachale *5")) { name = "Russian" };
        Lang.LanguageFiles = new[] { Lang.LanguageFiles[0], russian };   // as the scene's inspector would list it
        Run("click Canvas/MENU/Main/Options", "set Canvas/Options/LanguageDropdown Russian", "click Canvas/Options/Apply", "click Canvas/Options/Close");
        foreach (var path in new[] { "Canvas/MENU/Main/Campaign/Scenario", "VRMenu/MENU/Main/Campaign/ScenarioVR" })
        {
            // The translated text and the Century Gothic font reach both the screen menu and the
            // VR menu.
            Assert.Equal("Kampaniya", Text(path));
            Assert.Same(Lang.FCenturyGothic, Find<Text>(path).font);
        }
        // The main title's Text ends with no font assigned after the language switch.
        Assert.Null(Find<Text>("Canvas/MENU/Main/MainGameTitle").font);

        Run("click Canvas/MENU/Main/Campaign", "click Canvas/MENU/Scenario/Continue");
        // The translated warning ends the alert text, which may have other text before it.
        Assert.EndsWith("Nachni igru", Text("Canvas/Alert"));
        Run("click Canvas/MENU/Scenario/NewGame", "wait 4.1");
        Assert.Equal("Podnimi zemlyu", Text("Canvas/Tutorial0/Title"));
        // The duration marker is stripped, leaving only the line's text in the subtitle.
        Assert.Equal("V nachale", Text("Canvas/SubtitleLine"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void LanguagePassesSkipAnUnknownKeyAndSubtitleDurations()
    {
        StartMenu();
        // The list is captured before any load; the later asserts on it show that loads fill this
        // same instance.
        var tutorial = Manager.TutorialInfo_Manager.UI_TutorialTexts_Translated;
        // Lines read name=value; and lines starting with // are skipped. Entries before Break set
        // menu texts, and Warning_WorldExists after it sets a static warning.
        Lang.LanguageFiles = new[] { new TextAsset("// t\nScenario=One;\nNoSuchText=x;\nExplore=Two;\n" + Break + "Warning_WorldExists=Used;\n") };
        Lang.LANG_LoadLanguage(0);
        Assert.Equal("One", Text("Canvas/MENU/Main/Campaign/Scenario"));
        Assert.Equal("Two", Text("Canvas/MENU/Main/Explore/Explore"));   // the load goes on past the unknown key
        Assert.Contains("Error: Error while translating. Full: NoSuchText;x;", Host.Log);
        Assert.Equal("Used", LanguageManager.Warning_WorldExists);
        // Neither list gets any entries, because the file has no StoryTutorial lines and no
        // scenario section.
        Assert.Empty(tutorial);
        Assert.Empty(Manager.ScenarioStorySubtitles);

        Lang.LanguageFiles = new[] { new TextAsset("Explore=Two;\n" + Break + "// w\nWarning_WorldExists=Taken;\nStoryTutorial00=First;\nStoryTutorial01=Second;\n"
            + "-------------------------SCENARIO STARTS HERE-------------------------\n1.\nTitle\nHello there *40|Bye *2\n") };
        Lang.LANG_LoadLanguage(0);
        Assert.Equal("Two", Text("VRMenu/MENU/Main/Explore/ExploreVR"));
        Assert.Equal("Taken", LanguageManager.Warning_WorldExists);
        Assert.Equal(new[] { "First", "Second" }, tutorial);
        // Example: Hello there *40|Bye *2 becomes two sub-entries, Hello there lasting 40 and Bye
        // lasting 2, under a single scenario.
        Assert.Equal(new[] { "Hello there:40", "Bye:2" }, Assert.Single(Manager.ScenarioStorySubtitles).SubCategory.Select(c => c.Line + ":" + c.Duration));
        Assert.Empty(Host.Exceptions);
    }
}
