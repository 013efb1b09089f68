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
        Assert.False(Find("VRMenu").activeSelf);
        Assert.Empty(Host.Exceptions);
    }
}
