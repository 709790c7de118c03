using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;

public class PartTimeManager : MonoBehaviour
{
    public static PartTimeManager ins;

    private Dictionary<PARTTIME, int> partTimeDic = new Dictionary<PARTTIME, int>(); // 오늘 남은 알바 횟수

    private void Awake()
    {
        ins = this;
    }

    // 남은 알바 횟수 불러오기
    public IEnumerator LoadPartTimeDic()
    {
        UnityWebRequest www = UnityWebRequest.Get(ServerTool.UniqueDataURL + "getparttime.php?uid=" + ServerTool.GetCUID() + "&service=" + ServerTool.Service);
        yield return www.SendWebRequest();

        string dlt = www.downloadHandler.text.Trim();
        if (www.isHttpError || www.isNetworkError || string.IsNullOrEmpty(dlt))
        {
            PopupManager.ins.ShowPopup(POPUP.Network, true); // 네트워크 실패 팝업
        }
        else
        {
            partTimeDic = JsonConvert.DeserializeObject<Dictionary<PARTTIME, int>>(dlt);
        }
    }

    public int GetCount(PARTTIME sort)
    {
        if (partTimeDic.ContainsKey(sort))
        {
            return partTimeDic[sort];
        }
        return 0;
    }

    // 알바 1회 사용
    public void PlayPartTime(PARTTIME sort)
    {
        if (GetCount(sort) > 0)
        {
            partTimeDic[sort]--;
        }
        StartCoroutine(SetPartTime(sort));
    }

    IEnumerator SetPartTime(PARTTIME sort)
    {
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("uid", ServerTool.GetCUID());
        postData.Add("service", ServerTool.Service);
        postData.Add("sort", sort.ToString());
        UnityWebRequest www = UnityWebRequest.Post(ServerTool.UniqueDataURL + "setparttime.php", postData);
        yield return www.SendWebRequest();
    }
}
