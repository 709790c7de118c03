// Home: profile inputs and texts, the character makers, banner, mailbox (PromoManager) and timeline.
using UnityEngine;
using UnityEngine.UI;
using static Make;

static partial class Scenes
{
    static void Home()
    {
        // The tagged popup and message layers come first, as in every scene.
        Layers();
        GameObject ui = Obj(null, "Canvas");
        var home = Obj(null, "HomeManager").Add<HomeManager>();
        home.loadingPanelObj = Text(ui, "LoadingPanel", "로딩 중...").gameObject;
        // Four profile inputs that the typing command can fill by name.
        home.nickNameInput = Input(ui, "NickNameInput");
        home.speechBoxInput = Input(ui, "SpeechBoxInput");
        home.introductionInput = Input(ui, "IntroductionInput");
        home.stateMessageInput = Input(ui, "StateMessageInput");
        home.cuidText = Text(ui, "CUIDText");
        home.speechText = Text(ui, "SpeechText");
        // HomeManager activates it once its clothing list is set.
        home.mainCharacterMaker = Obj(ui, "MainCharacter", false).Maker();
        // The profile and house pictures are made under panels that start hidden.
        home.profilePictureMaker = Obj(Obj(ui, "ProfilePanel", false), "ProfilePicture").Maker();
        home.myHousePictureMaker = Obj(Obj(ui, "MyHousePanel", false), "MyHousePicture").Maker();
        home.bannerPanel = Image(ui, "BannerPanel").gameObject;
        Text(ui, "CoinText").gameObject.Add<CoinText>();
        // Builds GoCharacterRoom, GoShop, GoGacha, GoHellStore_Title and GoHamBarGar_Title, each
        // playing the Click sound effect.
        foreach (string scene in new[] { "CharacterRoom", "Shop", "Gacha", "HellStore_Title", "HamBarGar_Title" })
        {
            Image(ui, "Go" + scene).gameObject.Add<ButtonSound>().sort = SE.Click;
        }

        var promo = Obj(null, "PromoManager").Add<PromoManager>();
        home.PM = promo;
        // The notice prefab keeps its text under a Frame child.
        GameObject notice = Prefab("PromoNotice");
        Text(Obj(notice, "Frame"), "Text");
        promo.promoNoticePrefab = notice;
        // The waiting panel starts hidden and carries a Button and a Text.
        GameObject waiting = Obj(ui, "WaitingPanel", false);
        waiting.Add<Button>();
        Text(waiting, "Text");
        promo.waitingPanel = waiting;
        promo.uiPromoNoticeTrans = Obj(ui, "PromoNotices").transform;
        promo.postAlarmObj = Image(ui, "PostAlarm").gameObject;
        // The mailbox lists rows vertically, one per line.
        promo.postBoxContentTrans = Grid(Obj(ui, "PostBoxPanel"), "PostBoxContent", true, 1).transform;
        GameObject row = Prefab("PostRow");
        var post = row.Add<PostRow>();
        post.activeButtonSpr = Spr("post_get");
        post.unactiveButtonSpr = Spr("post_got");
        post.senderNameText = Text(row, "SenderName");
        post.descriptionText = Text(row, "Description");
        post.ribbonImg = Image(row, "RibbonImage");
        post.ribbonNumberText = Text(post.ribbonImg.gameObject, "RibbonNumber");
        post.dateTimeText = Text(row, "DateTime");
        post.getButtonImg = Image(row, "GetButton");
        promo.postRowPrefab = post;

        // Timeline cards each get their own picture maker and two heart sprites.
        var timeLines = Obj(null, "TimeLineManager").Add<TimeLineManager>();
        GameObject card = Prefab("TimeLine");
        var line = card.Add<TimeLine>();
        line.nickNameText = Text(card, "NickName");
        line.stateMessageText = Text(card, "StateMessage");
        line.pictureMaker = Obj(card, "Picture").Maker();
        line.heartImage = Image(card, "Heart");
        line.activeHeartSpr = Spr("heart_on");
        line.unactiveHeartSpr = Spr("heart_off");
        timeLines.timeLinePrefab = line;
        timeLines.timeLineGroupTrans = Obj(ui, "TimeLineGroup").transform;
        GameObject house = Obj(ui, "HousePanel", false);
        timeLines.housePanelObj = house;
        // House pictures come from a maker prefab placed in HousePictureArea inside the hidden
        // house panel.
        timeLines.housePictureMakerPrefab = Prefab("HousePicture").Maker();
        timeLines.housePictureTrans = Obj(house, "HousePictureArea").transform;
        timeLines.houseNickNameText = Text(house, "HouseNickName");
        timeLines.houseSpeechText = Text(house, "HouseSpeech");
        timeLines.houseIntroductionText = Text(house, "HouseIntroduction");
        timeLines.houseStateMessageText = Text(house, "HouseStateMessage");
    }
}
