// CharacterRoom, Shop and the catalogue debug scene, with the inventory they share with Recycle.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Make;

static partial class Scenes
{
    static void Room(bool shop)
    {
        Layers();
        GameObject ui = Obj(null, "Canvas");
        var room = Obj(null, "CharacterRoomManager").Add<CharacterRoomManager>();
        room.partsPrefabList = PartsPrefabs();
        room.partsGroupTransList = PartGroups(Obj(null, "Character"));
        room.IM = Inventory(ui);
        room.backTaskButtonObj = Image(ui, "BackTaskButton", false).gameObject;
        room.forwardTaskButtonObj = Image(ui, "ForwardTaskButton", false).gameObject;
        room.clothingNameText = Text(ui, "ClothingNameText");
        Text(ui, "CoinText").gameObject.Add<CoinText>();
        Image(ui, "BackButton").gameObject.Add<ButtonSound>().sort = SE.Exit;
        if (shop)
        {
            return;
        }

        var presets = Obj(null, "PresetManager").Add<PresetManager>();
        GameObject popup = Obj(ui, "PresetPopup", false);
        presets.presetPopupObj = popup;
        presets.presetNameText = Text(popup, "PresetNameText");
        GameObject save = Obj(popup, "PresetSavePopup", false);
        presets.presetSavePopupObj = save;
        presets.presetNameInput = Input(save, "PresetNameInput");
        var thumbnail = Prefab("PresetImage").Maker();
        GameObject group = Obj(ui, "PresetGroup");
        presets.presetItems = Enumerable.Range(0, 4).Select(i =>
        {
            Image img = Image(group, "Preset" + i);
            var item = img.gameObject.Add<PresetItem>();
            item.PM = presets;
            item.index = i;
            item.thisImg = img;
            item.maneImgObj = Image(img.gameObject, "Mane").gameObject;
            item.CIMPrefab = thumbnail;
            item.imageMaskTrans = Obj(img.gameObject, "Mask").transform;
            return item;
        }).ToArray();
    }

    // Category tabs, each with its detail tabs; every CLOTHING value has one detail tab and one box. The boxes
    // start inactive, so a tile wakes only after the manager has set it up (ChooseBox shows one box).
    static readonly (string name, CLOTHING[] sorts)[] cateTabs =
    {
        ("Color", new[] { CLOTHING.BodyColor, CLOTHING.HairColor, CLOTHING.EyeColor }),
        ("Hair", new[] { CLOTHING.HairFront, CLOTHING.HairSuperFront, CLOTHING.HairBack, CLOTHING.Hat, CLOTHING.HairDeco }),
        ("Face", new[] { CLOTHING.Eye, CLOTHING.EyeBrow, CLOTHING.EyeDeco, CLOTHING.Mouth, CLOTHING.FaceEffect, CLOTHING.FaceDeco, CLOTHING.FaceLook }),
        ("Top", new[] { CLOTHING.Top, CLOTHING.TopInner, CLOTHING.Vest, CLOTHING.Outer, CLOTHING.Scarf, CLOTHING.NeckDeco }),
        ("Bottom", new[] { CLOTHING.PantsTight, CLOTHING.PantsWide, CLOTHING.Skirt, CLOTHING.Socks, CLOTHING.ShoesLow, CLOTHING.ShoesHigh }),
        ("Etc", new[] { CLOTHING.BackgroundEffect, CLOTHING.Wing, CLOTHING.Body }),
    };

    static InventoryManager Inventory(GameObject ui)
    {
        var inv = Obj(null, "InventoryManager").Add<InventoryManager>();
        GameObject view = Obj(ui, "ItemScrollView");
        inv.itemGroupScrollView = view.Add<ScrollRect>();
        inv.cateTransList = Values<CLOTHING>().Select(s => Grid(view, "Box_" + s, false, 1, false).transform).ToList();
        inv.CIIMPrefab = ColorMaker();
        inv.CIMPrefab = Prefab("ItemImage").Maker(true);

        GameObject tile = Prefab("ClothingItem");
        var item = tile.Add<ClothingItem>();
        item.thisImage = tile.Img("tile");
        item.colorItemSpr = Spr("tile_color");
        item.colorItemNumSpr = Spr("tile_color_number");
        item.colorItemPriceSpr = Spr("tile_color_price");
        item.raritySprs = Sprs<CLOTHINGRATING>("rarity_");
        item.imageMaskTrans = Obj(tile, "ImageMask").transform;
        item.numberImg = Image(tile, "NumberImage", false);
        item.numberText = Text(item.numberImg.gameObject, "Number");
        item.priceImg = Image(tile, "PriceImage", false);
        item.priceText = Text(item.priceImg.gameObject, "Price");
        item.rarityImg = Image(tile, "RarityImage", false);
        item.buyButtonObj = Image(tile, "BuyButton", false).gameObject;
        inv.clothingItemPrefab = item;

        GameObject tabs = Obj(ui, "CateTabs");
        for (int i = 0; i < cateTabs.Length; i++)
        {
            Image img = Image(tabs, "CateTab_" + cateTabs[i].name);
            var tab = img.gameObject.Add<CateTab>();
            tab.IM = inv;
            tab.index = i;
            tab.thisImage = img;
            tab.chosenSpr = Spr("catetab_on");
            tab.unchosenSpr = Spr("catetab_off");
            tab.detailCateGroupObj = Obj(tabs, "DetailCateTabs_" + cateTabs[i].name);
            foreach (CLOTHING sort in cateTabs[i].sorts)
            {
                Image dImg = Image(tab.detailCateGroupObj, "Tab_" + sort);
                var detail = dImg.gameObject.Add<DetailCateTab>();
                detail.IM = inv;
                detail.targetBoxTrans = inv.cateTransList[(int)sort];
                detail.thisImg = dImg;
                detail.activeSpr = Spr("tab_on");
                detail.unactiveSpr = Spr("tab_off");
                inv.detailCateTabList.Add(detail);
                if (tab.firstDetailCateTab == null)
                {
                    tab.firstDetailCateTab = detail;
                }
            }
            inv.cateTabList.Add(tab);
        }
        return inv;
    }

    static void RoomDebug()
    {
        Layers();
        GameObject ui = Obj(null, "Canvas");
        var debug = Obj(null, "CharacterRoomManager_Debug").Add<CharacterRoomManager_Debug>();
        debug.partsPrefabList = PartsPrefabs();
        debug.partsGroupTransList = PartGroups(Obj(null, "Character"));
        debug.debugInput = Input(ui, "DebugInput");
        Obj(null, "SourceManager_Debug").Add<SourceManager_Debug>();
    }
}
