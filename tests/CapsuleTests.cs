/*
 * Drives the capsule (gacha) scene and its recycle scene through the Game harness, checking coins,
 * owned clothing, capsule-coin pieces, the server record, notices and on-screen texts. Each test
 * boots and loads the Gacha scene first. Purchases, recycling and exchanges then run through
 * manager methods called by text commands, and Tiles taps items in the recycle list. Counts are
 * read from DataManager before and after a step, so several checks compare differences with counts
 * taken earlier.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CapsuleTests
{
    static string Text(string name) => Game.Find(name).GetComponent<Text>().text;
    static int Pieces() => DataManager.ins.GetGachaCoinPieceNumber(GACHACOINRATING.Bronze);
    static int Coins() => DataManager.ins.GetGahcaCoinNumber(GACHACOINRATING.Bronze);

    static void Gacha()
    {
        Game.Boot();
        Game.Do("call HomeManager HomeManager.LoadTargetScene Gacha");
    }

    [Fact]
    public void CapsuleBoughtWithRibbonsIsOwnedFallsAndShowsItsResult()
    {
        Gacha();
        Assert.False(Game.Find("LoadingPanel").activeSelf);
        Game.Do("click GachaButton0");
        // Machine 0 is priced at 100 ribbons or 1 capsule coin.
        Assert.Equal(("100", "1"), (Text("RibbonPrice"), Text("GachaCoinPrice")));
        var before = DataManager.ins.GetPossessionClothingIDList();

        // The false argument pays with ribbons, which takes 100 from the boot balance of 1500.
        Game.Do("call GachaManager GachaManager.ReBuyGacha false");
        Assert.Equal(1400, DataManager.ins.GetCoin());
        // The won item is the one owned ID that was missing before the purchase.
        Clothing won = SourceManager.ins.GetClothing(DataManager.ins.GetPossessionClothingIDList().Except(before).First());
        Assert.Contains(won.GetClothingID(), SourceManager.ins.GetGacha(0).gachaClothingList);
        // An item with a hair-back part adds two IDs to the owned list; any other item adds one.
        Assert.Equal(SourceManager.ins.GetHairBack(won.GetClothingID()) == null ? 1 : 2, DataManager.ins.GetPossessionClothingIDList().Count - before.Count);
        // The pattern allows any number of spaces after the colon in the record's JSON.
        Assert.Matches("\"clothingID\": *\"" + won.GetClothingID() + "\"", Game.ServerRecord());
        // The result panel stays closed while the capsule falls and opens after the two-second
        // wait.
        Assert.False(Game.Find("GachaResultPanel").activeSelf);

        Game.Do("wait 2");
        Assert.True(Game.Find("GachaResultPanel").activeSelf);
        Assert.Matches(SourceManager.ins.GetClothingRatingName(won.GetRating()) + " '.+'\n아이템을 획득하였어요!$", Text("ResultText"));
        Assert.Equal("rarity_" + won.GetRating(), Game.Find("GachaResultPanel").GetComponent<GachaResultPanel>().rarityImage.sprite.name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LockedMachineAndTooFewCapsuleCoinsAreRefusedWithNotices()
    {
        Gacha();
        int owned = DataManager.ins.GetPossessionClothingIDList().Count;
        Game.Do("click GachaButton3");
        Game.Do("call GachaManager GachaManager.ReBuyGacha false");
        // Machine 3 refuses the purchase and raises exactly one popup, a common notice.
        Assert.Equal((POPUP.CommonNotice, "구매 기간이 지난 상품입니다."), Assert.Single(Game.Popups()));

        Game.Do("click GachaButton0");
        // The true argument pays with capsule coins. With too few of them, a notice is shown, and
        // the coins and the owned count stay as they were.
        Game.Do("call GachaManager GachaManager.ReBuyGacha true");
        Assert.Equal((POPUP.CommonNotice, "캡슐 코인이 부족합니다."), Game.Popups().Last());
        Assert.Equal((1500, owned), (DataManager.ins.GetCoin(), DataManager.ins.GetPossessionClothingIDList().Count));
    }

    [Fact]
    public void RecyclerTutorialRunsOnceAndSpareCopiesRecycleIntoPieces()
    {
        Gacha();
        DataManager.ins.GainClothingItem(170000, 2);
        Game.Do("click LoadRecycleSceneBrn");
        string line = $"어서 오세요, {DataManager.ins.GetNickName()}님! 여기는 옷 분해소예요.";
        Game.Do("wait 0.3");
        // Shortly after the scene opens, the text is typing out: the shown text is a start of the
        // line that is not empty and is shorter than the line.
        Assert.StartsWith(Text("TutorialText"), line);
        Assert.InRange(Text("TutorialText").Length, 1, line.Length - 1);
        Game.Do("wait 2");
        Assert.Equal(line, Text("TutorialText"));
        // The loop clicks through the tutorial speech until its filter closes, with a limit of 20
        // clicks so the test cannot loop forever.
        for (int i = 0; i < 20 && Game.Find("TutorialFilter").activeSelf; i++) Game.Do("call SpeechManager SpeechManager.DoClick");
        Assert.False(Game.Find("TutorialFilter").activeSelf);

        Game.Do("call RecycleManager RecycleManager.OpenRecycleMenu");
        // Two taps on the same item queue two copies, so two boxes with the same name are listed
        // below.
        Tiles.Tap(170000, true);
        Tiles.Tap(170000, true);
        Game.Do("call RecycleManager RecycleManager.ShowRecyclingItemList");
        Assert.Equal(new[] { "단발머리앞", "단발머리앞" }, Game.Active<RecycleItemBox>().Select(b => b.nameText.text));
        // Cancelling the second box leaves one copy queued, so the total reads 1.
        Game.Do("call RecycleItemBox[1] RecycleItemBox.CancleThisClothingRecycle");
        Assert.Equal("1", Text("TotalRecyclingNum"));
        Game.Do("call RecycleManager RecycleManager.DestroyRecyclingItemList");
        Game.Do("call RecycleManager RecycleManager.DoRecycle");

        // Recycling one copy gives one piece and leaves two copies of 170000.
        Assert.Equal((1, 2), (Pieces(), DataManager.ins.GetClothingItemNumber(170000)));
        Assert.Equal("일반 조각 X1", Text("PieceResult"));
        Assert.Contains(Tiles.Children("UI_Message"), m => m.name == "RecycleSuccess(Clone)");

        Game.Do("call RecycleManager RecycleManager.LoadHomeScene");
        Assert.Equal("Gacha", Game.Scene);
        // A second visit to the recycler skips the tutorial, because its filter stays closed.
        Game.Do("click LoadRecycleSceneBrn");
        Assert.False(Game.Find("TutorialFilter").activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RecycleTapsCountToTheSpareCopiesPiecesGoByRatingAndTenMakeACapsuleCoin()
    {
        Gacha();
        DataManager.ins.GainClothingItem(260000, 2);
        foreach (int id in new[] { 230001, 190000, 140000 }) DataManager.ins.GainClothingItem(id, 2);
        Game.Do("click LoadRecycleSceneBrn");
        for (int i = 0; i < 20 && Game.Find("TutorialFilter").activeSelf; i++) Game.Do("call SpeechManager SpeechManager.DoClick");
        Game.Do("call RecycleManager RecycleManager.OpenRecycleMenu");

        var counts = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            Tiles.Tap(260000, true);
            counts.Add(Tiles.Item(260000, true).numberText.text);
        }
        // The third tap wraps the selection back to 0 out of the 2 copies.
        Assert.Equal(new[] { "1/2", "2/2", "0/2" }, counts);

        // The third tap above left 260000 at 0, so one tap now selects a single copy. Each recycle
        // uses one copy and gives the listed number of pieces: 1, 2, 3 and 5.
        foreach (var (id, pieces) in new[] { (260000, 1), (230001, 2), (190000, 3), (140000, 5) })
        {
            int before = Pieces(), copies = DataManager.ins.GetClothingItemNumber(id);
            Tiles.Tap(id, true);
            Game.Do("call RecycleManager RecycleManager.DoRecycle");
            Assert.Equal((pieces, copies - 1), (Pieces() - before, DataManager.ins.GetClothingItemNumber(id)));
        }

        // The four recycles gave 1 + 2 + 3 + 5 = 11 pieces. Ten are traded for one capsule coin,
        // which leaves 1.
        Game.Do("call RecycleManager RecycleManager.ExchangeGachaCoin Bronze");
        Assert.Equal((1, 1, "1"), (Coins(), Pieces(), Text("BronzeCoinText")));
        Assert.Equal((POPUP.CommonNotice, "교환에 성공했습니다!"), Game.Popups().Last());
        // With one piece left, the second exchange is refused, and the coin and piece counts stay
        // at 1 each.
        Game.Do("call RecycleManager RecycleManager.ExchangeGachaCoin Bronze");
        Assert.Equal((1, 1), (Coins(), Pieces()));
        Assert.Equal((POPUP.CommonNotice, "조각이 부족합니다!"), Game.Popups().Last());
    }
}
