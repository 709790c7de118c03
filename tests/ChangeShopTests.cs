/*
 * Runs the change-making mini-game end to end on a booted game: each test seeds the saved stage
 * level and high score, opens the play scene, then taps coin buttons and advances game time. The
 * checks cover clears, fails, level changes, the ribbons paid out and the record panel. PayChange
 * is the shared step that reads the two money labels and pays the difference.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChangeShopTests
{
    /// <summary>
    /// Takes the first Text under the named object; Game.Find prefers an active object of that name
    /// and falls back to an inactive one.
    /// </summary>
    static string Text(string name) => Game.Find(name).GetComponentInChildren<Text>().text;

    /// <summary>
    /// Keeps only the digits of the label, so "물품 금액: 1,200원" gives 1200; a label with no digits
    /// makes int.Parse throw.
    /// </summary>
    static int Won(string name) => int.Parse(new string(Text(name).Where(char.IsDigit).ToArray()));

    static void Play(int level, int highScore = 0)
    {
        // Boot has to come first: it resets the engine and data, so the store data set next is the
        // data the play scene reads.
        Game.Boot();
        DataManager.ins.SetGameHellStore(new HellStore { level = level, highScore = highScore });
        // The store data is set before the title scene loads, so the stage opens at the seeded
        // level.
        Game.Do("call HomeManager HomeManager.LoadTargetScene HellStore_Title");
        Game.Do("call TitleManager GameHellStore.TitleManager.LoadPlayScene");
        // The wait lets the first customer arrive before a test reads the money labels.
        Game.Do("wait 0.6");
    }

    // Taps the change the waiting customer is owed, largest coins first, then waits for the next customer.
    static void PayChange()
    {
        // The loop pays largest coin first. For example, 5,000 paid on a 1,200 total leaves 3,800:
        // three 1000 taps, then one 500, then three 100. Any rest below 100 is left unpaid.
        int[] coins = { 50000, 10000, 5000, 1000, 500, 100 };
        int rest = Won("Money_GOT") - Won("Money_TOTAL");
        foreach (int coin in coins)
        {
            // Each click lowers rest by the coin's value, and the loop moves to the next smaller
            // coin once rest falls below this one.
            for (; rest >= coin; rest -= coin) Game.Do("click WON" + coin);
        }
    }

    [Fact]
    public void ExactChangeClearsACustomerAndOverpayingFailsOne()
    {
        Play(1);
        Assert.Equal("HellStore_Play", Game.Scene);
        // Entering play uses one of the three HellStore plays a new player starts with.
        Assert.Equal(2, PartTimeManager.ins.GetCount(PARTTIME.HellStore));
        Assert.Equal("물품 금액: 1,200원", Text("Money_TOTAL"));

        PayChange();
        Assert.Equal("1/3", Text("ClearCountText"));
        Assert.True(Game.Find("MissionClearMessage(Clone)").activeSelf);

        // The wait brings the next customer. A lone 100 tap is not yet a fail, but adding 50,000
        // overpays. That fails the customer, plays the fail sound and leaves the clear count
        // unchanged.
        Game.Do("wait 0.6");
        Game.Do("click WON100");
        Assert.Null(Game.Find("MissionFailMessage(Clone)"));
        Game.Do("click WON50000");
        Assert.True(Game.Find("MissionFailMessage(Clone)").activeSelf);
        Assert.Contains(Game.Active<AudioSource>(), a => a.isPlaying && a.clip.name == "hellstore_MISSIONFAIL");
        Assert.Equal("1/3", Text("ClearCountText"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TimeOutDropsALevelButNotBelowTwoWithTheBaseReward()
    {
        Play(3);
        // With no taps, 62 seconds of game time lets the stage run out.
        Game.Do("wait 62");

        Assert.Equal(2, DataManager.ins.GetGameHellStore().level);
        // 1500 starting ribbons plus the 75 base pay shown on the fail panel.
        Assert.Equal(1575, DataManager.ins.GetCoin());
        Assert.Equal("실패.....\n기본급 75리본 획득\n재도전할까요?", Text("StageFailPanel"));

        Game.Do("call PlayManager GameHellStore.PlayManager.RestartStage");
        Game.Do("wait 62");
        // A second time-out at level 2 keeps the level at 2 and pays another 75: 1575 + 75 = 1650.
        Assert.Equal(2, DataManager.ins.GetGameHellStore().level);
        Assert.Equal(1650, DataManager.ins.GetCoin());
    }

    [Fact]
    public void ClearRaisesTheLevelToElevenWhoseEndlessStageRecordsTheHighScore()
    {
        Play(10);
        // Twelve paid customers are enough to clear the level-10 stage; the wait after each one
        // brings the next.
        for (int i = 0; i < 12; i++)
        {
            PayChange();
            Game.Do("wait 0.6");
        }

        Assert.Equal(11, DataManager.ins.GetGameHellStore().level);
        // Starting 1500, plus the 75 base pay, plus 24 more for this clear.
        Assert.Equal(1500 + 75 + 24, DataManager.ins.GetCoin());
        Assert.True(Game.Find("StageClearPanel").activeSelf);

        Game.Do("call PlayManager GameHellStore.PlayManager.RestartStage");
        Game.Do("wait 0.6");
        // Level 11 shows no target count, so it runs as the endless stage.
        Assert.Equal("0/0", Text("ClearCountText"));
        PayChange();
        // One customer served, then a time-out ends the endless stage and records 1 as the high
        // score without changing the level.
        Game.Do("wait 62");

        Assert.Equal(1, DataManager.ins.GetGameHellStore().highScore);
        Assert.Equal(11, DataManager.ins.GetGameHellStore().level);
        Assert.StartsWith("기록 경신!\n현재 기록: 1명", Text("RecordPanel"));
    }

    [Fact]
    public void AFailInTheStagesLastSecondsBringsNoCustomerAfterTheEnd()
    {
        Play(11);
        // The cap of 200 rounds ends the loop even if the timer never shows exactly "1초".
        for (int i = 0; i < 200 && Text("StageTimerText") != "1초"; i++)
        {
            PayChange();
            Game.Do("wait 0.6");
        }
        // Overpaying in the last second fails that customer. The following wait outlasts the
        // stage, so the record panel shows and the customer image stays off.
        Game.Do("click WON50000");
        Game.Do("wait 1");

        Assert.True(Game.Find("RecordPanel").activeSelf);
        Assert.False(Game.Find("CustomerImage").GetComponent<Image>().enabled);
    }
}
