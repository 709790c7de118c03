// The two part-time mini-games: titles, the change shop (HellStore_Play) and the burger stacker
// (HamBarGar_Play).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GameHellStore;
using GameHamBarGar;
using static Make;
using HbgPlay = GameHamBarGar.PlayManager;
using HsPlay = GameHellStore.PlayManager;

static partial class Scenes
{
    /// <summary>
    /// Shared by both titles and both play scenes' notices.
    /// </summary>
    const string NoPlaysText = "오늘의 알바를 모두 마쳤어요.\n내일 다시 와주세요!";

    static void MiniTitle(PARTTIME sort)
    {
        Layers();
        GameObject ui = Obj(null, "Canvas");
        Text(ui, "TitleText", sort == PARTTIME.HellStore ? "편의점 알바" : "햄버거 가게 알바");
        // Both titles use GameHellStore.TitleManager, and sort picks the game.
        var title = Obj(null, "TitleManager").Add<GameHellStore.TitleManager>();
        title.sort = sort;
        title.partTimeNoticePopup = Panel(ui, "PartTimeNoticePopup", NoPlaysText);
    }

    static void HellStorePlay()
    {
        GameObject popups = Layers();
        GameObject ui = Obj(null, "Canvas");
        GameObject go = Obj(null, "PlayManager");
        var pm = go.Add<HsPlay>();
        pm.soundEffectClips = Clips<GameHellStore.SE>("hellstore_");
        pm.soundEffectAudioSource = Effect(pm.soundEffectClips);
        // Levels 1–11. Customer sorts number min(9, 2 + level): 3 at level 1, 9 from level 7.
        // Products number 1 below level 3, 2 up to level 5, then 3. The target is 2 + level,
        // except level 11, which gets 0.
        pm.stageInfos = Enumerable.Range(1, 11).Select(level => new StageInfo
        {
            customerSorts = Enumerable.Range(0, System.Math.Min(9, 2 + level)).Select(i => (CUSTOMERSORT)i).ToArray(),
            productsorts = Values<PRODUCTSORT>().Take(level < 3 ? 1 : level < 6 ? 2 : 3).ToArray(),
            limitTime = 60,
            targetCusNumber = level == 11 ? 0 : 2 + level,
            productNumberRates = level < 4 ? new[] { 1f, 0, 0 } : level < 8 ? new[] { 2f, 1, 0 } : new[] { 2f, 2, 1 },
        }).ToArray();
        int[] coinPrices = { 100, 500, 1000, 5000, 10000, 50000 };
        // Price is looked up by the enum's integer value, so COINSORT must stay within the six
        // entries. A seventh value would throw.
        pm.coinInfos = Values<COINSORT>().Select(s => new CoinInfo { sort = s, price = coinPrices[(int)s], onBoardSpr = Spr("board_" + s) }).ToArray();
        int[] productPrices = { 1200, 2500, 3700 };
        // Same rule: PRODUCTSORT values index three prices.
        pm.productInfos = Values<PRODUCTSORT>().Select(s => new ProductInfo { sort = s, price = productPrices[(int)s], sprite = Spr("product_" + s) }).ToArray();
        // Sort 0 waits 10–16 s; each later sort adds one second to both bounds.
        pm.customerInfos = Values<CUSTOMERSORT>().Select(s => new CustomerInfo { minTolerTime = 10 + (int)s, maxTolerTime = 16 + (int)s, sprite = Spr("customer_" + s) }).ToArray();

        pm.stageTimerText = Text(ui, "StageTimerText");
        pm.clearCountText = Text(ui, "ClearCountText");
        pm.customerImage = Image(ui, "CustomerImage");
        pm.proImages = Enumerable.Range(0, 3).Select(i => Image(ui, "ProductImage" + i)).ToArray();
        pm.moneyTexts = Values<MONEYSORT>().Select(s => Text(ui, "Money_" + s)).ToArray();
        pm.missionTimerBarRect = (RectTransform)Image(ui, "MissionTimerBar").transform;
        GameObject board = Obj(ui, "Board");
        // Ten slots each for bills, 500 coins and 100 coins.
        pm.onBoardPaperImgs = Enumerable.Range(0, 10).Select(i => Image(board, "Paper" + i)).ToArray();
        pm.onBoard500CoinImgs = Enumerable.Range(0, 10).Select(i => Image(board, "Coin500_" + i)).ToArray();
        pm.onBoard100CoinImgs = Enumerable.Range(0, 10).Select(i => Image(board, "Coin100_" + i)).ToArray();
        foreach (COINSORT sort in Values<COINSORT>())
        {
            var won = Image(ui, sort.ToString()).gameObject.Add<WonButton>();
            won.PM = pm;
            won.sort = sort;
        }

        pm.ui_popup = popups;
        pm.missionClearMessage = EndMessage("MissionClearMessage", "감사합니다!");
        pm.missionFailMessage = EndMessage("MissionFailMessage", "거스름돈이 틀렸어요!");
        pm.stageClearPanel = Panel(ui, "StageClearPanel");
        pm.stageFailPanel = Panel(ui, "StageFailPanel");
        pm.pausePanel = Panel(ui, "PausePanel", "일시정지");
        pm.recordPanel = Panel(ui, "RecordPanel");
        pm.partTimeNoticePanel = Panel(ui, "PartTimeNoticePanel", NoPlaysText);
    }

