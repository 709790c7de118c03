// Init: the one object holding every persistent manager, with the popup and message prefabs.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Make;

static partial class Scenes
{
    static void Init()
    {
        Layers();
        // All persistent managers are components on this single root.
        GameObject m = Obj(null, "Managers");
        m.Add<DataManager>();
        // The ban-word file text read at startup is handed over as a TextAsset.
        m.Add<SourceManager>().banWordsTextAsset = new TextAsset(Host.BanWords);
        m.Add<GameController>();

        var popups = m.Add<PopupManager>();
        // One prefab per POPUP value, in enum order.
        popups.popupPrefabs = Values<POPUP>().Select(PopupPrefab).ToArray();
        // Every message prefab gets the same text and a SoonDestroyPopup with a destroying time of
        // 1.5 seconds.
        popups.messageObjs = Values<MESSAGE>().Select(s =>
        {
            GameObject go = Prefab(s.ToString());
            Text(go, "Text", "분해 성공!");
            go.Add<GameHamBarGar.SoonDestroyPopup>().destroyingTime = 1.5f;
            return go;
        }).ToArray();

        var sound = m.Add<SoundManager>();
        // Each music clip is 120 seconds of mono audio at 44100 Hz (5,292,000 samples); the
        // sound-effect clips below are one second each.
        sound.bgmClips = Clips<BGM>("bgm_", 120);
        sound.bgmAudioSource = Obj(m, "BGM").Add<AudioSource>();
        sound.bgmAudioSource.loop = true;
        sound.soundEffectClips = Clips<SE>("se_");
        // The sound-effect prefab's AudioSource is shared by the manager and the prefab's
        // SoundEffect component.
        GameObject effect = Prefab("SoundEffect");
        sound.soundEffectAudioSource = effect.Add<AudioSource>();
        effect.Add<SoundEffect>().thisAudioSource = sound.soundEffectAudioSource;

        m.Add<PurchaseManager>();
        m.Add<AdsManager>();
        m.Add<PartTimeManager>();
        var iap = m.Add<IAPManager>();
        // Product IDs pair with ribbon counts by index, coin_first giving 1500, and these match
        // the texts in the cash-shop popup.
        iap.productIDs = new[] { "coin_first", "coin_1000", "coin_3000" };
        iap.productRibbons = new[] { 1500, 1000, 3300 };
        m.Add<FCM_Manager>();
    }

    // One prefab per POPUP value: Popup with its sort and a Text for the content first.
    static Popup PopupPrefab(POPUP sort)
    {
        GameObject go = Prefab(sort.ToString());
        var popup = go.Add<Popup>();
        popup.sort = sort;
        Text text = Text(go, "Text", PopupText(sort));
        // Only three popup kinds get more than their text: an unpause button, the purchase
        // question, or the product texts.
        if (sort == POPUP.PAUSE)
        {
            Obj(go, "UnPauseButton").Add<UnPauseButton>();
        }
        else if (sort == POPUP.PurchaseQuestion)
        {
            go.Add<PurchaseClothingPopup>().questionText = text;
        }
        else if (sort == POPUP.CashShopPanel)
        {
            Text(go, "FirstProduct", "첫 구매 한정 1500리본");
            Text(go, "Product1000", "1000리본");
            Text(go, "Product3000", "3300리본");
            Text(go, "AdProduct", "광고 보고 80리본");
        }
        return popup;
    }

    static string PopupText(POPUP sort)
    {
        switch (sort)
        {
            case POPUP.PAUSE: return "잠시 쉬어갈까요?";
            case POPUP.BuyNotice: return "리본이 부족합니다.";
            case POPUP.Network: return "네트워크 연결을 확인해주세요.";
            case POPUP.ForceUpdate: return "새 버전이 나왔어요.\n업데이트 후 이용해주세요.";
            case POPUP.NickNameSame: return "이미 사용 중인 닉네임입니다.";
            case POPUP.AcceNotice: return "장신구는 6개까지만 착용 가능합니다.";
            case POPUP.SaveCharacter: return "저장되었습니다.";
            case POPUP.PurchaseComplete: return "구매 완료!";
            case POPUP.AlreadyRewarded: return "이미 받은 보상입니다.";
            case POPUP.CashShopPanel: return "리본 상점";
            case POPUP.AdWaiting: return "광고를 불러오는 중입니다...";
            // POPUP values not listed here get an empty text.
            default: return "";
        }
    }
}
