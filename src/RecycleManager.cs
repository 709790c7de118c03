/*
 * Runs the recycle screen, where the player selects owned clothing copies, breaks them into bronze
 * gacha coin pieces and trades pieces for coins. The selection lives in recyclingClothingIDList,
 * with one entry per selected copy; InventoryManager adds to it, and the confirm list and
 * recycling both read it. DoRecycle turns each entry into pieces, removes one owned copy per
 * entry, shows the result rows and rebuilds the inventory. The exchange methods convert ten pieces
 * into one coin and refresh the registered piece texts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RecycleManager : MonoBehaviour {
    public static RecycleManager ins;

    public SpeechManager SM;
    public InventoryManager IM;

    public GameObject UIRecycle;   
    public GameObject UICommand;     //루미나 UI배경
    public GameObject touchAreaObj;  //루미나 터치 감지 오브젝트
    public GameObject backButtonObj;  //뒤로 가기 버튼
    public Text speechText;    //루미나의 텍스트 칸    
    public GameObject randomCommuniButton; //랜덤 커뮤니 버튼

    public GameObject recycleListTabObj;   //분해인벤토리 표시중인지
    public RecycleItemBox recycleItemBoxPrefab;
    public Transform recycleItemGroupTrans;    
    public Text totalRecyclingItemNum;

    public GameObject recycleResultTabObj;     //분해 결과 표시중인지
    public RecycleResultRow recycleResultRowPrefab;
    public Transform recycleResultRowGroupTrans;
    
    /// <summary>
    /// Duplicates are meaningful: choosing the same item three times stores its ID three times.
    /// </summary>
    List<int> recyclingClothingIDList = new List<int>();   //깨질 Clothing ID List
    List<RecycleItemBox> recycleItemBoxList = new List<RecycleItemBox>();
    List<RecycleResultRow> recycleResultRowList = new List<RecycleResultRow>();

    /// <summary>
    /// Registered piece texts that must be refreshed after an exchange, because they update
    /// themselves only when enabled.
    /// </summary>
    public List<PieceShowingText> pieceShowingTextList = new List<PieceShowingText>();

    private void Awake() {
        ins = this;
    }

    private void Start() {
        SM.AutoStartTutorial();   //튜토리얼 한번만 진행하기
        SoundManager.ins.PlayBGM(BGM.Recycle);
        // The AudioSource on this object starts half a second after the background music.
        GetComponent<AudioSource>().PlayDelayed(0.5f);
    }

    public void OpenRecycleMenu() {    //분해 터치하여 분해 인벤토리 호출
        UIRecycle.SetActive(true);
        UICommand.SetActive(false);
        touchAreaObj.SetActive(false);
        randomCommuniButton.SetActive(false);
        backButtonObj.SetActive(false);

        speechText.text = "분해할 아이템을 고르고 결정 버튼을 눌러주세요! 가진 갯수만큼 같은 아이템을 여러 번 선택할 수 있어요.";

        IM.LoadRecyclableClothingList();
    }

    public void CloseRecycleMenu() {  //분해 버튼 터치시 명령창으로 되돌아가기
        // Leaving the menu throws away the whole selection.
        recyclingClothingIDList.Clear();
        IM.DestroyAllCIInsList();

        UIRecycle.SetActive(false);
        UICommand.SetActive(true);
        touchAreaObj.SetActive(true);
        backButtonObj.SetActive(true);

        speechText.text = "무슨 일이 필요하신가요?";
        randomCommuniButton.SetActive(true);
    }

    /// <summary>
    /// Only the sign of numValue matters: positive adds one copy, negative removes one copy, and
    /// zero does nothing.
    /// </summary>
    public void AddRecyclingClothingID(int IDValue, int numValue) {   //분해할 옷 리스트에 넣기
        if (numValue > 0) {
            recyclingClothingIDList.Add(IDValue);
        }
        else if(numValue < 0) {
            recyclingClothingIDList.Remove(IDValue);
        }
    }

    /// <summary>
    /// Removes every selected copy of this ID at once.
    /// </summary>
    public void RemoveAllTargetRecyclingClothingID(int IDValue) {
        recyclingClothingIDList.RemoveAll(a => a == IDValue);
    }

    public int GetTargetRecyclingClothingNumber(int value) {  //해당 옷이 몇개 담아진 상태인지
        return recyclingClothingIDList.Count(a => a == value);
    }

    /// <summary>
    /// Does nothing when the selection is empty.
    /// </summary>
    public void ShowRecyclingItemList() {    //분해할 아이템 리스트 확인하기
        if (recyclingClothingIDList.Count > 0) {
            recycleListTabObj.SetActive(true);

            List<Clothing> tempClothingList = SourceManager.ins.GetClothingListFromID(recyclingClothingIDList);
            ShowTotalRecyclingItemNum();

            // Tiles are grouped by rating from highest to lowest. Items with any other rating get
            // no tile.
            List<Clothing>[] tempCL = new List<Clothing>[4];    //등급에 따라 sort
            tempCL[0] = tempClothingList.FindAll(a => a.GetRating() == CLOTHINGRATING.SuperSuperRare);
            tempCL[1] = tempClothingList.FindAll(a => a.GetRating() == CLOTHINGRATING.SuperRare);
            tempCL[2] = tempClothingList.FindAll(a => a.GetRating() == CLOTHINGRATING.Rare);
            tempCL[3] = tempClothingList.FindAll(a => a.GetRating() == CLOTHINGRATING.Normal);

            // Each entry gets its own tile, so three selected copies make three tiles.
            for (int a = 0; a < tempCL.Length; a++) {
                for (int b = 0; b < tempCL[a].Count; b++) {
                    List<Clothing> temp = new List<Clothing>();
                    temp.Add(tempCL[a][b]);
                    RecycleItemBox tempBox = Instantiate(recycleItemBoxPrefab, recycleItemGroupTrans);
                    tempBox.SetRecycleItemBox(temp);
                    recycleItemBoxList.Add(tempBox);
                }
            }
            recycleItemGroupTrans.GetComponent<ScrollViewContentsBox>().DoArrayChildrenObjects();
        }
    }

    void ShowTotalRecyclingItemNum() {
        totalRecyclingItemNum.text = recyclingClothingIDList.Count.ToString();
    }

    /// <summary>
    /// Removes a single copy of the tile's ID and updates the total before destroying the tile.
    /// </summary>
    public void DestroyTargetRecyclingItem(RecycleItemBox value) {
        recyclingClothingIDList.Remove(value.GetThisClothingID());
        ShowTotalRecyclingItemNum();
        recycleItemBoxList.Remove(value);
        Destroy(value.gameObject);
    }

    public void DestroyRecyclingItemList() {
        recycleListTabObj.SetActive(false);

        for (int a = 0; a < recycleItemBoxList.Count; a++) {
            Destroy(recycleItemBoxList[a].gameObject);
        }
        recycleItemBoxList.Clear();

        // Scrolls the list back to the top for the next time it opens.
        recycleItemGroupTrans.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        IM.ChoosePossesionClothing();
    }

    /// <summary>
    /// Example: two Normal items and one SuperSuperRare give 1 + 1 + 5 = 7 bronze pieces, and three
    /// owned copies are removed.
    /// </summary>
    public void DoRecycle() {
        if (recyclingClothingIDList.Count < 1) {  //분해할 옷이 있을 때만
            return;
        }
        List<Clothing> clothingList = SourceManager.ins.GetClothingListFromID(recyclingClothingIDList);
        // Indexed by the GACHACOINRATING value; only the bronze slot is filled here.
        int[] recycleResultList = new int[4];   //조각 결과 출력용

        for (int a = 0; a < clothingList.Count; a++) {
            Clothing target = clothingList[a];
            int coinNum = 0;
            switch (target.GetRating()) {
                case CLOTHINGRATING.Normal:
                    coinNum = 1;
                    break;
                case CLOTHINGRATING.Rare:
                    coinNum = 2;
                    break;
                case CLOTHINGRATING.SuperRare:
                    coinNum = 3;
                    break;
                case CLOTHINGRATING.SuperSuperRare:
                    coinNum = 5;
                    break;
            }
            // Every rating yields bronze pieces; the rating changes only the amount.
            DataManager.ins.GainGachaCoinPiece(GACHACOINRATING.Bronze, coinNum);
            DataManager.ins.GainClothingItem(target.GetClothingID(), -1);
            recycleResultList[(int)GACHACOINRATING.Bronze] += coinNum;
        }
        // The results are shown before the list is cleared and the inventory is reloaded from the
        // updated counts.
        ShowRecycleResult(recycleResultList);

        DestroyRecyclingItemList();
        IM.DestroyAllCIInsList();
        recyclingClothingIDList.Clear();
        IM.LoadRecyclableClothingList();
    }

    void ShowRecycleResult(int[] value) {
        recycleResultTabObj.SetActive(true);
        PopupManager.ins.ShowMessage(MESSAGE.RecycleSuccess);
        SoundManager.ins.PlaySoundEffect(SE.RecycleSuccess);
        for (int a = 0; a < value.Length; a ++)  {
            if (value[a] > 0) {
                RecycleResultRow temp = Instantiate(recycleResultRowPrefab, recycleResultRowGroupTrans);
                temp.SetPieceResultRow((GACHACOINRATING)a, value[a]);
                recycleResultRowList.Add(temp);
            }
        }
    }

    public void DeleteRecycleResult() {
        for (int a = 0; a < recycleResultRowList.Count; a ++) {
            Destroy(recycleResultRowList[a].gameObject);
        }
        recycleResultRowList.Clear();

        recycleResultTabObj.SetActive(false);
    }

    /// <summary>
    /// Takes an int so a UI event can pass the rating as its enum value.
    /// </summary>
    public void ExchangeGachaCoin(int value) {
        ExchangeGachaCoin((GACHACOINRATING)value);
    }

    /// <summary>
    /// Needs at least 10 pieces of this rating; it takes exactly 10 and gives one coin of the same
    /// rating.
    /// </summary>
    public void ExchangeGachaCoin(GACHACOINRATING value) {
        if (DataManager.ins.GetGachaCoinPieceNumber(value) >= 10) {
            DataManager.ins.GainGachaCoin(value, 1);
            DataManager.ins.GainGachaCoinPiece(value, -10);
            PopupManager.ins.ShowPopup(POPUP.CommonNotice, false, "교환에 성공했습니다!");
            UpdateShowingText();
        }
        else {
            PopupManager.ins.ShowPopup(POPUP.CommonNotice, false, "조각이 부족합니다!");
        }
    }

    void UpdateShowingText() {
        for (int a = 0; a < pieceShowingTextList.Count; a ++) {
            pieceShowingTextList[a].UpdatePieceText();
        }
    }

    public void LoadHomeScene() {
        GameController.ins.LoadTargetScene("Gacha");
    }
}