    // The effect source both mini-games copy: a copy plays its clip on awake and goes once the longest clip has played.
    static AudioSource Effect(AudioClip[] clips)
    {
        GameObject go = Prefab("SoundEffect");
        // Each copy lives as long as the longest clip. An empty clip array makes Max throw.
        go.Add<SoonDestroyPopup>().destroyingTime = clips.Max(c => c.length);
        return go.Add<AudioSource>();
    }

    static GameObject EndMessage(string name, string text)
    {
        GameObject go = Prefab(name);
        go.Add<MissionEndPopup>();
        Text(go, "Text", text);
        return go;
    }

    static void HamBarGarPlay()
    {
        GameObject popups = Layers();
        GameObject root = Tagged("Root", "Root");
        var fit = root.Add<RootManager>();
        // The RootManager is given a 1080×1920 screen size.
        fit.screenWidth = 1080;
        fit.screenHeight = 1920;
        Tagged("MainCamera", "MainCamera").Add<Camera>();
        GameObject ui = Obj(null, "Canvas");

        GameObject go = Obj(null, "PlayManager");
        var pm = go.Add<HbgPlay>();
        pm.RootTrans = root.transform;
        pm.sourceObjs = Values<SOURCESORT>().Select(s =>
        {
            GameObject piece = Prefab("Source_" + s);
            piece.Add<SpriteRenderer>().sprite = Spr("source_" + s);
            piece.Add<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            piece.Add<BoxCollider2D>().size = new Vector2(2, 0.4f);
            piece.Add<BurgerSource>();
            // BUN1 is the only source with CheckEndMission, and the only one given no button
            // below.
            if (s == SOURCESORT.BUN1)
            {
                piece.Add<CheckEndMission>();
            }
            return piece;
        }).ToArray();
        // The order stack stands left, the player's stack right, each on its own plate.
        pm.missionBurgerObj = Burger(null, "MissionBurger", -3);
        pm.makingBurgerObj = Burger(null, "MakingBurger", 3);
        pm.missionBurgerTrans = Burger(root, "MissionBurger", -3).transform;
        pm.makingBurgerTrans = Burger(root, "MakingBurger", 3).transform;

        pm.stageText = Text(ui, "StageText");
        pm.targetMoneyText = Text(ui, "TargetMoneyText");
        pm.moneyText = Text(ui, "MoneyText");
        pm.timerBarRect = (RectTransform)Image(ui, "TimerBar").transform;
        pm.partTimeNoticeObj = Panel(ui, "PartTimeNotice", NoPlaysText);
        Obj(pm.partTimeNoticeObj, "HomeButton").Add<LoadHomeSceneButton>();
        pm.audioSource = go.Add<AudioSource>();
        pm.audioSource.loop = true;
        pm.BGMClip = Clips<BGMSORT>("hambargar_bgm_", 120);
        // Starts on the first BGM clip.
        pm.audioSource.clip = pm.BGMClip[0];
        pm.soundEffectClips = Clips<GameHamBarGar.SE>("hambargar_");
        pm.soundEffectAudioSource = Effect(pm.soundEffectClips);
        pm.stageSourceTextAsset = new TextAsset(Host.Stages);
        foreach (SOURCESORT sort in Values<SOURCESORT>().Where(s => s != SOURCESORT.BUN1))
        {
            var button = Image(ui, sort.ToString()).gameObject.Add<SourceButton>();
            button.PM = pm;
            button.sort = sort;
        }

        popups.Add<UI_Popup>().popupObjs = Values<POPUPSORT>().Select(BurgerPopup).ToArray();
    }

