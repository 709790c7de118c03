// Gacha (capsule machines, the falling capsule, result panel, item list) and Recycle (the recycler NPC).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Make;

static partial class Scenes
{
    static void Gacha()
    {
        // Tagged popup and message roots come first, since PopupManager looks them up by tag.
        Layers();
        GameObject ui = Obj(null, "Canvas");
        var gm = Obj(null, "GachaManager").Add<GachaManager>();
        gm.loadingPanelObj = Text(ui, "LoadingPanel", "로딩 중...").gameObject;
        GameObject machines = Obj(ui, "Machines");
        // Five machine buttons; each knows the manager, its own index 0–4, its image and the popup
        // sprite for that index.
        gm.buyGachaButtonList = Enumerable.Range(0, 5).Select(i =>
        {
            Image img = Image(machines, "GachaButton" + i);
            var button = img.gameObject.Add<BuyGachaButton>();
            button.GM = gm;
            button.gachaIndex = i;
            button.thisImage = img;
            button.buyingGachaPopupSpr = Spr("gacha_popup_" + i);
            return button;
        }).ToList();

        // The purchase panel starts hidden, and its image and both price texts are handed to the
        // manager.
        GameObject purchase = Obj(ui, "PurchaseGachaPanel", false);
        gm.purchaseGachaPanelObj = purchase;
        gm.purchaseGachaImg = Image(purchase, "PurchaseGachaImage");
        gm.buyGachaWithRibbonText = Text(purchase, "RibbonPrice");
        gm.buyGachaWithGachaCoinText = Text(purchase, "GachaCoinPrice");

        gm.shadowPanel = Image(ui, "ShadowPanel", false).gameObject;
        // The result panel starts hidden; the capsule below is given it as gachaResultPanelObj.
        GameObject panel = Obj(ui, "GachaResultPanel", false);
        var result = panel.Add<GachaResultPanel>();
        GameObject frame = Obj(panel, "Frame"); // child 0: the grow-in animation scales it
        result.maskTrans = Obj(frame, "Mask").transform;
        result.resultText = Text(frame, "ResultText");
        result.rarityImage = Image(frame, "RarityImage");
        result.raritySprs = Sprs<CLOTHINGRATING>("rarity_");
        // Maker(true) marks this character-image prefab as an item preview.
        result.CIMPrefab = Prefab("ResultImage").Maker(true);
        result.CIIMPrefab = ColorMaker();
        gm.oneMoreButtonPrice = Text(frame, "OneMorePrice");
        gm.oneMoreButtonGachaCoinPrice = Text(frame, "OneMoreGachaCoinPrice");
        gm.GRP = result;

        // The capsule falls from its drop height onto the floor; landing starts the reveal.
        GameObject ani = Obj(null, "CapsuleAni", false);
        // The capsule starts 6.5 units up, and the floor's 10-by-1 box at y = -1 is what its
        // dynamic body and box collider come to rest on.
        GameObject capsule = Obj(ani, "Capsule").At(0, 6.5f);
        gm.capsuleSprRen = capsule.Add<SpriteRenderer>();
        capsule.Add<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        capsule.Add<BoxCollider2D>();
        var cap = capsule.Add<GachaCapsule>();
        // The back light is a hidden child sprite the capsule script holds.
        cap.backLightSprRen = Obj(capsule, "BackLight", false).Add<SpriteRenderer>();
        cap.gachaResultPanelObj = panel;
        Obj(ani, "Floor").At(0, -1).Add<BoxCollider2D>().size = new Vector2(10, 1);
        gm.capsuleAniObj = ani;
        // Each rarity tier gets two capsule sprites.
        gm.rareCapsuleSprs = Sprs("capsule_rare_", 2);
        gm.superRareCapsuleSprs = Sprs("capsule_superrare_", 2);
        gm.superSuperRareCapsuleSprs = Sprs("capsule_uniquerare_", 2);

        GameObject list = Obj(ui, "ItemListPanel", false);
        gm.itemListPanelObj = list;
        // The item list lays boxes out vertically, three per line.
        gm.gachaItemGroupTrans = Grid(list, "GachaItemGroup", true, 3).transform;
        // The item box prefab reuses the result panel's two image makers instead of building its
        // own.
        GameObject box = Prefab("GachaItemBox");
        var itemBox = box.Add<GachaItemBox>();
        itemBox.thisImage = box.Img("itembox");
        itemBox.maskTrans = Obj(box, "Mask").transform;
        itemBox.nameText = Text(box, "Name");
        itemBox.rarityImage = Image(box, "RarityImage");
        itemBox.raritySprs = Sprs<CLOTHINGRATING>("rarity_");
        itemBox.CIMPrefab = result.CIMPrefab;
        itemBox.CIIMPrefab = result.CIIMPrefab;
        gm.gachaItemBoxPrefab = itemBox;

        // Coin counters and the button to the Recycle scene sit directly on the canvas.
        Text(ui, "CoinText").gameObject.Add<CoinText>();
        Text(ui, "GachaCoinText").gameObject.Add<GachaCoinText>();
        Image(ui, "LoadRecycleSceneBrn").gameObject.Add<LoadRecycleSceneBrn>();
    }

