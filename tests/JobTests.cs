using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>One short test for each job of the game, played through the main scene.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void J1_StartShowsTheMainMenu()
    {
        string screen = Player.ScreenText();
        // Opening state: 1000 coins, a best score of 1000 and the first person's avatar are shown
        // before anything is pressed.
        Assert.Contains("text Canvas/MainMenu/UpMenu/BackgroundMoney/Text: 1000", screen);
        Assert.Contains("text Canvas/MainMenu/BestScore/Text: BEST SCORE: 1000", screen);
        Assert.Contains("image Canvas/MainMenu/UpMenu/PersonAvatar: Avatar0", screen);
        Assert.Contains("music: started BackgroundMusic", Output);
        // Both ad kinds have finished loading by the time the first frame is checked.
        Assert.True(AdmobManager.Instance.InterstitialLoaded && AdmobManager.Instance.IsRewardVideoLoaded());
        // The starting best score is posted to the leaderboard at launch.
        Assert.Contains("leaderboard YOUR_LEADERBOARD_ID: score 1000 posted", Output);
    }

    [Fact]
    public void J2_PlayStartsARunThatDrainsMoney()
    {
        Player.Click("Canvas/MainMenu/PlayButton");
        // The first Play opens the tutorial, and closing it is what starts the run.
        Assert.True(Shown("Canvas/Tutorial"));
        Player.Click("Canvas/Tutorial/BackButton");
        Assert.False(Shown("Canvas/Tutorial"));
        Assert.False(Shown("Canvas/MainMenu"));
        Assert.Equal("1000", Text("Canvas/UpMenu/BackgroundMoney/Text"));
        // The money drains one coin per second: 1000 becomes 997 after three whole seconds, and
        // the extra 0.1 s lets the third tick land.
        Player.Wait(3.1f);
        Assert.Equal("997", Text("Canvas/UpMenu/BackgroundMoney/Text"));
    }

    [Fact]
    public void J3_TappingABuildOpensItsCard()
    {
        Play();
        Player.Tap("City/Build1");
        // Tapping a build shows an interstitial before the card opens.
        Assert.Contains("ad: interstitial shown", Output);
        Assert.True(Shown("Canvas/BuildsMarket"));
        // The card index follows the tapped build, so Build1 opens card 1.
        Assert.Equal(1, BuildsMarket.Instance.Index);
        string request = Card(1) + "InvestRequest/Card/";
        Assert.Equal("Cafe", Text(request + "BuildName"));
        Assert.Equal("Pay: 300", Text(request + "PayButton/CostText"));
        Assert.Equal("200-900", Text(request + "MoneyIcon/MoneyText"));
        Assert.Equal("1h2min.", Text(request + "TimeIcon/TimeText"));
        Assert.Equal("50%", Text(request + "ChanceIcon/ChanceText"));
        Assert.Equal("Cafe", Player.Find(request + "BigCircle").GetComponent<UnityEngine.UI.Image>().sprite.name);
    }

    [Fact]
    public void J4_InvestingCountsDownToAnOutcome()
    {
        Play();
        Invest(0);
        // Investing in build 0 costs 100 coins, so 1000 becomes 900.
        Assert.Equal(900, Money);
        Assert.True(Shown("City/Build0/Icons/Clock"));
        Player.Tap("City/Build0");
        Player.Wait(1);
        // One second into build 0's ten-second investment, the timer reads 9 seconds and the bar
        // is already wider than 300.
        Assert.Equal("00:00:09", Text(Card(0) + "InvestProgress/Card/TimerText"));
        Assert.True(((RectTransform)Player.Find(Card(0) + "InvestProgress/Card/Progressbar1/Progressbar2").transform).sizeDelta.x > 300);
        // Whether an investment wins is random, so the outcome is read back and the checks branch
        // on it.
        Player.Wait(10);
        Assert.True(Shown("City/Build0/Icons/Expoint"));
        int revenue = Build(0).InvestingRevenue;
        Assert.True(Shown(Card(0) + (revenue > 0 ? "Victory" : "Defeat")));
        Assert.Contains(revenue > 0 ? "sound: Victory" : "sound: Defeat", Output);
        if (revenue > 0)
        {
            Assert.Equal(revenue + " coins", Text(Card(0) + "Victory/Card/TextMoney"));
        }
    }

    [Fact]
    public void J5_TakingTheRevenueGrowsTheCity()
    {
        Play();
        Build(0).InvestingProbability = 100;
        Build(0).InvestingRevenueMin = 400;
        Build(0).InvestingRevenueMax = 400;
        Invest(0);
        // Ten seconds of duration plus one: the investment ends only on the tick after its time
        // goes below zero.
        Player.Wait(11.2f);
        // The expected money is taken just before accepting, because the drain keeps running.
        int expected = Money + 400;
        Player.Tap("City/Build0");
        Player.Click(Card(0) + "Victory/Card/AcceptButton");
        Assert.Equal(expected, Money);
        // The best score rises along with the money.
        Assert.Equal(expected, GameManager.Instance.BestScore);
        Assert.False(Shown("City/Building3"));
        // The next building and the best score panel appear only about a second after accepting.
        Player.Wait(1.1f);
        Assert.True(Shown("Canvas/BestScore"));
        Assert.True(Shown("City/Building3"));
        Assert.False(Shown("City/Construction3"));
        Assert.False(Shown("City/Building4"));
    }

    [Fact]
    public void J6_DraggingTheMarketFlipsCards()
    {
        Play();
        Player.Tap("City/Build0");
        // A 300 drag to the left flips one card forward, and the selector moves to the matching
        // circle.
        Player.Drag(-300);
        Assert.Equal(1, BuildsMarket.Instance.Index);
        Assert.Contains("sound: Flip", Output);
        Assert.Equal(Player.Find("Canvas/BuildsMarket/Paginations/Circle1").transform.localPosition.x, Player.Find("Canvas/BuildsMarket/PaginationCircleSelect").transform.localPosition.x);
        Player.Wait(2);
        // One card is 1080 wide, so card 1 settles near x = -1080 once the slide ends.
        Assert.InRange(Player.Find("Canvas/BuildsMarket/Cards").transform.localPosition.x, -1081, -1079);
        Player.Drag(300);
        Assert.Equal(0, BuildsMarket.Instance.Index);
        Player.Click("Canvas/BuildsMarket/BackButton");
        Assert.False(Shown("Canvas/BuildsMarket"));
    }

    [Fact]
    public void J7_RewardedVideosEndAnInvestmentAndBringMoney()
    {
        Play();
        Invest(0);
        Player.Tap("City/Build0");
        // A rewarded video completes a running investment at once.
        Player.Click(Card(0) + "InvestProgress/Card/WatchVideoButton");
        Assert.Contains("ad: rewarded video shown", Output);
        Player.Wait(1);
        Assert.Equal(BuildController.State_t.INVESTING_COMPLETE, Build(0).State);
        Player.Click("Canvas/BuildsMarket/BackButton");
        Player.Wait(1);
        Player.Click("Canvas/UpMenu/NeedMoneyButton");
        int before = Money;
        Player.Click("Canvas/NeedMoney/Card/WatchVideoButton");
        // The 100-coin video reward arrives after a short delay, not on the click.
        Assert.Equal(before, Money);
        Player.Wait(0.5f);
        Assert.Equal(before + 100, Money);
    }

    [Fact]
    public void J8_CoinsAndBonusesOnTinyBuilds()
    {
        Play();
        Player.Wait(5);
        int before = Money;
        Player.Tap("City/TinyBuild0/Items/Coin");
        // A coin gives its CoinCost, 10 with the first person.
        Assert.Equal(before + 10, Money);
        Player.Wait(10);
        Player.Tap("City/TinyBuild0/Items/Bonus");
        // A bonus adds one point to every build's chance: 60 becomes 61 and 50 becomes 51.
        Assert.Equal(61, Build(0).InvestingProbability);
        Assert.Equal(51, Build(1).InvestingProbability);
        Assert.True(Shown("Canvas/BonusWindow"));
    }

    [Fact]
    public void J9_ShopSellsAndSelectsPersons()
    {
        Player.Click("Canvas/MainMenu/ShopButton");
        Player.Click("Canvas/Shop/Card1/BuyButton");
        // Until payments are accepted, every purchase is refused and the person stays locked.
        Assert.Contains("store: person1 refused, unpaid", Output);
        Assert.False(PersonsManager.Instance.Persons[1].Avaible);
        UnityPurchasing.AcceptPayments();
        Player.Click("Canvas/Shop/Card1/BuyButton");
        Player.Click("Canvas/Shop/Card1/SelectButton");
        Assert.Equal(1, PersonsManager.Instance.CurrentPersonIndex);
        // Person 1 changes every build: 10 s becomes 8 s, 200-900 becomes 220-990, 60% becomes 65%
        // and the coin becomes 11.
        Assert.Equal(8, Build(0).DurationInSeconds);
        Assert.Equal(220, Build(1).InvestingRevenueMin);
        Assert.Equal(990, Build(1).InvestingRevenueMax);
        Assert.Equal(65, Build(0).InvestingProbability);
        Assert.Equal(11, BuildsManager.Instance.TinyBuilds[0].CoinCost);
        Player.Click("Canvas/Shop/BackButton");
        Assert.Contains("image Canvas/MainMenu/UpMenu/PersonAvatar: Avatar1", Player.ScreenText());
    }

    [Fact]
    public void J10_OptionsSwitchSoundsMusicAndShadows()
    {
        Player.Click("Canvas/MainMenu/OptionsButton");
        Assert.Equal("Sounds: ON", Text("Canvas/Options/SoundsButton/Text"));
        Player.Click("Canvas/Options/SoundsButton");
        Player.Click("Canvas/Options/MusicButton");
        Player.Click("Canvas/Options/ShadowsButton");
        Assert.Equal("Sounds: OFF", Text("Canvas/Options/SoundsButton/Text"));
        Assert.Equal("Music: OFF", Text("Canvas/Options/MusicButton/Text"));
        Assert.Equal("Shadows: OFF", Text("Canvas/Options/ShadowsButton/Text"));
        Assert.Contains("music: stopped", Output);
        // Turning shadows off sets shadowDistance to 0, and turning them on sets it back above 0.
        Assert.Equal(0, QualitySettings.shadowDistance);
        Player.Click("Canvas/Options/ShadowsButton");
        Assert.Equal("Shadows: ON", Text("Canvas/Options/ShadowsButton/Text"));
        Assert.True(QualitySettings.shadowDistance > 0);
    }

    [Fact]
    public void J11_SaveAndLoad()
    {
        UnityPurchasing.AcceptPayments();
        Player.Click("Canvas/MainMenu/ShopButton");
        Player.Click("Canvas/Shop/Card2/BuyButton");
        Player.Click("Canvas/Shop/Card2/SelectButton");
        Player.Click("Canvas/Shop/BackButton");
        Player.Click("Canvas/MainMenu/OptionsButton");
        Player.Click("Canvas/Options/MusicButton");
        Player.Click("Canvas/Options/ShadowsButton");
        Player.Click("Canvas/Options/BackButton");
        Play();
        GameManager.Instance.AddMoney(300);
        Player.Wait(1.1f);
        Invest(1);
        Invest(2);
        int money = Money;
        int remain = Build(2).RemainTime;
        Player.Pause(true);
        // Pausing writes the prefs, and the word money must not appear in the file in plain text.
        Assert.DoesNotContain("money", File.ReadAllText(PlayerPrefs.FilePath));

        Restart();
        Assert.Equal(2, PersonsManager.Instance.CurrentPersonIndex);
        Assert.Equal(money, Money);
        // The best score is 1000 plus the 300 added, and it holds while the money drains
        // afterwards.
        Assert.Equal(1300, GameManager.Instance.BestScore);
        Assert.True(Shown("City/Building3"));
        Assert.Equal(BuildController.State_t.INVESTING_IN_PROCESS, Build(1).State);
        // A running investment is restored with the remaining time it had when saved.
        Assert.Equal(remain, Build(2).RemainTime);
        Assert.True(SoundsManager.Instance.IsSoundsEnabled());
        Assert.False(SoundsManager.Instance.IsMusicEnabled());
        Assert.False(GameManager.Instance.IsShadowsEnabled());
        Player.Click("Canvas/MainMenu/PlayButton");
        // The tutorial shows only on the first Play, even across restarts.
        Assert.False(Shown("Canvas/Tutorial"));
    }

    [Fact]
    public void J12_BankruptThenNewGame()
    {
        Play();
        // At 600 coins per second, 1000 coins run out within two seconds.
        GameManager.Instance.MoneyReducePerSecond = 600;
        Player.Wait(2);
        Assert.True(Shown("Canvas/Bankrupt"));
        // The bankrupt panel shows the highest money reached.
        Assert.Equal("1000", Text("Canvas/Bankrupt/MaxMoney"));
        GameObject oldCity = Player.Find("City");
        Player.Click("Canvas/Bankrupt/NewGameButton");
        Player.Wait(0.1f);
        // Unity's == reports a destroyed object as null, so the new game has replaced the old
        // city.
        Assert.True(oldCity == null);
        Assert.Equal(GameManager.GameState_t.PLAY, GameManager.Instance.GameState);
        Assert.Equal("1000", Text("Canvas/UpMenu/BackgroundMoney/Text"));
        // The raised drain rate carries into the new game, so bankruptcy comes again; its back
        // button leads to the main menu.
        Player.Wait(2);
        Player.Click("Canvas/Bankrupt/BackButton");
        Player.Wait(0.1f);
        Assert.True(Shown("Canvas/MainMenu"));
    }

    [Fact]
    public void J13_LeaderboardShowsThePostedBestScore()
    {
        Player.Click("Canvas/MainMenu/LeaderboardButton");
        Assert.Contains("leaderboard YOUR_LEADERBOARD_ID shown: best score 1000", Output);
        GameManager.Instance.AddMoney(500);
        Player.Quit();
        // Quitting posts the current best score, 1000 + 500.
        Assert.Contains("leaderboard YOUR_LEADERBOARD_ID: score 1500 posted", Output);
    }

    [Fact]
    public void J14_RemoveAds()
    {
        Player.Click("Canvas/MainMenu/CircleNoADS");
        // Store results arrive after a delay.
        Player.Wait(0.5f);
        Assert.Contains("store: noads refused, unpaid", Output);
        Assert.False(AdmobManager.Instance.InterstitialDisabled);
        UnityPurchasing.AcceptPayments();
        Player.Click("Canvas/MainMenu/CircleNoADS");
        Player.Wait(0.5f);
        // Once ads are removed, the button can't be pressed again and no interstitial is shown.
        Assert.Contains("button Canvas/MainMenu/CircleNoADS (not pressable)", Player.ScreenText());
        Play();
        Player.Tap("City/Build0");
        Assert.DoesNotContain("interstitial shown", Output);
    }

    [Fact]
    public void J15_ShareAndRate()
    {
        Player.Click("Canvas/MainMenu/ShareButton");
        Player.Click("Canvas/ShareWindow/FacebookButton");
        Assert.False(Shown("Canvas/ShareWindow"));
        Player.Click("Canvas/MainMenu/ShareButton");
        Player.Click("Canvas/ShareWindow/VKButton");
        Player.Click("Canvas/MainMenu/ShareButton");
        Player.Click("Canvas/ShareWindow/CancelButton");
        Player.Click("Canvas/MainMenu/StarButton");
        Player.Click("Canvas/MainMenu/StudioButton");
        string link = System.Uri.EscapeDataString(GuiManager.StoreUrl);
        Assert.Contains("open url: https://www.facebook.com/sharer/sharer.php?u=" + link, Output);
        Assert.Contains("open url: https://vk.com/share.php?url=" + link, Output);
        Assert.Contains("open url: " + GuiManager.StoreUrl, Output);
        Assert.Contains("open url: https://vk.com/kelbystudio", Output);
        // Two parts means the Facebook share opened exactly once, so VK and Cancel open nothing
        // from Facebook.
        Assert.Equal(2, Output.Split("open url: https://www.facebook.com").Length);
    }

    [Fact]
    public void J16_EscapeGoesBack()
    {
        Play();
        Player.Tap("City/Build0");
        // Escape steps back one level at a time: it closes the market, then goes to the menu, then
        // ends the app.
        Player.Key("escape");
        Assert.False(Shown("Canvas/BuildsMarket"));
        Player.Key("escape");
        Player.Wait(0.1f);
        Assert.True(Shown("Canvas/MainMenu"));
        Player.Key("escape");
        Assert.True(Player.Ended);
    }

    [Fact]
    public void J17_SwipingPansTheCity()
    {
        Play();
        float size = Camera.main.orthographicSize;
        Player.Drag(200);
        // A drag zooms the camera out while it pans the city, and the zoom eases back within two
        // seconds.
        Assert.True(Camera.main.orthographicSize > size);
        Assert.True(Player.Find("City").transform.localPosition.x > 1);
        Player.Wait(2);
        Assert.InRange(Camera.main.orthographicSize, size - 0.01f, size + 0.01f);
    }
}
