using GoogleMobileAds;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void BuildsOptionsFollowThePersonAndBonusesWithinTheirClamps()
    {
        PersonsManager.Instance.Persons[0].RevenuePercent = 50;
        BuildsManager.Instance.InvestingProbabilityByBonuses = 5;
        BuildsManager.Instance.UpdateBuildsOptions();
        Assert.Equal(50, Build(0).InvestingRevenueMin);
        // The first person's chance of 60 plus 5 bonus points gives 65.
        Assert.Equal(65, Build(0).InvestingProbability);
        Assert.Equal(10, BuildsManager.Instance.TinyBuilds[0].CoinCost);

        // Options change only when UpdateBuildsOptions runs.
        PersonsManager.Instance.Persons[2].InvestingDurationPercent = 100;
        PersonsManager.Instance.SelectCurrentPeson(2);
        BuildsManager.Instance.InvestingProbabilityByBonuses = 90;
        BuildsManager.Instance.UpdateBuildsOptions();
        // Durations are held at one second at least, and chances at 100 at most.
        Assert.All(BuildsManager.Instance.Builds, build => Assert.Equal(1, build.DurationInSeconds));
        Assert.All(BuildsManager.Instance.Builds, build => Assert.Equal(100, build.InvestingProbability));
        Assert.Equal(12, BuildsManager.Instance.TinyBuilds[0].CoinCost);
    }

    [Fact]
    public void CardShowsDurationFormsCountdownAndWhetherItCanBePaid()
    {
        Play();
        Build(0).DurationInSeconds = 3600;
        Build(1).DurationInSeconds = 45;
        // 99 coins is below the 100 cost, so the pay button is disabled; exactly 100 can be paid
        // down to 0.
        GameManager.Instance.Money = 99;
        Player.Tap("City/Build0");
        // Whole hours show without minutes, and anything under a minute shows in seconds.
        Assert.Equal("1h", Text(Card(0) + "InvestRequest/Card/TimeIcon/TimeText"));
        Assert.Equal("45sec.", Text(Card(1) + "InvestRequest/Card/TimeIcon/TimeText"));
        Assert.Equal("5min.", Text(Card(2) + "InvestRequest/Card/TimeIcon/TimeText"));
        Assert.False(Player.Find(Card(0) + "InvestRequest/Card/PayButton").GetComponent<UnityEngine.UI.Button>().interactable);
        Player.Click("Canvas/BuildsMarket/BackButton");
        GameManager.Instance.Money = 100;
        Invest(0);
        Assert.Equal(0, Money);
        Player.Tap("City/Build0");
        Assert.Equal("01:00:00", Text(Card(0) + "InvestProgress/Card/TimerText"));
    }

    [Fact]
    public void InvestmentEndsBelowZeroAndItsChanceDecidesTheRevenue()
    {
        Play();
        Build(0).InvestingProbability = 0;
        Invest(0);
        // At 1 second remaining, the investment is still running after one tick and ends only
        // after the second.
        Build(0).RemainTime = 1;
        Player.Wait(1);
        Assert.Equal(BuildController.State_t.INVESTING_IN_PROCESS, Build(0).State);
        Player.Wait(1);
        Assert.Equal(BuildController.State_t.INVESTING_COMPLETE, Build(0).State);
        Assert.Equal(0, Build(0).InvestingRevenue);
        Assert.Contains("sound: Build", Output);
        Player.Tap("City/Build0");
        Player.Click(Card(0) + "Defeat/Card/AcceptButton");
        Player.Wait(1.1f);
        // A defeat is followed about a second later by the encouragement panel.
        Assert.True(Shown("Canvas/WeCanDoIt"));

        Build(0).InvestingProbability = 100;
        Invest(0);
        Build(0).RemainTime = 0;
        Player.Wait(1);
        // A 100% chance always gives revenue, within build 0's range of 50-300.
        Assert.InRange(Build(0).InvestingRevenue, 50, 300);
    }

    [Fact]
    public void BuildPlaysItsBuildAnimationBeforeItIsReady()
    {
        GameObject node = new GameObject("Build");
        // The building phase lasts as long as its BuildBlou clip, here one second.
        node.AddComponent<Animation>().clips = new[] { new AnimationClip { name = "BuildBlou", length = 1 } };
        Build build = node.AddComponent<Build>();
        build.Initialize();
        // global:: is needed because Build also names the helper method in this class.
        build.SetState(global::Build.State_t.NOT_YET_BUILT);
        Assert.False(node.activeSelf);
        build.SetState(global::Build.State_t.BUILDING);
        Assert.True(node.activeSelf);
        Player.Wait(0.5f);
        Assert.Equal(global::Build.State_t.BUILDING, build.State);
        Player.Wait(0.6f);
        Assert.Equal(global::Build.State_t.READY_TO_INVESTING, build.State);
    }

    [Fact]
    public void BackClosesPanelsInOrder()
    {
        Player.Click("Canvas/MainMenu/TutorialButton");
        Player.Click("Canvas/MainMenu/OptionsButton");
        // The first back closes the tutorial and leaves the options open.
        Player.Click("Canvas/Options/BackButton");
        Assert.False(Shown("Canvas/Tutorial"));
        Assert.True(Shown("Canvas/Options"));
        Player.Key("escape");
        Assert.False(Shown("Canvas/Options"));
        Player.Click("Canvas/MainMenu/ShopButton");
        Player.Key("escape");
        Player.Click("Canvas/MainMenu/UpMenu/NeedMoneyButton");
        Player.Key("escape");
        Assert.True(Shown("Canvas/MainMenu"));
        // Backing out of need-money in the menu doesn't leave the play bar shown.
        Assert.False(Shown("Canvas/UpMenu"));

        Play();
        Player.Click("Canvas/UpMenu/NeedMoneyButton");
        int money = Money;
        // Money doesn't drain while need-money is open, and the drain resumes after it closes.
        Player.Wait(2);
        Assert.Equal(money, Money);
        Player.Key("escape");
        Assert.False(Shown("Canvas/NeedMoney"));
        Player.Wait(1.1f);
        Assert.True(Money < money);
    }

    [Fact]
    public void AdsLoadAgainAfterAFailedLoad()
    {
        Player.Reset();
        AdSettings.FailLoads = true;
        Launch();
        Assert.False(AdmobManager.Instance.IsRewardVideoLoaded() || AdmobManager.Instance.InterstitialLoaded);
        AdSettings.FailLoads = false;
        // A failed load is retried after ten seconds: nothing is loaded at 9.9 s, and both ad
        // kinds are loaded by 10.1 s.
        Player.Wait(9.9f);
        Assert.False(AdmobManager.Instance.IsRewardVideoLoaded());
        Player.Wait(0.2f);
        Assert.True(AdmobManager.Instance.IsRewardVideoLoaded() && AdmobManager.Instance.InterstitialLoaded);
    }

    [Fact]
    public void NewGameKeepsTheManagersAndThePersonsOptions()
    {
        UnityPurchasing.AcceptPayments();
        Player.Click("Canvas/MainMenu/ShopButton");
        Player.Click("Canvas/Shop/Card1/BuyButton");
        Player.Click("Canvas/Shop/Card1/SelectButton");
        Player.Click("Canvas/Shop/BackButton");
        Play();
        GameManager.Instance.MoneyReducePerSecond = 600;
        Player.Wait(2);
        GameManager.Instance.MoneyReducePerSecond = 0;
        Player.Click("Canvas/Bankrupt/NewGameButton");
        Player.Wait(0.1f);
        // The new game keeps the chosen person's eight-second duration and a single GameManager.
        Assert.Equal(8, Build(0).DurationInSeconds);
        Assert.Single(Object.FindObjectsOfType<GameManager>());
        Player.Click("Canvas/UpMenu/NeedMoneyButton");
        Player.Click("Canvas/NeedMoney/Card/WatchVideoButton");
        Player.Wait(1);
        // With the drain at 0, the new game's 1000 coins plus the 100-coin video reward make 1100.
        Assert.Equal(1100, Money);
    }
}
