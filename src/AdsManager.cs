/*
 * Shows a Unity Ads rewarded video and pays a reward when it plays to the end. Start initializes
 * the ads service, and ShowRewardedAd either shows the "rewardedVideo" placement with
 * HandleShowResult as its callback or, if the placement is not ready, initializes again.
 * HandleShowResult closes the waiting popup in each of its three outcomes and shows a notice. On
 * completion it also posts an ad log, grants rewardRibbon coins and calls PartTimeManager for
 * WatchAd.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Networking;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points to the most recently awakened instance.
    /// </summary>
    public static AdsManager ins = null;

    #region Member Variables
    /// <summary>
    /// Coin amount granted per finished ad, also inserted into the notice text.
    /// </summary>
    int rewardRibbon = 80;
    #endregion

    #region Member Methods

    string gameIDAnd = "YOUR_ANDROID_GAME_ID";
    string gameIDIOS = "YOUR_IOS_GAME_ID";

    private void Awake()
    {
        ins = this;
    }

    private void Start()
    {
        InitializeAd();
    }

    // Initialize the Ads listener and service:
    public void InitializeAd()
    {
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(gameIDAnd);
        }
    }

    // Implement a method to execute when the user clicks the button:
    public void ShowRewardedAd()
    {
        // When the placement is not ready, no popup appears and nothing is shown; the player has
        // to press again after initialization.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            // This waiting popup stays open until HandleShowResult destroys it, which every branch
            // of the switch does.
            PopupManager.ins.ShowPopup(POPUP.AdWaiting, true);

            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show("rewardedVideo", options);
        }

        else
        {
            InitializeAd();
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                // Fire-and-forget log request; its response is never read, so the reward does not
                // depend on it.
                StartCoroutine(SetAdLog());
                DataManager.ins.GainCoin(rewardRibbon);

                PopupManager.ins.DestroyLastTargetPopup(POPUP.AdWaiting);
                PopupManager.ins.ShowPopup(POPUP.CommonNotice, false, "보상 " + rewardRibbon + "리본이 지급되었습니다.");

                // Skipped also reaches this call, but Failed does not.
                PartTimeManager.ins.PlayPartTime(PARTTIME.WatchAd);
                break;

            case ShowResult.Skipped:
                PopupManager.ins.DestroyLastTargetPopup(POPUP.AdWaiting);
                PopupManager.ins.ShowPopup(POPUP.CommonNotice, false, "광고를 중단하셨습니다.");

                PartTimeManager.ins.PlayPartTime(PARTTIME.WatchAd);
                Debug.Log("The ad was skipped before reaching the end.");
                break;

            case ShowResult.Failed:
                PopupManager.ins.DestroyLastTargetPopup(POPUP.AdWaiting);
                PopupManager.ins.ShowPopup(POPUP.CommonNotice, false, "광고 불러오기를 실패하였습니다.\n잠시 후 다시 시도해주세요.");
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    IEnumerator SetAdLog()
    {
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("service", ServerTool.Service);
        postData.Add("uid", ServerTool.GetCUID());
        // Sends the service name and the user id as form fields to setadlog.php under the
        // unique-data URL.
        UnityWebRequest www = UnityWebRequest.Post(ServerTool.UniqueDataURL + "setadlog.php", postData);
        yield return www.SendWebRequest();
        // Disposed once the request completes, whether it succeeded or not.
        www.Dispose();
    }
    #endregion
}
