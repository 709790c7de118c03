/*
 * Keeps the player's whole profile in memory as one Player object and mirrors it to a web backend
 * through form posts and GET queries keyed by the device uid and the service name. At startup
 * LoadData checks the forced-update version and loads the JSON profile, or builds a default one
 * and signs up when none exists. It then waits on the part-time data, marks the manager ready and
 * reports one finished load to GameController. Every setter and Gain method changes playerData and
 * then calls SaveData, which posts coin, nickname and state message one by one before posting the
 * whole serialized object. Two endless coroutines run alongside: a once-per-second connection ping
 * and a coin-jump check that starts once the Home scene is active.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Newtonsoft.Json;
using System;

/// <summary>
/// Serialized whole by Newtonsoft.Json as the saved payload and deserialized back on load, so these
/// field names are the stored JSON keys; a field absent from stored JSON keeps its initializer
/// value.
/// </summary>
public class Player
{  // 저장목록
    public string userIndexID;
    public int coin; // 보유 코인
    public string speechBox; // 말풍선
    public string introduction; // 소개글

    /// <summary>
    /// Still holds this default when InitializingUser builds a fresh Player, so SignUp sends it as
    /// the nickname; LoadingUserIndexName or LoadingNickName replaces it afterwards.
    /// </summary>
    public string nickName = "no@ne"; // 닉네임
    public string stateMessage = string.Empty; // 상태 메시지

    /// <summary>
    /// Maps clothing ID to owned count; GainClothingItem drops an existing entry once its count
    /// reaches zero or below.
    /// </summary>
    public Dictionary<int, int> clothingInventory = new Dictionary<int, int>(); // 소유 아이템
    /// <summary>
    /// Equipped IDs; SetCurrentClothingIDList and GetCurrentClothingIDList copy this list instead
    /// of sharing it.
    /// </summary>
    public List<int> currentClothingIDList = new List<int>(); // 장착 중인 아이템

    public List<string> followingUser = new List<string>(); // 팔로잉

    public HellStore hellStore = new HellStore(); // 게임기록
    public HamBarGar hamBarGar = new HamBarGar(); // 게임기록

    public List<Preset> presetList = new List<Preset>(); // 프리셋 목록

    public Dictionary<GACHACOINRATING, int> gachaCoinPieceDic = new Dictionary<GACHACOINRATING, int>();
    public Dictionary<GACHACOINRATING, int> gachaCoinDic = new Dictionary<GACHACOINRATING, int>();
}
public class HellStore
{
    public int highScore;
    /// <summary>
    /// A fresh record starts at level 1 rather than 0.
    /// </summary>
    public int level = 1;
}
public class HamBarGar
{
    public int highScore;
    public int level = 1;
}
public class PromoContent
{
    public int index; // 보내진 순서
    public string senderName; // 보낸 사람
    public int rewardCoin; // 보상 코인
    public Dictionary<int, int> clothingRewardDic = new Dictionary<int, int>(); // 보상 옷
    public string description; // 내용
    public bool hasGot; // 획득했는가(수령 여부)
    /// <summary>
    /// Both dates stay at DateTime.MinValue until assigned.
    /// </summary>
    public DateTime sendedDateTime = new DateTime(); // 보낸 날짜
    public DateTime gotDateTime = new DateTime(); // 획득한 날짜
}
public class Preset
{
    public string presetName;
    public List<int> clothingIDList = new List<int>();
}

public class DataManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; the object survives scene loads, so other scripts reach it through this
    /// field.
    /// </summary>
    public static DataManager ins;

    /// <summary>
    /// Set only at the end of LoadData; SetPushToken waits on it.
    /// </summary>
    private bool isReady; // 모든 정보 로드가 완료된 상태
    private string path; // 저장경로
    /// <summary>
    /// Coin snapshot that CheckingCoinHack compares against one second later.
    /// </summary>
    private int hackChecker;

    private Player playerData = new Player(); // 플레이어 데이터
    /// <summary>
    /// Starts true, so GetNickIsSame reports a clash until CheckNickName gets the reply "notsame";
    /// any other reply leaves it unchanged.
    /// </summary>
    private bool nickIsSame=true; // 닉네임 중복검사

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        ins = this;
    }

    private void Start()
    {
        // The three coroutines run side by side, so the version and connection requests do not
        // wait for loading to finish.
        StartCoroutine(LoadData()); // 데이터 로드
        StartCoroutine(KeepConnetion());
        StartCoroutine(SendVersion());
    }

    #region Saving
    // 전체 저장하기
    IEnumerator SavingJsonData()
    {
        // Each field post is awaited in turn before the full JSON post. Coin and nickname are thus
        // also stored at separate endpoints, which LoadingFreeCoin and LoadingNickName later read
        // back over the JSON values.
        yield return SavingFreeCoin();
        yield return SavingNickName();
        yield return SavingStateMessage();

        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("uid", ServerTool.GetCUID());
        postData.Add("service", ServerTool.Service);
        postData.Add("target", JsonConvert.SerializeObject(playerData));
        UnityWebRequest www = UnityWebRequest.Post(ServerTool.DataURL + "setjsondata.php", postData);
        yield return www.SendWebRequest();

        // Failure is only logged; the in-memory data stays as it is and nothing is resent until
        // the next SaveData.
        if (www.isHttpError || www.isNetworkError)
        {
            print(www.error);
        }
    }
    // 무료코인 저장하기
    IEnumerator SavingFreeCoin()
    {
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("uid", ServerTool.GetCUID());
        postData.Add("service", ServerTool.Service);
        postData.Add("amount", GetCoin().ToString());
        UnityWebRequest www = UnityWebRequest.Post(ServerTool.DataURL + "setfreecoin.php", postData);
        yield return www.SendWebRequest();
    }
    // 닉네임 저장하기
    IEnumerator SavingNickName()
    {
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("uid", ServerTool.GetCUID());
        postData.Add("service", ServerTool.Service);
        postData.Add("nickname", GetNickName());
        UnityWebRequest www = UnityWebRequest.Post(ServerTool.DataURL + "setnickname.php", postData);
        yield return www.SendWebRequest();
    }
    // 상태메시지 저장하기
    IEnumerator SavingStateMessage()
    {
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("uid", ServerTool.GetCUID());
        postData.Add("service", ServerTool.Service);
        postData.Add("statemessage", GetStateMessage());
        // Unlike the other saves, the state message goes to UniqueDataURL.
        UnityWebRequest www = UnityWebRequest.Post(ServerTool.UniqueDataURL + "setstatemessage.php", postData);
        yield return www.SendWebRequest();
    }
    // 버전 보내기
    IEnumerator SendVersion()
    {
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("uid", ServerTool.GetCUID());
        postData.Add("service", ServerTool.Service);
        postData.Add("version", ServerTool.Version.ToString());
        UnityWebRequest www = UnityWebRequest.Post(ServerTool.DataURL + "setversion.php", postData);
        yield return www.SendWebRequest();
    }
    #endregion

    #region Loading
    // 회원가입하기
    IEnumerator SignUp()
    {
        UnityWebRequest www = UnityWebRequest.Get(ServerTool.DataURL + "signup.php" +
            "?uid=" + ServerTool.GetCUID() +
            "&service=" + ServerTool.Service +
            "&nickname=" + GetNickName() +
            "&version=" + ServerTool.Version );
        yield return www.SendWebRequest();
        string check = www.downloadHandler.text;
        // Counts as success only when the body is exactly "success"; either way the index is
        // loaded next.
        if (check != "success")
        {
            print(www.error);
            PopupManager.ins.ShowPopup(POPUP.Network, true); // 네트워크 실패 팝업
        }
        else
        {
            print("성공");
        }
        yield return LoadingUserIndexName();
    }
    // 새로운 유저 데이터 만들기
    IEnumerator InitializingUser()
    {
        // The stored user index decides below whether this uid already has an account.
        UnityWebRequest www = UnityWebRequest.Get(ServerTool.UniqueDataURL + "getuserindex.php?uid=" + ServerTool.GetCUID() + "&service=" + ServerTool.Service);
        yield return www.SendWebRequest();

        string dlt = www.downloadHandler.text.Trim();
        if (www.isHttpError || www.isNetworkError)
        {
            PopupManager.ins.ShowPopup(POPUP.Network, true); // 네트워크 실패 팝업
        }
        else
        {
            // Replaces any earlier data with the starter profile: the inventory below, a subset of
            // it equipped, 1500 coins and four empty presets.
            playerData = new Player();

            playerData.clothingInventory = new Dictionary<int, int>()
            {
                {150000, 1},
                {100003, 1}, { 100004, 1 }, { 100005, 1 }, { 100006, 1 },
                {110000, 1}, {120000, 1}, {230000, 1}, {260000, 1},
                {310010, 1}, {360003, 1}, {350007, 1},
                {170000, 1}, {160000, 1}, {170002, 1}, {160002, 1}, {170003, 1}, {160003, 1}
            };

            playerData.currentClothingIDList = new List<int>()
            {
                150000,
                100003, 110000, 120000, 230000, 260000, 310010, 360003, 350007, 170000, 160000
            };

            playerData.coin = 1500;

            playerData.presetList = new List<Preset>()
            {
                new Preset { presetName = "빈 프리셋_1" },
                new Preset { presetName = "빈 프리셋_2" },
                new Preset { presetName = "빈 프리셋_3" },
                new Preset { presetName = "빈 프리셋_4" }
            };

            // An empty index means the uid never signed up, so SignUp runs. A non-empty one means
            // the account exists but no JSON was ever saved, so only the index is loaded.
            if (string.IsNullOrEmpty(dlt))
            {
                yield return SignUp();
            }
            else // 가입 후 첫 저장 전에 종료된 유저
            {
                yield return LoadingUserIndexName();
            }
            // Starts the save without waiting, so the starter profile becomes the first stored
            // JSON record.
            SaveData();
        }
    }

    //전체 재화, 정보 로드하기
    IEnumerator LoadingJsonData()
    {
        UnityWebRequest www = UnityWebRequest.Get(ServerTool.DataURL + "getjsondata.php?uid=" + ServerTool.GetCUID() + "&service=" + ServerTool.Service);
        yield return www.SendWebRequest();

        if (www.isHttpError || www.isNetworkError) // 접속 실패
        {
            PopupManager.ins.ShowPopup(POPUP.Network, true); // 네트워크 실패 팝업
        }
        else
        {
            string dlt = www.downloadHandler.text.Trim();
            if (!string.IsNullOrEmpty(dlt)) // 데이터가 있을 경우
            {
                // Replaces the whole object. Sub-objects stored as null are rebuilt below, because
                // the getters and GetPreset dereference them directly.
                playerData = JsonConvert.DeserializeObject<Player>(dlt);
                if (playerData.hellStore == null)
                {
                    playerData.hellStore = new HellStore();
                }
                if (playerData.hamBarGar == null)
                {
                    playerData.hamBarGar = new HamBarGar();
                }
                // A null or empty preset list becomes four empty presets, so GetPreset and
                // SetTargetPreset can index 0 to 3 after any load.
                if (playerData.presetList == null)
                {
                    playerData.presetList = new List<Preset>()
                    {
                        new Preset {presetName="빈 프리셋_1"},
                        new Preset {presetName="빈 프리셋_2"},
                        new Preset {presetName="빈 프리셋_3"},
                        new Preset {presetName="빈 프리셋_4"}
                    };
                }
                else if (playerData.presetList.Count < 1)
                {
                    playerData.presetList = new List<Preset>()
                    {
                        new Preset {presetName="빈 프리셋_1"},
                        new Preset {presetName="빈 프리셋_2"},
                        new Preset {presetName="빈 프리셋_3"},
                        new Preset {presetName="빈 프리셋_4"}
                    };
                }

                // The separately stored coin and nickname override the values that came from the
                // JSON.
                yield return LoadingFreeCoin();
                yield return LoadingNickName();
            }
            else // 데이터가 없을 경우
            {
                yield return InitializingUser();
            }
        }
    }
    // 무료코인 불러오기
    IEnumerator LoadingFreeCoin()
    {
        UnityWebRequest www = UnityWebRequest.Get(ServerTool.DataURL + "getfreecoin.php?uid=" + ServerTool.GetCUID() + "&service=" + ServerTool.Service);
        yield return www.SendWebRequest();
        string dlt = www.downloadHandler.text.Trim();
        int freeCoin;
        // An empty or non-numeric reply leaves the coin value loaded from the JSON.
        if (!string.IsNullOrEmpty(dlt) && int.TryParse(dlt, out freeCoin))
        {
            playerData.coin = freeCoin;
        }
    }
    // 닉네임 불러오기
    IEnumerator LoadingNickName()
    {
        UnityWebRequest www = UnityWebRequest.Get(ServerTool.DataURL + "getnickname.php?uid=" + ServerTool.GetCUID() + "&service=" + ServerTool.Service);
        yield return www.SendWebRequest();
        string dlt = www.downloadHandler.text.Trim();
        if(!string.IsNullOrEmpty(dlt))
        {
            playerData.nickName = dlt;
        }
    }
    // 유저 고유 인덱스 불러오기
    IEnumerator LoadingUserIndexName()
    {
        UnityWebRequest www = UnityWebRequest.Get(ServerTool.UniqueDataURL + "getuserindex.php?uid=" + ServerTool.GetCUID() + "&service=" + ServerTool.Service);
        yield return www.SendWebRequest();
        string dlt = www.downloadHandler.text.Trim();
        if (!string.IsNullOrEmpty(dlt))
        {
            playerData.userIndexID = dlt;
            // The nickname becomes the game name, an underscore and the index, so index "42" gives
            // "<game name>_42". This overrides the default before SignUp's caller saves.
            playerData.nickName = ServerTool.GameName + "_" + dlt;
        }
    }
    #endregion
    // 일정 시간마다 접속 정보 저장(문제가 있을 경우 팝업)
    private IEnumerator KeepConnetion()
    {
        // Counts consecutive replies other than "success"; a single success resets it to 0.
        int connectionCount = 0;
        while (true)
        {
            UnityWebRequest www = UnityWebRequest.Get(ServerTool.DataURL + "setrecentdate.php?uid=" + ServerTool.GetCUID() + "&service=" + ServerTool.Service);
            yield return www.SendWebRequest();
            string dlt = www.downloadHandler.text.Trim();
            if (dlt != "success")
            {
                connectionCount += 1;
            }
            else
            {
                connectionCount = 0;
            }

            // Four failures in a row show nothing; the fifth and each further failure show the
            // network popup, with onlyOne replacing the one already open. The check repeats every
            // second.
            if (connectionCount >= 5)
            {
                PopupManager.ins.ShowPopup(POPUP.Network, true); // 네트워크 실패 팝업
            }
            yield return new WaitForSeconds(1f);
        }
    }
    // 닉네임이 중복될 경우 다시 닉네임을 설정하게 함
    public IEnumerator CheckNickName(string value)
    {
        UnityWebRequest www = UnityWebRequest.Get(ServerTool.DataURL + "nicknamecheck.php?service=" + ServerTool.Service + "&nickname=" + Uri.EscapeDataString(value));
        yield return www.SendWebRequest();
        // Not trimmed, so the reply must match "same" or "notsame" exactly.
        string dlt = www.downloadHandler.text;
        if (dlt == "same")
        {
            this.nickIsSame = true;
        }
        else if (dlt == "notsame")
        {
            this.nickIsSame = false;
        }
    }
    public bool GetNickIsSame()
    {
        return nickIsSame;
    }
    // 서버에 토큰값 저장
    public IEnumerator SetPushToken(string tokenValue)
    {
        // Polls once per frame until LoadData finishes, so the token is posted only after the
        // profile is loaded.
        while (true)
        {
            if (isReady)
            {
                break;
            }
            yield return null;
        }
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("uid", ServerTool.GetCUID());
        postData.Add("service", ServerTool.Service);
        postData.Add("token", tokenValue);
        var www = UnityWebRequest.Post(ServerTool.DataURL + "setpushtoken.php", postData);
        yield return www.SendWebRequest();
    }
    private void SaveData()
    {
        StartCoroutine(SavingJsonData());
    }
    IEnumerator LoadData()
    {
        // The order is version check, profile, then part-time data; isReady and the coin check
        // begin only after all three. GainLoadCount counts this as one of the two loads Init
        // needs.
        yield return GetForceUpdateVersion();
        yield return LoadingJsonData();
        yield return PartTimeManager.ins.LoadPartTimeDic();
        isReady = true;
        StartCoroutine(CheckingCoinHack());
        GameController.ins.GainLoadCount();
    }
    // 강제업데이트 버전을 부름
    IEnumerator GetForceUpdateVersion()
    {
        UnityWebRequest www = UnityWebRequest.Get(ServerTool.UniqueDataURL + "getversion.php" +
                                                    "?service=" + ServerTool.Service);
        yield return www.SendWebRequest();
        string dlt = www.downloadHandler.text;
        // An empty reply shows the network popup. An unparseable one leaves forceUpdateValue at 0,
        // which never triggers the update popup. For example, with Version 5 and a reply of "7",
        // the force-update popup opens.
        if(string.IsNullOrEmpty(dlt))
        {
            PopupManager.ins.ShowPopup(POPUP.Network, true);
        }
        else
        {
            int forceUpdateValue = 0;
            int.TryParse(dlt, out forceUpdateValue);
            if (ServerTool.Version < forceUpdateValue)
            {
                PopupManager.ins.ShowPopup(POPUP.ForceUpdate, true);
            }
        }
    }
    // 리본 상품 구매
    public IEnumerator BuyCoinProduct(string proNameValue, string pgCodeValue, int coinValue)
    {
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("uid", ServerTool.GetCUID());
        postData.Add("service", ServerTool.Service);
        postData.Add("productname", proNameValue);
        postData.Add("pgcode", pgCodeValue);
        // The purchase log is posted and awaited before the coins are added; GainCoin then saves
        // the new total.
        UnityWebRequest www = UnityWebRequest.Post(ServerTool.DataURL + "setpurchaselog.php", postData);
        yield return www.SendWebRequest();
        GainCoin(coinValue);
        PopupManager.ins.ShowPopup(POPUP.RibbonProductPurchaseNotice, true, "감사합니다.\n" + coinValue + "리본 획득!");
    }
    // 첫구매 리본 상품 구매 검사
    public IEnumerator BuyFirstRibbonProduct()
    {
        UnityWebRequest www = UnityWebRequest.Get(ServerTool.DataURL + "getpurchaselog.php" +
                                                                        "?uid=" + ServerTool.GetCUID() +
                                                                        "&service=" + ServerTool.Service +
                                                                        "&productname=coin_first");
        yield return www.SendWebRequest();
        string dlt = www.downloadHandler.text.Trim();
        // An error or empty reply asks the user to check the connection. "notpurchased" starts the
        // store purchase at product index 0. Any other reply is treated as already bought and
        // recorded in PlayerPrefs.
        if (www.isHttpError || www.isNetworkError || string.IsNullOrEmpty(dlt))
        {
            PopupManager.ins.ShowPopup(POPUP.RibbonProductPurchaseNotice, true, "인터넷 연결 상태를 확인해주세요.");
        }
        else if (dlt.Equals("notpurchased"))
        {
            IAPManager.ins.BuyConsumable(0);
        }
        else
        {
            PlayerPrefs.SetInt("FirstRibbonProductPurchased", 1);

            PopupManager.ins.ShowPopup(POPUP.RibbonProductPurchaseNotice, true, "이미 구매하신 상품입니다.");
        }
    }
    #region Gaining Resource
    /// <summary>
    /// Negative values spend coins, and the total is clamped at 0: with 30 coins, GainCoin(-50)
    /// gives -20, which becomes 0.
    /// </summary>
    public void GainCoin(int value)
    {
        playerData.coin += value;
        if (playerData.coin < 0)
        {
            playerData.coin = 0;
        }
        SaveData();
    }
    public void SetNickName(string value)
    {
        playerData.nickName = value;
        SaveData();
    }
    public void SetSpeechBox(string value)
    {
        playerData.speechBox = value;
        SaveData();
    }
    public void SetIntroduction(string value)
    {
        playerData.introduction = value;
        SaveData();
    }
    public void SetStateMessage(string value)
    {
        playerData.stateMessage = value;
        SaveData();
    }
    public void GainClothingItem(int IDValue, int numberValue)
    {
        // For an existing ID the count is adjusted and the entry removed at zero or below. For
        // example, count 1 with -1 gives 0, so the ID leaves the inventory and
        // GetClothingItemNumber returns 0.
        if (playerData.clothingInventory.ContainsKey(IDValue))
        {
            playerData.clothingInventory[IDValue] += numberValue;
            if (playerData.clothingInventory[IDValue] <= 0)
            {
                playerData.clothingInventory.Remove(IDValue);
            }
        }
        else
        {
            playerData.clothingInventory.Add(IDValue, numberValue);
        }
        SaveData();
    }
    public void SetCurrentClothingIDList(List<int> value)
    {
        // Copies the caller's list so its later changes do not alter the stored equipped set.
        List<int> clothingIDList = new List<int>();
        for(int i=0; i<value.Count; i++)
        {
            clothingIDList.Add(value[i]);
        }
        playerData.currentClothingIDList = clothingIDList;
        SaveData();
    }
    public void SetTargetPreset(int indexValue, Preset value)
    {
        // indexValue must be inside presetList, which holds four entries after any load.
        playerData.presetList[indexValue] = value;
        SaveData();
    }
    // 가챠 프리뷰 코인 조각 얻기
    public void GainGachaCoinPiece(GACHACOINRATING sortValue, int numValue)
    {
        // Adds to the existing count, or creates the entry with numValue.
        if(playerData.gachaCoinPieceDic.ContainsKey(sortValue))
        {
            playerData.gachaCoinPieceDic[sortValue] += numValue;
        }
        else
        {
            playerData.gachaCoinPieceDic.Add(sortValue, numValue);
        }
        SaveData();
    }
    // 가챠 프리뷰 코인 얻기
    public void GainGachaCoin(GACHACOINRATING sortValue, int numValue)
    {
        if(playerData.gachaCoinDic.ContainsKey(sortValue))
        {
            playerData.gachaCoinDic[sortValue] += numValue;
        }
        else
        {
            playerData.gachaCoinDic.Add(sortValue, numValue);
        }
        SaveData();
    }
    #endregion

    #region GetDatas
    // 코인 가져오기
    public int GetCoin()
    {
        return playerData.coin;
    }
    // 닉네임 가져오기
    public string GetNickName()
    {
        return playerData.nickName;
    }
    // 말풍선 내용 가져오기
    public string GetSpeechBox()
    {
        return playerData.speechBox;
    }
    // 소개문 내용 가져오기
    public string GetIntroduction()
    {
        return playerData.introduction;
    }
    // 상태메시지 가져오기
    public string GetStateMessage()
    {
        return playerData.stateMessage;
    }
    // 의상 수량 가져오기
    public int GetClothingItemNumber(int IDValue)
    {
        if (playerData.clothingInventory.ContainsKey(IDValue))
        {
            return playerData.clothingInventory[IDValue];
        }
        return 0;
    }
    // 보유 의상 리스트 가져오기
    public List<int> GetPossessionClothingIDList()
    {
        // Returns a new list of owned IDs; the counts are not included.
        return playerData.clothingInventory.Keys.ToList();
    }
    // 장착 중인 아이템 가져오기
    public List<int> GetCurrentClothingIDList()
    {
        List<int> clothingIDList = new List<int>();
        for (int i = 0; i < playerData.currentClothingIDList.Count; i++)
        {
            clothingIDList.Add(playerData.currentClothingIDList[i]);
        }
        return clothingIDList;
    }
    // 게임 기록 가져오기
    public HellStore GetGameHellStore()
    {
        // Returns the stored object itself. Changes made through it alter playerData but are saved
        // only on a later SaveData call, for example through SetGameHellStore.
        return playerData.hellStore;
    }
    public void SetGameHellStore(HellStore value)
    {
        playerData.hellStore = value;
        SaveData();
    }
    public HamBarGar GetHamBarGar()
    {
        return playerData.hamBarGar;
    }
    public void SetGameHamBarGar(HamBarGar value)
    {
        playerData.hamBarGar = value;
        SaveData();
    }
    // 특정 유저의 팔로잉 여부
    public bool GetIsFollowingUser(string value)
    {
        if (playerData.followingUser.Contains(value))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Toggles following: a present ID is removed, an absent one is added, then the result is
    /// saved.
    /// </summary>
    public void ConvertFollowingUser(string idValue)
    {
        if (playerData.followingUser.Contains(idValue))
        {
            playerData.followingUser.Remove(idValue);
        }
        else
        {
            playerData.followingUser.Add(idValue);
        }
        SaveData();
    }
    // n명이 팔로잉하는 리스트 가져옴
    public List<string> GetRandomFollowingUserList(int numberValue)
    {
        List<string> followingList = new List<string>();
        // Copies before shuffling so the stored follow order stays unchanged.
        for(int i=0; i<playerData.followingUser.Count; i++)
        {
            followingList.Add(playerData.followingUser[i]);
        }
        Enums.Shuffle(followingList);
        List<string> result = new List<string>();
        // Returns at most numberValue entries: with 5 followed users and numberValue 3, three
        // random IDs come back; with 2 followed users, both come back.
        int min = Mathf.Min(numberValue, followingList.Count);
        for(int i=0; i< min; i++)
        {
            result.Add(followingList[i]);
        }
        return result;
    }

    // 현재 유저 데이터 확인(테스트용)
    public string GetPlayerDataString()
    {
        return JsonConvert.SerializeObject(playerData);
    }


    public string GetUserIndexID()
    {
        return playerData.userIndexID;
    }

    public Preset GetPreset(int value)
    {
        return playerData.presetList[value];
    }
    // 가챠 프리뷰 코인 조각 갯수 얻기
    public int GetGachaCoinPieceNumber(GACHACOINRATING value)
    {
        if(playerData.gachaCoinPieceDic.ContainsKey(value))
        {
            return playerData.gachaCoinPieceDic[value];
        }
        return 0;
    }
    // 가챠 프리뷰 코인 갯수 얻기
    public int GetGahcaCoinNumber(GACHACOINRATING value)
    {
        if (playerData.gachaCoinDic.ContainsKey(value))
        {
            return playerData.gachaCoinDic[value];
        }
        return 0;
    }
    #endregion

    // 가챠 로그 기록 저장
    public IEnumerator SetGachaLog(string nameValue, int priceValue, int clothingIDValue, string ratingValue)
    {
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("service", ServerTool.Service);
        postData.Add("uid", ServerTool.GetCUID());

        postData.Add("gachaName", nameValue);
        postData.Add("price", priceValue.ToString());
        postData.Add("clothingID", clothingIDValue.ToString());
        postData.Add("rating", ratingValue);
        var www = UnityWebRequest.Post(ServerTool.UniqueDataURL + "setgachalog.php", postData);
        yield return www.SendWebRequest();
    }

    // 리본 숫자 확인
    public IEnumerator CheckingCoinHack()
    {
        // Waits, checking each fixed update, until the Home scene is active before any coin
        // checking starts.
        while (true)
        {
            yield return new WaitForFixedUpdate();
            if(GameController.ins.GetActiveScene()== "Home")
            {
                break;
            }
        }
        while (true)
        {
            hackChecker = GetCoin();
            yield return new WaitForSeconds(1f);
            // A rise of more than 9999 within one second is undone. For example, snapshot 100 and
            // coin 10200 exceeds 10099, so GainCoin(100 - 10200) returns the total to 100 and
            // saves it. The popup then opens and the loop ends, so checking stops.
            if (GetCoin() > hackChecker + 9999)
            {
                GainCoin(hackChecker - GetCoin());

                PopupManager.ins.ShowPopup(POPUP.Network, false, "비정상 작동이 감지되었습니다.");
                break;
            }
        }
    }
}
