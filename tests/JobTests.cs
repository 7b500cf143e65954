using UnityEngine;
using Xunit;
using static Play;

public class JobTests
{
    [Fact]
    public void StartGameTurnsTheWorldOn()
    {
        Scene s = Launch();
        Call("StartManager StartGame");
        Assert.True(s.gameController.activeSelf);
        Wait(1);
        Assert.True(s.hero.enabled);
        Assert.True(s.startManager == null);
    }
}
