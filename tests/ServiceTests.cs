/*
 * Covers play counts per mini-game kind, rewarded ads and in-app purchases against the server. Ad
 * outcomes are set through an environment variable, and store outcomes through
 * UnityPurchasing.ApprovePurchase, before the call that starts them. Results are read from the
 * latest popup of a given sort, the coin total and the server's record or logs.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using Xunit;

public class ServiceTests
{
    /// <summary>
    /// Returns the text of the last open popup of that sort; Last throws if there is none.
    /// </summary>
    static string Notice(POPUP sort) => Game.Popups().Last(p => p.sort == sort).text;

    [Fact]
    public void PlaysLoadPerKindAndAPlayUsesOneOnTheServer()
    {
        Game.Boot();
        // Execute returns the call's result as text such as "= 3"; Trim removes the surrounding
        // whitespace.
        Assert.Equal("= 3", Game.Do("call Managers PartTimeManager.GetCount HellStore").Trim());
        Assert.Equal(3, PartTimeManager.ins.GetCount(PARTTIME.HamBarGar));
        Assert.Equal(3, PartTimeManager.ins.GetCount(PARTTIME.WatchAd));

        Game.Do("call HomeManager HomeManager.LoadTargetScene HellStore_Title");
        Game.Do("call TitleManager GameHellStore.TitleManager.LoadPlayScene");
        // Entering the play scene uses one HellStore play only; the other kinds keep 3.
        Assert.Equal(2, PartTimeManager.ins.GetCount(PARTTIME.HellStore));

        // Rebooting reads the counts back from the server, so the used play stays used.
        Game.Boot(Game.Device, Game.DataPath);
        Assert.Equal(2, PartTimeManager.ins.GetCount(PARTTIME.HellStore));
        Assert.Equal(3, PartTimeManager.ins.GetCount(PARTTIME.HamBarGar));
    }

    [Fact]
    public void NoPlaysLeftRefusesAPlay()
    {
        Game.Boot(serverSettings: "--plays 0");
        Game.Do("call HomeManager HomeManager.LoadTargetScene HellStore_Title");
        Game.Do("call TitleManager GameHellStore.TitleManager.LoadPlayScene");

        // With no plays left, the scene stays on the title and the notice popup shows.
        Assert.Equal("HellStore_Title", Game.Scene);
        Assert.True(Game.Find("PartTimeNoticePopup").activeSelf);
    }

    [Fact]
    public void FinishedAdGivesRibbonsAndUsesAPlay()
    {
        Game.Boot();
        // Boot clears the ad result variable, so this ad finishes. It pays 1500 + 80 = 1580, uses
        // one WatchAd play and is logged on the server.
        Game.Do("call Managers AdsManager.ShowRewardedAd");

        Assert.Equal(1580, DataManager.ins.GetCoin());
        Assert.Equal("보상 80리본이 지급되었습니다.", Notice(POPUP.CommonNotice));
        Assert.DoesNotContain(Game.Popups(), p => p.sort == POPUP.AdWaiting);
        Assert.Equal(2, PartTimeManager.ins.GetCount(PARTTIME.WatchAd));
        Assert.Contains("setadlog.php", Game.ServerRecord());
    }

    [Fact]
    public void SkippedAdUsesAPlayWithoutRibbonsAndFailedAdOnlyNotices()
    {
        Game.Boot();
        // A skipped ad still uses a play but pays no ribbons.
        Environment.SetEnvironmentVariable("STANDIN_AD_RESULT", "Skipped");
        Game.Do("call Managers AdsManager.ShowRewardedAd");

        Assert.Equal("광고를 중단하셨습니다.", Notice(POPUP.CommonNotice));
        Assert.Equal(2, PartTimeManager.ins.GetCount(PARTTIME.WatchAd));

        Environment.SetEnvironmentVariable("STANDIN_AD_RESULT", "Failed");
        Game.Do("call Managers AdsManager.ShowRewardedAd");

        Assert.Equal("광고 불러오기를 실패하였습니다.\n잠시 후 다시 시도해주세요.", Notice(POPUP.CommonNotice));
        // A failed ad only shows its notice. The play count stays at 2 and the ribbons at 1500.
        Assert.Equal(2, PartTimeManager.ins.GetCount(PARTTIME.WatchAd));
        Assert.Equal(1500, DataManager.ins.GetCoin());
        Assert.DoesNotContain(Game.Popups(), p => p.sort == POPUP.AdWaiting);
    }

    [Fact]
    public void StoreDeclinesAPurchaseAndAnApprovedOneIsLoggedAndPaid()
    {
        Game.Boot();
        Game.Do("call Managers PopupManager.ShowPopup CashShopPanel true");
        // Without approval, the purchase is not completed and the ribbons stay at 1500.
        Game.Do("call Managers IAPManager.BuyConsumable 1");

        Assert.Equal("결제가 완료되지 않았습니다.", Notice(POPUP.RibbonProductPurchaseNotice));
        Assert.Equal(1500, DataManager.ins.GetCoin());

        // Once coin_1000 is approved, buying it pays 1500 + 1000 = 2500, and the server's purchase
        // log answers "purchased".
        UnityPurchasing.ApprovePurchase("coin_1000");
        Game.Do("call Managers IAPManager.BuyConsumable 1");

        Assert.Equal("감사합니다.\n1000리본 획득!", Notice(POPUP.RibbonProductPurchaseNotice));
        Assert.Equal(2500, DataManager.ins.GetCoin());
        var log = UnityWebRequest.Get(ServerTool.DataURL + "getpurchaselog.php?uid=" + ServerTool.GetCUID() + "&service=" + ServerTool.Service + "&productname=coin_1000");
        log.SendWebRequest();
        Engine.Frame();
        Assert.Equal("purchased", log.downloadHandler.text);
    }

    [Fact]
    public void FirstPurchaseProductSellsOnceAndNeedsTheServer()
    {
        Game.Boot();
        UnityPurchasing.ApprovePurchase("coin_first");
        Game.Do("call Managers DataManager.BuyFirstRibbonProduct");
        // The first-purchase product takes the ribbons from 1500 to 3000.
        Assert.Equal(3000, DataManager.ins.GetCoin());

        UnityPurchasing.ApprovePurchase("coin_first");
        // A second approved purchase of the same product is refused and pays nothing.
        Game.Do("call Managers DataManager.BuyFirstRibbonProduct");
        Assert.Equal("이미 구매하신 상품입니다.", Notice(POPUP.RibbonProductPurchaseNotice));
        Assert.Equal(3000, DataManager.ins.GetCoin());

        // Pointing the proxy away from the server makes the server check fail, so the network
        // notice shows instead.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
        Game.Do("call Managers DataManager.BuyFirstRibbonProduct");
        Assert.Equal("인터넷 연결 상태를 확인해주세요.", Notice(POPUP.RibbonProductPurchaseNotice));
    }
}
