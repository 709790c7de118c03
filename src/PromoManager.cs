/*
 * Fetches the player's mailbox of promo rewards from the server and shows them as rows, with
 * unclaimed mail on top. GetPromoInfo downloads a text block, splits it into JSON records, fills
 * in defaults and caches them in promoContentList; InstantiatePostRows then builds one PostRow per
 * record. Claiming goes through GetTargetPromoReward, which asks the server and, unless the server
 * reports the reward as already taken, grants items and coins via GetTargetPromo. The cached list
 * and the row list are shared between these steps, so ResetPostRowList can redraw the rows without
 * another request.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using System.Linq;

public class PromoManager : MonoBehaviour {
    public static PromoManager ins;

    public GameObject promoNoticePrefab;
    public GameObject waitingPanel;
    public Transform uiPromoNoticeTrans;  
  
    public GameObject postAlarmObj;   //우편 존재시 표시해줄 오브젝트
    public Transform postBoxContentTrans;  //우편 프리팹을 생성할 트랜스폼
    public PostRow postRowPrefab;    //우편을 표시할 프리팹
    List<PromoContent> promoContentList = new List<PromoContent>();     //우편의 내용들을 저장해둘 List
    List<PostRow> postRowList = new List<PostRow>();  //우편들을 표시한 우편 프리팹을 저장해둘 List

    /// <summary>
    /// Records are joined by a pipe, newline, pipe; RemoveEmptyEntries drops empty pieces, such as
    /// one after a trailing separator.
    /// </summary>
    string[] spliter = new string[] { "|\n|" };   //서버에서 받은 텍스트를 분리시키기 위한 문자

    private void Awake() {
        ins = this;
    }

    public IEnumerator CheckPromo() {
        yield return GetPromoInfo();
    }

    /// <summary>
    /// Clears only the cached content, not existing rows, before downloading again.
    /// </summary>
    IEnumerator GetPromoInfo() {
        promoContentList.Clear();    //기존 우편 내용 리스트 초기화

        UnityWebRequest www = UnityWebRequest.Get(ServerTool.UniqueDataURL + "getpromoinfo.php?uid=" + ServerTool.GetCUID() + "&service=" + ServerTool.Service);
        yield return www.SendWebRequest();
        // Any HTTP or network error turns into an empty string, which splits into zero records, so
        // the mailbox simply shows no mail.
        string promoString = (www.isHttpError || www.isNetworkError) ? string.Empty : www.downloadHandler.text.Trim();
        www.Dispose();
        string[] downLoadStrs = promoString.Split(spliter, StringSplitOptions.RemoveEmptyEntries);

        for (int a = 0; a < downLoadStrs.Length; a ++) {
            PromoContent tempPromoContent = JsonConvert.DeserializeObject<PromoContent>(downLoadStrs[a]);
            InitializePromo(tempPromoContent);
            promoContentList.Add(tempPromoContent);
        }        
        
        InstantiatePostRows();
    }
    /// <summary>
    /// Fills a missing sender name with a fixed default and a missing send time with the local time
    /// of loading.
    /// </summary>
    void InitializePromo(PromoContent value) {
        if (String.IsNullOrEmpty(value.senderName)) {
            value.senderName = "돌즈 클로젯";
        }
        if (value.sendedDateTime == default) {
            value.sendedDateTime = DateTime.Now;
        }
    }

    /// <summary>
    /// Rows go in descending index order, so the highest index is listed first. Each unclaimed row
    /// then moves to the top. Example: indexes 1, 2 and 3 with 1 and 3 unclaimed end up ordered 1,
    /// 3, 2.
    /// </summary>
    void InstantiatePostRows() {
        postAlarmObj.SetActive(false);

        promoContentList = promoContentList.OrderBy(a => a.index).ToList();

        for (int a = promoContentList.Count - 1; a >= 0; a --) {
            PostRow tempRow = Instantiate(postRowPrefab, postBoxContentTrans);
            tempRow.SetPostRow(promoContentList[a]);
            if (!promoContentList[a].hasGot) {   //보상을 받지 못한 상태라면 해당 row를 가장 위로 가져오기
                tempRow.transform.SetAsFirstSibling();

                // The alarm stays on if even one record is unclaimed.
                postAlarmObj.SetActive(true);
            }
            postRowList.Add(tempRow);
        }

        // Lays out the newly created children of the scroll content.
        postBoxContentTrans.GetComponent<ScrollViewContentsBox>().DoArrayChildrenObjects();
    }

    public void DestroyPostRowList() {
        for (int a = 0; a < postRowList.Count; a ++) {
            Destroy(postRowList[a].gameObject);
        }
        postRowList.Clear();
    }

    /// <summary>
    /// Redraws from the cached records, for example after hasGot changed, without any network call.
    /// </summary>
    public void ResetPostRowList() {
        DestroyPostRowList();
        InstantiatePostRows();
    }

    public IEnumerator GetTargetPromoReward(PromoContent value) {
        waitingPanel.SetActive(true);
        // The button is disabled so the waiting panel can't be dismissed while the request is in
        // flight.
        waitingPanel.GetComponent<Button>().enabled = false;
        waitingPanel.GetComponentInChildren<Text>().text = "잠시만 기다려주세요.";

        UnityWebRequest www = UnityWebRequest.Get(ServerTool.UniqueDataURL + "getpromoreward.php?uid=" + ServerTool.GetCUID() + "&service=" + ServerTool.Service + "&promo_index=" + value.index);
        yield return www.SendWebRequest();

        if (www.isHttpError || www.isNetworkError) {   //http통신 불가.
            waitingPanel.GetComponentInChildren<Text>().text = "서버 연결에 실패했습니다.\n잠시 후 다시 시도해주세요.";
            // The button is enabled again only on failure, so the error message can be closed.
            waitingPanel.GetComponent<Button>().enabled = true;
        }
        else {
            string downloadString = www.downloadHandler.text.Trim();
            
            // Any response containing "got" means the server had already granted this reward, so
            // nothing is granted locally.
            if (downloadString.Contains("got")) {    //서버 기준으로 이미 들어온 보상.
                PopupManager.ins.ShowPopup(POPUP.AlreadyRewarded, false); 
            }
            else {
                GetTargetPromo(value);
            }

            waitingPanel.SetActive(false);
            // Both server outcomes mark the record as claimed locally; a failed request leaves it
            // unchanged.
            value.hasGot = true;
            value.gotDateTime = DateTime.Now;
        }
        www.Dispose();
    }

    /// <summary>
    /// Clothing rewards map a clothing ID to a count. Both the clothing and the coin rewards are
    /// applied before the notice text is built.
    /// </summary>
    void GetTargetPromo(PromoContent value) {
        if (value.clothingRewardDic.Count > 0) {
            foreach (KeyValuePair<int, int> temp in value.clothingRewardDic) {    //의상 보상
                DataManager.ins.GainClothingItem(temp.Key, temp.Value);
            }
        }
        if (value.rewardCoin > 0) {
            DataManager.ins.GainCoin(value.rewardCoin);   //코인 보상
        }        
        
        GameObject tempPromoNotice = Instantiate(promoNoticePrefab, uiPromoNoticeTrans);
        string clothingRewardString = string.Empty;
        string rewardCoinString = string.Empty;
        string finalString = string.Empty;

        // One clothing item is named; several are counted. Example: 2 items and 30 coins produce
        // "의상 2종, 30리본 획득!.".
        if (value.clothingRewardDic.Count == 0) {
            clothingRewardString = string.Empty;
        }
        else if (value.clothingRewardDic.Count == 1) {
            clothingRewardString = string.Format("의상 {0}", SourceManager.ins.GetClothing(value.clothingRewardDic.First().Key).GetClothingName());
        }
        else {
            clothingRewardString = string.Format("의상 {0}종", value.clothingRewardDic.Count);
        }

        if (value.rewardCoin == 0) {
            rewardCoinString = string.Empty;
        }
        else {
            rewardCoinString = string.Format("{0}리본", value.rewardCoin);
        }        
        
        if (string.IsNullOrEmpty(clothingRewardString)) {
            finalString = string.Format("{0}\n{1} 획득!", value.description, rewardCoinString);
        }
        else if(string.IsNullOrEmpty(rewardCoinString)) {
            finalString = string.Format("{0}\n{1} 획득!.", value.description, clothingRewardString);
        }
        else {
            finalString = string.Format("{0}\n{1}, {2} 획득!.", value.description, clothingRewardString, rewardCoinString);
        }
        tempPromoNotice.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = finalString;
    }

    /// <summary>
    /// Takes a JSON PromoContent and grants it directly, with no server check and no change to
    /// hasGot.
    /// </summary>
    public void GetTargetPromo(string value) {
        GetTargetPromo(JsonConvert.DeserializeObject<PromoContent>(value));
    }
}
