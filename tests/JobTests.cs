using UnityEngine;
using Xunit;

public class JobTests : GameTest
{
    [Fact]
    public void J1_StartShowsTheMainMenu()
    {
        string screen = Player.ScreenText();
        Assert.Contains("text Canvas/MainMenu/UpMenu/BackgroundMoney/Text: 1000", screen);
        Assert.Contains("text Canvas/MainMenu/BestScore/Text: BEST SCORE: 1000", screen);
        Assert.Contains("image Canvas/MainMenu/UpMenu/PersonAvatar: Avatar0", screen);
        Assert.Contains("music: started BackgroundMusic", Player.Output.ToString());
        Assert.True(AdmobManager.Instance.InterstitialLoaded && AdmobManager.Instance.IsRewardVideoLoaded());
        Assert.Contains("leaderboard YOUR_LEADERBOARD_ID: score 1000 posted", Player.Output.ToString());
    }
}
