/*
 * Checks start-up: sign-up and first data for a new player, reload for a returning player, a
 * player signed up without a first save, a forced update, a missing server, losing the heartbeat
 * and the check that takes back a sudden jump in ribbons. Several tests call the server directly
 * with UnityWebRequest, then run one Engine.Frame so the request finishes before the next Boot.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class StartUpTests
{
    [Fact]
    public void NewPlayerSignsUpLoadsEverythingAndReachesHome()
    {
        Game.Boot();

        Assert.Equal("Home", Game.Scene);
        // The server id is derived from the booted device id.
        Assert.Equal(ServerTool.ConvertUID(Game.Device), ServerTool.GetCUID());
        Assert.Equal(1500, DataManager.ins.GetCoin());
        // The default nickname is a fixed prefix plus the player's index id.
        Assert.Equal("커뮤돌_" + DataManager.ins.GetUserIndexID(), DataManager.ins.GetNickName());
        Assert.Equal(new List<int> { 150000, 100003, 110000, 120000, 230000, 260000, 310010, 360003, 350007, 170000, 160000 },
            DataManager.ins.GetCurrentClothingIDList());
        Assert.Equal(18, DataManager.ins.GetPossessionClothingIDList().Count);
        Assert.All(Enumerable.Range(0, 4), i => Assert.Empty(DataManager.ins.GetPreset(i).clothingIDList));
        Assert.Equal(3, PartTimeManager.ins.GetCount(PARTTIME.HellStore));
        Assert.NotNull(SourceManager.ins.GetClothing(310010));
        Assert.Equal(5, SourceManager.ins.GetGachaList().Count);
        // The ban-word list is already loaded at start-up, so a listed word filters to nothing.
        Assert.Equal("", Enums.BanText("바보"));
        Assert.Empty(Game.Popups());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ReturningPlayerGetsDataRibbonsAndNicknameBack()
    {
        Game.Boot();
        string index = DataManager.ins.GetUserIndexID();
        DataManager.ins.GainCoin(-500);
        DataManager.ins.SetNickName("돌아온돌");
        // The half-second wait lets the coin and nickname saves finish before the reboot.
        Game.Do("wait 0.5");

        Game.Boot(Game.Device, Game.DataPath);

        Assert.Equal("Home", Game.Scene);
        Assert.Equal(index, DataManager.ins.GetUserIndexID());
        // The reloaded ribbons are 1500 - 500 = 1000.
        Assert.Equal(1000, DataManager.ins.GetCoin());
        Assert.Equal("돌아온돌", DataManager.ins.GetNickName());

        // A free-coin answer that is no number keeps the saved ribbons.
        UnityWebRequest.Post(ServerTool.DataURL + "setfreecoin.php", new Dictionary<string, string>
            { ["uid"] = ServerTool.GetCUID(), ["service"] = ServerTool.Service, ["amount"] = "<html>error</html>" }).SendWebRequest();
        Engine.Frame();
        Game.Boot(Game.Device, Game.DataPath);
        // Rebooting then keeps the 1000 saved ribbons.
        Assert.Equal(1000, DataManager.ins.GetCoin());
    }

    [Fact]
    public void APlayerSignedUpWithoutAFirstSaveStartsWithTheNewPlayersData()
    {
        // This Boot only brings up the engine and server needed to send the sign-up request for a
        // second device.
        Game.Boot();
        string device = System.Guid.NewGuid().ToString("N");
        UnityWebRequest.Get(ServerTool.DataURL + "signup.php?uid=" + ServerTool.ConvertUID(device) + "&service=" + ServerTool.Service).SendWebRequest();
        Engine.Frame();

        // Booting that device finds the player signed up but with nothing saved, and it gets the
        // new player's defaults.
        Game.Boot(device);

        Assert.Equal(1500, DataManager.ins.GetCoin());
        Assert.Equal("커뮤돌_" + DataManager.ins.GetUserIndexID(), DataManager.ins.GetNickName());
        Assert.Equal(11, DataManager.ins.GetCurrentClothingIDList().Count);
        Assert.Empty(Game.Popups());
    }

    [Fact]
    public void ServerVersionAboveTheGamesShowsForceUpdate()
    {
        // With run false, Boot does not run to idle. The loop steps frames one by one, up to 100,
        // until the ForceUpdate popup appears.
        Game.Boot(serverSettings: "--version 98", run: false);

        bool shown = false;
        for (int i = 0; i < 100 && !shown; i++)
        {
            Engine.Frame();
            shown = Game.Popups().Any(p => p.sort == POPUP.ForceUpdate);
        }
        Assert.True(shown);
    }

    [Fact]
    public void NoServerShowsNetworkPopup()
    {
        // Without a server, the proxy points at a free port, so start-up raises the network popup.
        Game.Boot(server: false);

        Assert.Contains(Game.Popups(), p => p.sort == POPUP.Network);
    }

    [Fact]
    public void HeartbeatFailingFiveTimesShowsNetworkPopup()
    {
        Game.Boot();
        // A port freed just now has nothing listening on it, so each heartbeat fails.
        System.Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Game.FreePort());

        Game.Do("wait 3");
        // Three seconds of failures are not yet enough for the popup; six seconds are.
        Assert.Empty(Game.Popups());
        Game.Do("wait 3");

        Assert.Contains(Game.Popups(), p => p.sort == POPUP.Network);
    }

    [Fact]
    public void RibbonJumpWithinASecondIsTakenBack()
    {
        Game.Boot();
        // The first wait lets the ribbon check settle before the jump.
        Game.Do("wait 1.1");

        DataManager.ins.GainCoin(10000);
        Game.Do("wait 1.1");

        // A 10,000 rise within about a second is undone back to 1500, and a network popup shows
        // the abnormal-activity text.
        Assert.Equal(1500, DataManager.ins.GetCoin());
        Assert.Contains(Game.Popups(), p => p.sort == POPUP.Network && p.text == "비정상 작동이 감지되었습니다.");
    }
}
