using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class TimeLineManager : MonoBehaviour
{
    public TimeLine timeLinePrefab;
    public Transform timeLineGroupTrans;

    //--- 유저 집
    public GameObject housePanelObj;
    public CharacterImageMaker housePictureMakerPrefab;
    public Transform housePictureTrans;
    public Text houseNickNameText, houseSpeechText, houseIntroductionText, houseStateMessageText;

    private List<TimeLine> timeLineList = new List<TimeLine>();
    private CharacterImageMaker housePictureMaker;
    string[] spliter = new string[] { "|\n|" }; // 서버에서 받은 텍스트를 분리시키기 위한 문자

    private void Start()
    {
        StartCoroutine(LoadTimeLine());
    }

    // 팔로잉 유저 먼저, 그 다음 다른 유저들
    IEnumerator LoadTimeLine()
    {
        string following = string.Join(",", DataManager.ins.GetRandomFollowingUserList(10));
        UnityWebRequest www = UnityWebRequest.Get(ServerTool.UniqueDataURL + "gettimeline.php?uid=" + ServerTool.GetCUID() + "&service=" + ServerTool.Service + "&following=" + following);
        yield return www.SendWebRequest();

        if (www.isHttpError || www.isNetworkError)
        {
            PopupManager.ins.ShowPopup(POPUP.Network, true); // 네트워크 실패 팝업
        }
        else
        {
            string[] downLoadStrs = www.downloadHandler.text.Trim().Split(spliter, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < downLoadStrs.Length; i++)
            {
                TimeLine tempTimeLine = Instantiate(timeLinePrefab, timeLineGroupTrans);
                tempTimeLine.TM = this;
                timeLineList.Add(tempTimeLine);
                tempTimeLine.SetThisPlayer(downLoadStrs[i]);
            }
        }
    }

    public void DestroyTargetTimeLine(TimeLine value)
    {
        timeLineList.Remove(value);
        Destroy(value.gameObject);
    }

    public void ShowTargetUserHouse(Player value)
    {
        housePanelObj.SetActive(true);

        // 한 번만 로딩되므로 매번 새로 만든다
        if (housePictureMaker != null)
        {
            Destroy(housePictureMaker.gameObject);
        }
        housePictureMaker = Instantiate(housePictureMakerPrefab, housePictureTrans);
        housePictureMaker.SetClothingIDList(value.currentClothingIDList);
        housePictureMaker.ForceLoadingAllSprites();

        houseNickNameText.text = value.nickName;
        houseSpeechText.text = value.speechBox;
        houseIntroductionText.text = value.introduction;
        houseStateMessageText.text = value.stateMessage;
    }
}
