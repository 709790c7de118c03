/*
 * Creates popup prefabs under the object tagged UI_Popup and tracks them in currentPopups in
 * creation order, so the newest one, or the newest of a given sort, can be closed later. Both
 * prefab arrays are indexed by the POPUP or MESSAGE enum value cast to int, so array order must
 * follow enum order. The tracking list is cleared on every scene load, so it carries no entries
 * from the previous scene. Messages are created without being tracked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PopupManager : MonoBehaviour
{
    public static PopupManager ins;

    //--- 팝업
    private GameObject targetPopupUI; // 이동할 팝업 UI 타일
    public Popup[] popupPrefabs; // 팝업 저장
    /// <summary>
    /// Ordered oldest to newest; the Destroy methods rely on that order.
    /// </summary>
    private List<Popup> currentPopups = new List<Popup>(); // 현재 팝업 {주시용}

    //--- 메세지
    private GameObject targetMessageUI; // 이동할 메시지 UI 타일
    public GameObject[] messageObjs; // 메시지 저장

    private void Awake()
    {
        ins = this;
    }
    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }
    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Discards the previous scene's entries so later closes do not reach them.
        currentPopups.Clear();
    }

    // 팝업 보여주기 {일정한 종류만 사용}
    public void ShowPopup(POPUP sort, bool onlyOne)
    {
        // With onlyOne set, the first tracked popup of the same sort is destroyed before the new
        // one is created, so at most one such popup is replaced per call.
        if (onlyOne)
        {
            for (int i = 0; i < currentPopups.Count; i++)
            {
                Popup popup = currentPopups[i];
                if (popup.sort == sort)
                {
                    currentPopups.RemoveAt(i);
                    Destroy(popup.gameObject);
                    break;
                }
            }
        }
        // Looked up on each call because the target object belongs to the current scene.
        targetPopupUI = GameObject.FindGameObjectWithTag("UI_Popup");
        Popup temp = Instantiate(popupPrefabs[(int)sort], targetPopupUI.transform);
        currentPopups.Add(temp);
    }

    public void ShowPopup(POPUP sort, bool onlyOne, string content)
    {
        if (onlyOne)
        {
            for (int i = 0; i < currentPopups.Count; i++)
            {
                Popup popup = currentPopups[i];
                if (popup.sort == sort)
                {
                    currentPopups.RemoveAt(i);
                    Destroy(popup.gameObject);
                    break;
                }
            }
        }
        targetPopupUI = GameObject.FindGameObjectWithTag("UI_Popup");
        Popup temp = Instantiate(popupPrefabs[(int)sort], targetPopupUI.transform);
        currentPopups.Add(temp);
        // The content goes into the first Text found in the popup's children.
        temp.GetComponentInChildren<Text>().text = content;
    }

    public void ShowPopup(POPUP sort, bool onlyOne, List<int> IDValue, List<int> numberValue, ClothingItem CIValue)
    {
        if (onlyOne)
        {
            for (int i = 0; i < currentPopups.Count; i++)
            {
                Popup popup = currentPopups[i];
                if (popup.sort == sort)
                {
                    currentPopups.RemoveAt(i);
                    Destroy(popup.gameObject);
                    break;
                }
            }
        }
        targetPopupUI = GameObject.FindGameObjectWithTag("UI_Popup");
        Popup temp = Instantiate(popupPrefabs[(int)sort], targetPopupUI.transform);

        // 옷 구매 팝업이면
        if(temp.GetComponent<PurchaseClothingPopup>() !=null)
        {
            temp.GetComponent<PurchaseClothingPopup>().SetPCP(IDValue, numberValue, CIValue);
        }

        currentPopups.Add(temp);
    }

    // 팝업 파괴
    public void DestroyLastTargetPopup(POPUP sort)
    {
        // Searches from the end so the newest popup of that sort closes; an older one stays open.
        for (int i = currentPopups.Count - 1; i >= 0; i--)
        {
            Popup popup = currentPopups[i];
            if (popup.sort == sort)
            {
                currentPopups.RemoveAt(i);
                Destroy(popup.gameObject);
                break;
            }
        }
    }
    // 마지막 팝업을 파괴
    public void DestroyLastPopup()
    {
        // Does nothing when no popups are tracked.
        if (currentPopups.Count > 0)
        {
            Popup popup = currentPopups[currentPopups.Count - 1];
            currentPopups.RemoveAt(currentPopups.Count - 1);
            Destroy(popup.gameObject);
        }
    }
    // 메세지 보여주기
    public void ShowMessage(MESSAGE sort)
    {
        targetMessageUI = GameObject.FindGameObjectWithTag("UI_Message");
        // Not added to currentPopups, so the Destroy methods never close messages.
        Instantiate(messageObjs[(int)sort], targetMessageUI.transform);
    }
}
