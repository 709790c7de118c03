/*
 * Drives the burger-stacking mini game through the Game harness with scene calls, clicks and
 * waits, then checks the scene, the score text, the popups, the saved level and the coins. Each
 * test begins with Start, which boots, stores a burger save at the chosen level, loads the title
 * and play scenes and closes the tutorial message. StackOrder then reads the order shown under
 * MissionBurger and taps its pieces. Score reads MoneyText after removing its commas.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BurgerTests
{
    static string Text(string name) => Game.Find(name).GetComponentInChildren<Text>().text;

    static int Score => int.Parse(Text("MoneyText").Replace(",", ""));

    static bool Shown(string popup) => Game.Find(popup + "(Clone)") != null;

    static void Start(int level = 1)
    {
        Game.Boot();
        DataManager.ins.SetGameHamBarGar(new HamBarGar { level = level });
        Game.Do("call HomeManager HomeManager.LoadTargetScene HamBarGar_Title");
        Game.Do("call TitleManager GameHellStore.TitleManager.LoadPlayScene");
        Game.Do("click TUTOTIALMESSAGE/BackButton");
    }

    // Taps the order's pieces bottom to top (both buns are BUN0 taps), letting each fall; returns the piece count.
    static int StackOrder()
    {
        Transform order = Game.Find("MissionBurger(Clone)").transform;
        // Child 0 is skipped. Each other child's name, with Source_ and (Clone) removed, gives the
        // piece to tap, so Source_BUN1(Clone) becomes BUN1.
        var pieces = Enumerable.Range(1, order.childCount - 1).Select(i => order.GetChild(i).name.Replace("Source_", "").Replace("(Clone)", "")).ToList();
        foreach (string piece in pieces)
        {
            Game.Do("click " + (piece == "BUN1" ? "BUN0" : piece));
            Game.Do("wait 0.4");
        }
        return pieces.Count;
    }

    [Fact]
    public void OrderStackedInOrderSucceedsWhenTheTopBunLands()
    {
        Start();
        Assert.Equal("HamBarGar_Play", Game.Scene);
        Assert.Equal(2, PartTimeManager.ins.GetCount(PARTTIME.HamBarGar));

        int pieces = StackOrder();

        Assert.InRange(pieces, 3, 4);
        // Each piece is worth 100, so a four-piece order must show 400.
        Assert.Equal(pieces * 100, Score);
        Assert.True(Shown("SUCCESSMISSION"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WrongPieceFailsAtOnceAndTheScoreStaysAtZero()
    {
        Start();
        Game.Do("click ONION");

        Assert.True(Shown("FAILMISSION"));
        Assert.Equal(0, Score);
        Assert.Equal(2, Game.Find("MakingBurger(Clone)").transform.childCount);
    }

    [Fact]
    public void StageEndPaysItsRewardAndMovesTheLevelByTheTarget()
    {
        Start(level: 2);
        // Sixty-one seconds of game time runs past the end of the stage. With nothing stacked, the
        // level drops from 2 to 1.
        Game.Do("wait 61");

        Assert.Equal(1, DataManager.ins.GetHamBarGar().level);
        // 1576 is the boot balance of 1500 (CapsuleTests asserts 1500 after a boot) plus the base
        // pay of 75 and the performance pay of 1 that the notice shows.
        Assert.Equal(1576, DataManager.ins.GetCoin());
        Assert.True(Shown("LosePopup"));
        Assert.Equal("기본급 75리본\n성과급 1리본 획득!", Text("RewardNotice(Clone)"));

        Game.Do("click LosePopup/RestartButton");
        // Orders are stacked, up to eight of them, until the score reaches 1500. Reaching that
        // score raises the level back to 2 below.
        for (int i = 0; i < 8 && Score < 1500; i++)
        {
            StackOrder();
            Game.Do("wait 0.6");
        }

        Assert.Equal(2, DataManager.ins.GetHamBarGar().level);
        // The pay is 75 base, plus one coin per 100 points, plus 1. For a score of 1500 this gives
        // 1576 + 75 + 15 + 1 = 1667.
        Assert.Equal(1576 + 75 + Score / 100 + 1, DataManager.ins.GetCoin());
        Game.Do("wait 1.6");
        Assert.True(Shown("NEXTSTAGEPOPUP"));

        // A stage won early stopped the music; the next one plays it again.
        Game.Do("click NEXTSTAGEPOPUP/RestartButton");
        Assert.True(Game.Find("PlayManager").GetComponent<AudioSource>().isPlaying);
    }
}
