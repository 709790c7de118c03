/*
 * xUnit tests that drive the wardrobe and shop scenes through Game.Do command strings (click,
 * call, type, wait), then check manager state and UI objects. Each test calls Game.Boot through
 * Room or Shop before touching tiles, because the Tiles helpers look up objects that only exist
 * once a scene is loaded. Tiles finds a tile by rebuilding the box's order: owned IDs reversed and
 * filtered to one sort. It assumes that order matches the child order in the box. Worn reads the
 * room's live outfit, while DataManager holds the saved one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Taps on inventory tiles as a player makes them: category tab, detail tab, scroll the box, tap the tile.
static class Tiles
{
    // The tile's place in its box: the inventory lists owned items from the last owned one (in Recycle only spare copies).
    static int Index(Clothing c, bool spare) => DataManager.ins.GetPossessionClothingIDList().AsEnumerable().Reverse()
        .Where(id => SourceManager.ins.GetClothing(id).GetSort() == c.GetSort() && (!spare || DataManager.ins.GetClothingItemNumber(id) > 1))
        .ToList().IndexOf(c.GetClothingID());

    /// <summary>
    /// Returns a path such as Box_&lt;sort&gt;/ClothingItem[n]; when the item is not in the
    /// filtered list, IndexOf gives -1 and n is -1.
    /// </summary>
    public static string Of(int id, bool spare = false)
    {
        Clothing c = SourceManager.ins.GetClothing(id);
        return $"Box_{c.GetSort()}/ClothingItem[{Index(c, spare)}]";
    }

    /// <summary>
    /// The order of steps matters: open the category tab, then the detail tab, then move the box to
    /// x -2000 and wait 0.1 seconds, and only then click the tile path.
    /// </summary>
    public static void Tap(int id, bool spare = false)
    {
        string sort = SourceManager.ins.GetClothing(id).GetSort().ToString();
        // The category tab's name comes from the detail tab's parent, so a parent named
        // DetailCateTabsX gives CateTabX.
        Game.Do("click " + Game.Find("Tab_" + sort).transform.parent.name.Replace("DetailCateTabs", "CateTab"));
        Game.Do("click Tab_" + sort);
        Game.Do($"call Box_{sort} RectTransform.set_anchoredPosition -2000,0");
        Game.Do("wait 0.1");
        Game.Do("click " + Of(id, spare));
    }

    /// <summary>
    /// Reads the component by child index, so it gives the right tile only while the box's children
    /// follow Index's order.
    /// </summary>
    public static ClothingItem Item(int id, bool spare = false)
    {
        Clothing c = SourceManager.ins.GetClothing(id);
        return Game.Find("Box_" + c.GetSort()).transform.GetChild(Index(c, spare)).GetComponent<ClothingItem>();
    }

    public static List<GameObject> Children(string name)
    {
        Transform t = Game.Find(name).transform;
        return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject).ToList();
    }
}

public class WardrobeTests
{
    /// <summary>
    /// Live outfit of the room, which changes on every tap before anything is saved.
    /// </summary>
    static List<int> Worn() => CharacterRoomManager.ins.GetCurrentClothingIDList();

    /// <summary>
    /// Grants one copy of each ID before the CharacterRoom scene loads.
    /// </summary>
    static void Room(params int[] owned)
    {
        Game.Boot();
        foreach (int id in owned) DataManager.ins.GainClothingItem(id, 1);
        Game.Do("call HomeManager HomeManager.LoadTargetScene CharacterRoom");
    }

    [Fact]
    public void TileTapWearsCountsShowWornCopySaveAndHomeDrawsIt()
    {
        Room();
        // The text reads unworn copies over owned copies: the worn 100003 shows 0/1, and tapping
        // 100005 swaps the two.
        Assert.Equal(("0/1", "1/1"), (Tiles.Item(100003).numberText.text, Tiles.Item(100005).numberText.text));
        Assert.Equal("rarity_Normal", Tiles.Item(100005).rarityImg.sprite.name);

        Tiles.Tap(100005);
        Assert.Equal(("1/1", "0/1"), (Tiles.Item(100003).numberText.text, Tiles.Item(100005).numberText.text));
        Assert.Equal("구릿빛 피부", Game.Find("ClothingNameText").GetComponent<Text>().text);
        // Saving shows exactly one SaveCharacter popup and copies the outfit into DataManager.
        Game.Do("call CharacterRoomManager CharacterRoomManager.SaveCurrentClothingList");
        Assert.Equal(POPUP.SaveCharacter, Assert.Single(Game.Popups()).sort);
        Assert.Contains(100005, DataManager.ins.GetCurrentClothingIDList());

        Tiles.Tap(100004);
        // After an unsaved tap, a reset must bring back the saved list; the lists are compared
        // unordered.
        Game.Do("call CharacterRoomManager CharacterRoomManager.ResetAllClothing");
        Assert.Equal(DataManager.ins.GetCurrentClothingIDList().OrderBy(i => i), Worn().OrderBy(i => i));

        Game.Do("call CharacterRoomManager CharacterRoomManager.LoadHomeScene");
        // Casting to Color32 compares byte channels, so one image under MainCharacter must be
        // exactly (214,160,120).
        Assert.Contains(Tiles.Children("MainCharacter"), o => (Color32)o.GetComponent<Image>().color is { r: 214, g: 160, b: 120 });
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SingleSlotsReplaceAndPairedSlotsReplaceEachOther()
    {
        Room(260001, 200000, 370000, 380000);
        // Each pair is (tapped, must be gone); 370000/350007 and 380000/360003 are checked in both
        // directions.
        foreach (var (on, off) in new[] { (260001, 260000), (200000, 170000), (170002, 200000), (370000, 350007), (350007, 370000), (380000, 360003), (360003, 380000) })
        {
            Tiles.Tap(on);
            Assert.Contains(on, Worn());
            Assert.DoesNotContain(off, Worn());
        }
    }

    [Fact]
    public void AccessoriesStopAtSixFaceEffectsAtThreeAndRemovedColoursFallBack()
    {
        int[] accessories = { 130000, 130001, 140000, 140001, 180000, 180001, 270000 }, effects = { 220000, 220001, 220002, 220003 };
        Room(accessories.Concat(effects).Concat(new[] { 110001, 120001 }).ToArray());
        foreach (int id in accessories) Tiles.Tap(id);
        // Intersect keeps Worn's order, so the first six accessories must be worn in tap order,
        // and the seventh is refused with one notice.
        Assert.Equal(accessories.Take(6), Worn().Intersect(accessories));
        Assert.Equal(POPUP.AcceNotice, Assert.Single(Game.Popups()).sort);

        foreach (int id in effects) Tiles.Tap(id);
        Assert.Equal(effects.Take(3), Worn().Intersect(effects));
        Assert.Equal((POPUP.AcceNotice, "얼굴 장식은 3개까지만 착용 가능합니다."), Assert.Single(Game.Popups()));

        // The first tap wears the item and the second takes it off; the slot must then hold the
        // fallback ID.
        foreach (var (worn, fallback) in new[] { (100005, 100003), (110001, 110000), (120001, 120000) })
        {
            Tiles.Tap(worn);
            Tiles.Tap(worn);
            Assert.Contains(fallback, Worn());
            Assert.DoesNotContain(worn, Worn());
        }
    }

    [Fact]
    public void UndoAndRedoRestoreOutfitsWithTheirButtonsShownOnlyWhenUsable()
    {
        Room(260001);
        // ToList snapshots the outfit so later taps cannot change it.
        var loaded = Worn().ToList();
        bool Back() => Game.Find("BackTaskButton").activeSelf;
        bool Forward() => Game.Find("ForwardTaskButton").activeSelf;
        Assert.Equal((false, false), (Back(), Forward()));

        Tiles.Tap(260001);
        var changed = Worn().ToList();
        Assert.Equal((true, false), (Back(), Forward()));
        Game.Do("call CharacterRoomManager CharacterRoomManager.DoBackTask");
        Assert.Equal(loaded.OrderBy(i => i), Worn().OrderBy(i => i));
        Assert.Equal((false, true), (Back(), Forward()));
        Game.Do("call CharacterRoomManager CharacterRoomManager.DoForwardTask");
        Assert.Equal(changed.OrderBy(i => i), Worn().OrderBy(i => i));
        Assert.Equal((true, false), (Back(), Forward()));

        // A fresh tap after an undo must drop the redo step, so Forward ends false.
        Game.Do("call CharacterRoomManager CharacterRoomManager.DoBackTask");
        Tiles.Tap(170002);
        Assert.Equal((true, false), (Back(), Forward()));
    }

    [Fact]
    public void APresetSavesTheOutfitUnderANameAppliesItAndAnEmptyOneChangesOnlyTheName()
    {
        Room();
        Tiles.Tap(100005);
        var saved = Worn().ToList();
        // A preset is saved by selecting its slot, showing the save popup, typing a name and
        // calling SavePreset, in that order.
        Game.Do("click Preset0");
        Game.Do("call PresetSavePopup GameObject.SetActive true");
        Game.Do("type PresetNameInput 나들이");
        Game.Do("call PresetManager PresetManager.SavePreset");
        Assert.Equal("나들이", DataManager.ins.GetPreset(0).presetName);
        Assert.Equal(saved, DataManager.ins.GetPreset(0).clothingIDList);
        Assert.False(Game.Find("Preset0").GetComponent<PresetItem>().maneImgObj.activeSelf);

        Tiles.Tap(100004);
        Game.Do("click Preset0");
        Game.Do("call PresetManager PresetManager.ApplyPreset");
        Assert.Equal(saved.OrderBy(i => i), Worn().OrderBy(i => i));

        // Applying the unused Preset1 keeps the outfit as it was and only sets the name text.
        Tiles.Tap(100004);
        var worn = Worn().ToList();
        Game.Do("click Preset1");
        Game.Do("call PresetManager PresetManager.ApplyPreset");
        Assert.Equal(worn, Worn());
        Assert.Equal("빈 프리셋_2", Game.Find("ClothingNameText").GetComponent<Text>().text);
    }

    /// <summary>
    /// GainCoin gets the difference, which is negative when the balance is higher, so the balance
    /// ends exactly at ribbons.
    /// </summary>
    static void Shop(int ribbons)
    {
        Game.Boot();
        DataManager.ins.GainCoin(ribbons - DataManager.ins.GetCoin());
        Game.Do("call HomeManager HomeManager.LoadTargetScene Shop");
        Game.Do("click CateTab_Hair");
    }

    static void Buy()
    {
        // The first HairFront tile's purchase asks about both front and back hair at a total of
        // 500; DoPurchase then confirms.
        Game.Do("call Box_HairFront/ClothingItem[0] ClothingItem.PurchaseThisClothing");
        Assert.Equal("'양갈래머리앞', '양갈래머리뒤'\n총 500리본에 구매하시겠습니까?", Assert.Single(Game.Popups()).text);
        Game.Do("call PurchaseQuestion PurchaseClothingPopup.DoPurchase");
    }

    [Fact]
    public void ShopItemIsTriedOnAndBoughtWithItsBackHair()
    {
        Shop(1500);
        Assert.Equal("500", Tiles.Children("Box_HairFront")[0].GetComponent<ClothingItem>().priceText.text);
        Game.Do("click Box_HairFront/ClothingItem[0]");
        // Clicking a shop tile tries it on, which also puts 160004 into the outfit.
        Assert.Contains(160004, Worn());
        Buy();
        // 1500 - 500 leaves 1000.
        Assert.Equal(1000, DataManager.ins.GetCoin());
        Assert.Equal((1, 1), (DataManager.ins.GetClothingItemNumber(170004), DataManager.ins.GetClothingItemNumber(160004)));
        Assert.Equal(new[] { "'양갈래머리앞' 획득!", "'양갈래머리뒤' 획득!" }, Game.Popups().Where(p => p.sort == POPUP.PurchaseComplete).Select(p => p.text));
    }

    [Fact]
    public void TooFewRibbonsInTheShopShowBuyNoticeAndBuyNothing()
    {
        // 499 is one below the 500 price, so the balance stays and neither hair ID is owned.
        Shop(499);
        Buy();
        Assert.Equal(POPUP.BuyNotice, Assert.Single(Game.Popups()).sort);
        Assert.Equal(499, DataManager.ins.GetCoin());
        Assert.Equal(0, DataManager.ins.GetClothingItemNumber(170004) + DataManager.ins.GetClothingItemNumber(160004));
    }
}
