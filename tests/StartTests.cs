/*
 * Checks the start-up path. A second in, scene 0 is still active. After StartMenu's wait, menu
 * scene 1 shows its English main menu, the data folder exists, music plays, the movement sound is
 * silent and the VR menu is hidden. The menu scene is then reloaded under eight seeds to see which
 * clip the music starts with.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void LogoFadesThenTheMenuShowsInEnglish()
    {
        Run("wait 1");
        Assert.Equal(0, Host.ActiveScene);
        StartMenu();
        Assert.Equal(1, Host.ActiveScene);
        Assert.True(Find("Canvas/MENU/Main").activeInHierarchy);
        Assert.Equal("Campaign", Text("Canvas/MENU/Main/Campaign/Scenario"));
        Assert.True(System.IO.Directory.Exists(Data + "/Data"));
        Assert.True(Manager.EssOptions.Options.Sounds.OPT_MusicSource[0].isPlaying);
        Assert.Equal(0, Manager.A_MovementSound.volume);   // heard only while the rig moves
        Assert.False(Find("VRMenu").activeSelf);
        // The playlist starts at any of its three clips, the last one too.
        var first = new System.Collections.Generic.HashSet<string>();
        // Seeds 0 to 7 each reseed Random before scene 1 reloads, so the opening clip is drawn
        // again each time; the eight draws must between them give all three clip names.
        for (int seed = 0; seed < 8; seed++)
        {
            Random.InitState(seed);
            Host.LoadScene(1);
            Run("wait 0.1");
            first.Add(Manager.EssOptions.Options.Sounds.OPT_MusicSource[0].clip.name);
        }
        Assert.Equal(3, first.Count);
        // Any exception the host caught during the run fails the test.
        Assert.Empty(Host.Exceptions);
    }
}