    // A burger base: the plate (a collider without a body) as its first child.
    static GameObject Burger(GameObject parent, string name, float x)
    {
        // Every base sits at y = -5.
        GameObject go = (parent == null ? Prefab(name) : Obj(parent, name)).At(x, -5);
        GameObject plate = Obj(go, "Plate");
        plate.Add<SpriteRenderer>().sprite = Spr("plate");
        plate.Add<BoxCollider2D>().size = new Vector2(3, 0.4f);
        return go;
    }

    static GameObject BurgerPopup(POPUPSORT sort)
    {
        GameObject go = Prefab(sort.ToString());
        go.Add<GameHamBarGar.Popup>();
        Text text = Text(go, "Text", BurgerPopupText(sort));
        switch (sort)
        {
            case POPUPSORT.TUTOTIALMESSAGE:
            case POPUPSORT.STARTMESSAGE:
                go.Add<StageStarting>();
                Obj(go, "BackButton").Add<BackButton>();
                break;
            case POPUPSORT.QUTTINGPOPUP:
                Obj(go, "BackButton").Add<BackButton>();
                Obj(go, "QuitButton").Add<QuitButton>();
                break;
            case POPUPSORT.WINSTAGEPOPUP:
                // Popups that close themselves: the stage win stays 1.5 s, mission results 0.5 s,
                // the reward notice 3 s.
                go.Add<SoonDestroyPopup>().destroyingTime = 1.5f;
                break;
            case POPUPSORT.SUCCESSMISSION:
            case POPUPSORT.FAILMISSION:
                go.Add<SoonDestroyPopup>().destroyingTime = 0.5f;
                break;
            case POPUPSORT.RewardNotice:
                go.Add<SoonDestroyPopup>().destroyingTime = 3f;
                break;
            case POPUPSORT.WINNEWRECORDPOPUP:
            case POPUPSORT.LOSENEWRECORDPOPUP:
                go.Add<NewRecordPopup>().recordText = text;
                // New-record popups also get the Restart and Home buttons.
                goto case POPUPSORT.LosePopup;
            case POPUPSORT.NEXTSTAGEPOPUP:
            case POPUPSORT.LosePopup:
                Obj(go, "RestartButton").Add<RestartButton>();
                Obj(go, "HomeButton").Add<LoadHomeSceneButton>();
                break;
        }
        return go;
    }

    static string BurgerPopupText(POPUPSORT sort)
    {
        switch (sort)
        {
            case POPUPSORT.TUTOTIALMESSAGE: return "주문서와 똑같은 순서로 재료를 눌러 햄버거를 쌓아주세요!";
            case POPUPSORT.STARTMESSAGE: return "주문이 들어왔어요. 시작!";
            case POPUPSORT.QUTTINGPOPUP: return "알바를 그만두시겠어요?";
            case POPUPSORT.NEXTSTAGEPOPUP: return "다음 단계에 도전할까요?";
            case POPUPSORT.WINSTAGEPOPUP: return "목표 달성!";
            case POPUPSORT.SUCCESSMISSION: return "주문 성공!";
            case POPUPSORT.FAILMISSION: return "주문 실패!";
            case POPUPSORT.LosePopup: return "목표를 채우지 못했어요. 다시 도전할까요?";
            // Sorts not listed, such as the reward notice and new-record popups, start with empty
            // text.
            default: return "";
        }
    }

    // The root TitleManager: a tap loads Play.
    static void Title()
    {
        Layers();
        GameObject title = Obj(null, "Title");
        title.Add<TitleManager>();
        Text(title, "TitleText", "화면을 눌러 시작하세요");
    }

    // Play: pausing is GameController.PauseGame with PopupManager's PAUSE popup, whose UnPauseButton resumes and
    // closes it; BackToTitleButton resumes and loads Title.
    static void Play()
    {
        Layers();
        GameObject ui = Obj(null, "Canvas");
        Text(ui, "PlayText", "플레이 중");
        Obj(ui, "BackToTitleButton").Add<BackToTitleButton>();
    }
}