    static void Recycle()
    {
        Layers();
        GameObject ui = Obj(null, "Canvas");
        GameObject go = Obj(null, "RecycleManager");
        var rm = go.Add<RecycleManager>();
        // The greeting sound lives on the manager's own object.
        var greeting = go.Add<AudioSource>();
        greeting.clip = Clip("recycle_greeting");
        greeting.playOnAwake = false; // RecycleManager plays it itself, half a second in

        rm.UICommand = Obj(ui, "UICommand");
        rm.touchAreaObj = Obj(ui, "TouchArea");
        rm.backButtonObj = Image(ui, "BackButton").gameObject;
        rm.randomCommuniButton = Image(ui, "RandomCommuniButton").gameObject;
        rm.speechText = Text(ui, "SpeechText");
        // The recycle UI starts hidden; the inventory is built under it.
        rm.UIRecycle = Obj(ui, "UIRecycle", false);
        rm.IM = Inventory(rm.UIRecycle);

        rm.recycleListTabObj = Obj(ui, "RecycleListTab", false);
        rm.totalRecyclingItemNum = Text(rm.recycleListTabObj, "TotalRecyclingNum");
        rm.recycleItemGroupTrans = Grid(rm.recycleListTabObj, "RecycleItemGroup", true, 3).transform;
        // Built like the gacha item box, but with its own RecycleImage maker and its own
        // ColorItemImage maker.
        GameObject box = Prefab("RecycleItemBox");
        var itemBox = box.Add<RecycleItemBox>();
        itemBox.thisImage = box.Img("itembox");
        itemBox.maskTrans = Obj(box, "Mask").transform;
        itemBox.nameText = Text(box, "Name");
        itemBox.rarityImage = Image(box, "RarityImage");
        itemBox.raritySprs = Sprs<CLOTHINGRATING>("rarity_");
        itemBox.CIMPrefab = Prefab("RecycleImage").Maker(true);
        itemBox.CIIMPrefab = ColorMaker();
        rm.recycleItemBoxPrefab = itemBox;

        rm.recycleResultTabObj = Obj(ui, "RecycleResultTab", false);
        rm.recycleResultRowGroupTrans = Obj(rm.recycleResultTabObj, "RecycleResultGroup").transform;
        // Result rows show a piece image chosen from one sprite per GACHACOINRATING value, plus a
        // count text.
        GameObject row = Prefab("RecycleResultRow");
        var resultRow = row.Add<RecycleResultRow>();
        resultRow.pieceImg = Image(row, "PieceImage");
        resultRow.pieceResultNumText = Text(row, "PieceResult");
        resultRow.pieceSprs = Sprs<GACHACOINRATING>("piece_");
        rm.recycleResultRowPrefab = resultRow;

        // Two bronze counters are added to the manager's list, the piece counter first and the
        // coin counter second.
        foreach (bool isPiece in new[] { true, false })
        {
            Text text = Text(ui, isPiece ? "BronzePieceText" : "BronzeCoinText");
            var piece = text.gameObject.Add<PieceShowingText>();
            piece.isPiece = isPiece;
            piece.sort = GACHACOINRATING.Bronze;
            piece.thisText = text;
            rm.pieceShowingTextList.Add(piece);
        }

        var sm = Obj(null, "SpeechManager").Add<SpeechManager>();
        rm.SM = sm;
        sm.tutorialPrefsKey = "RecycleTutorial";
        sm.textLoadingInterval = 0.05f;
        // These four objects are the ones named for hiding during the tutorial, and the tutorial's
        // progress is stored under the RecycleTutorial key.
        sm.tutorialHiddenObjList = new List<GameObject> { rm.UICommand, rm.touchAreaObj, rm.backButtonObj, rm.randomCommuniButton };
        GameObject filter = Obj(ui, "TutorialFilter", false);
        sm.tutorialTargetObj = filter;
        sm.targetImage = Image(filter, "TutorialNPCImage");
        sm.targetText = Text(filter, "TutorialText");
        // The everyday speech reuses the manager's speechText, so both write to one Text.
        sm.randomSpeechTargetImage = Image(ui, "NPCImage");
        sm.randomSpeechTargetText = rm.speechText;
        // Every sprIndex in both speech lists is 0, 1 or 2, within the three npc_ sprites.
        sm.NPC = new NonPlayableCharacter
        {
            characterName = "분해 요정",
            sprList = Sprs("npc_", 3).ToList(),
            tutorialList = new List<NPCSPeech>
            {
                new NPCSPeech { sprIndex = 0, content = "어서 오세요, [유저명]님! 여기는 옷 분해소예요." },
                new NPCSPeech { sprIndex = 1, content = "남는 옷을 주시면 등급에 따라 조각으로 바꿔 드려요." },
                new NPCSPeech { sprIndex = 2, content = "조각 10개를 모으면 캡슐 코인 1개로 교환할 수 있어요." },
                new NPCSPeech { sprIndex = 0, content = "캡슐 코인으로 캡슐 뽑기를 해보세요!" },
            },
            randomSpeechList = new List<NPCSPeech>
            {
                new NPCSPeech { sprIndex = 0, content = "무슨 일이 필요하신가요?" },
                new NPCSPeech { sprIndex = 1, content = "옷장이 꽉 찼다면 분해해 보세요." },
                new NPCSPeech { sprIndex = 2, content = "오늘은 어떤 캡슐이 나올까요?" },
            },
        };
    }
}
