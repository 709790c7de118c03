/*
 * Runs the gacha shop scene. A purchase goes through BuyGacha to PurchaseManager, and the gacha is
 * remembered in lastBuyedGachaIndex so ReBuyGacha, ShowGachaItemList and the purchase popup can
 * reuse it. SetGachaResult shows a capsule animation matched to the rating and hands the won items
 * to GRP. The static ins is set in Awake so other scripts can call back in. A loading panel stays
 * up until AddLoadCount has been called as many times as there are buy buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class GachaManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; each new instance replaces the previous one.
    /// </summary>
    public static GachaManager ins = null;

    public GameObject capsuleAniObj;
    public GameObject shadowPanel;
    public GachaResultPanel GRP;
    public SpriteRenderer capsuleSprRen;
    public Sprite[] rareCapsuleSprs;
    public Sprite[] superRareCapsuleSprs;
    public Sprite[] superSuperRareCapsuleSprs;
    public Text oneMoreButtonPrice;
    public Text oneMoreButtonGachaCoinPrice;
    /// <summary>
    /// Index of the gacha last bought or opened in the purchase popup; read by ShowGachaItemList
    /// and ReBuyGacha.
    /// </summary>
    int lastBuyedGachaIndex;
    public GameObject loadingPanelObj;
    public List<BuyGachaButton> buyGachaButtonList;
    private int loadCount;
    public GachaItemBox gachaItemBoxPrefab;
    private List<GachaItemBox> gachaItemBoxList = new List<GachaItemBox>();
    public GameObject itemListPanelObj;
    public Transform gachaItemGroupTrans;

    public GameObject purchaseGachaPanelObj;
    public Image purchaseGachaImg;

    public Text buyGachaWithRibbonText;
    public Text buyGachaWithGachaCoinText;

    void Awake()
    {
        GachaManager.ins = this;
    }

    void Start()
    {
        SoundManager.ins.PlayBGM(BGM.Shop);
    }

    public void LoadHomeScene()
    {
        SceneManager.LoadScene("Home");
    }

    public void AddLoadCount()
    {
        //loadCount으로 로딩 지움
        loadCount++;
        // Uses >= so calls after the panel is hidden change nothing further.
        if(loadCount >= buyGachaButtonList.Count)
        {
            loadingPanelObj.SetActive(false);
        }
    }

    public void ShowGachaItemList()
    {
        itemListPanelObj.SetActive(true);
        Gacha targetGacha = SourceManager.ins.GetGacha(lastBuyedGachaIndex);
        List<Clothing> targetClothingList = SourceManager.ins.GetClothingListFromID(targetGacha.gachaClothingList);
        // Grouped best rating first, so boxes appear SuperSuperRare, then SuperRare, then Rare;
        // items with any other rating are not listed.
        List<Clothing>[] sortedTarget = new List<Clothing>[3] { targetClothingList.FindAll(a => a.GetRating() == CLOTHINGRATING.SuperSuperRare), targetClothingList.FindAll(a => a.GetRating() == CLOTHINGRATING.SuperRare), targetClothingList.FindAll(a => a.GetRating() == CLOTHINGRATING.Rare)};

        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < sortedTarget[i].Count; j++)
            {
                List<Clothing> middleList = new List<Clothing>();
                middleList.Add(sortedTarget[i][j]);
                // A matching hair-back piece, when one exists, is shown in the same box as its
                // item.
                Clothing backTemp = SourceManager.ins.GetHairBack(sortedTarget[i][j].GetClothingID());
                if (backTemp != null)
                {
                    middleList.Add(backTemp);
                }
                GachaItemBox temp = Instantiate(gachaItemBoxPrefab, gachaItemGroupTrans);
                temp.SetGachaItemBox(middleList);
                gachaItemBoxList.Add(temp);
            }
        }
        // Lays out the boxes only after all of them exist.
        gachaItemGroupTrans.GetComponent<ScrollViewContentsBox>().DoArrayChildrenObjects();
    }

    public void DestroyItemBoxList()
    {
        itemListPanelObj.SetActive(false);
        for (int i = 0; i < gachaItemBoxList.Count; i++)
        {
            Destroy(gachaItemBoxList[i].gameObject);
        }
        gachaItemBoxList.Clear();
        // Resets the content position so the list opens at its start next time.
        gachaItemGroupTrans.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// 가챠 종류와 커피 화폐 사용 여부를 입력 받아 가챠 돌림
    /// </summary>
    public void BuyGacha(int value, bool isGachaCoin)
    {
        BuyGacha(SourceManager.ins.GetGacha(value), isGachaCoin);
    }

    public void BuyGacha(Gacha value, bool isGachaCoin)
    {
        // The index is recorded afterwards so ReBuyGacha and the item list repeat this same gacha.
        PurchaseManager.ins.BuyGacha(value, isGachaCoin);
        this.lastBuyedGachaIndex = value.index;
        this.oneMoreButtonPrice.text = value.price.ToString();
        this.oneMoreButtonGachaCoinPrice.text = value.ticketPrice.ToString();
    }

    public void SetGachaResult(List<Clothing> value)
    {
        Sprite[] targetCapsuleSprs;
        // Only value[0] picks the capsule, so value must not be empty; a rating outside the three
        // falls back to the rare sprites.
        if (value[0].GetRating() == CLOTHINGRATING.Rare)
        {
            targetCapsuleSprs = rareCapsuleSprs;
        }
        else if (value[0].GetRating() == CLOTHINGRATING.SuperRare)
        {
            targetCapsuleSprs = superRareCapsuleSprs;
        }
        else if (value[0].GetRating() == CLOTHINGRATING.SuperSuperRare)
        {
            targetCapsuleSprs = superSuperRareCapsuleSprs;
        }
        else
        {
            targetCapsuleSprs = rareCapsuleSprs;
        }


        // Integer Random.Range excludes its upper bound, so any index of the array can be picked;
        // an empty array fails the index.
        Sprite targetCapsuleSpr = targetCapsuleSprs[UnityEngine.Random.Range(0, targetCapsuleSprs.Length)];

        shadowPanel.SetActive(true);
        capsuleSprRen.sprite = targetCapsuleSpr;
        capsuleAniObj.SetActive(true);

        GRP.SetGachaResultPanel(value);
    }

    public void CloseGachaResultPanel()
    {
        GRP.gameObject.SetActive(false);
        shadowPanel.SetActive(false);
    }

    public void ReBuyGacha(bool isGachaCoin)
    {
        // Closes first so the result panel and shadow are hidden before the next purchase starts.
        CloseGachaResultPanel();
        BuyGacha(lastBuyedGachaIndex, isGachaCoin);
    }

    public void ShowPurchaseGachaPanel(Gacha value)
    {
        this.lastBuyedGachaIndex = value.index;
        // The gacha index is used directly into buyGachaButtonList, so that list must be ordered
        // by gacha index.
        this.purchaseGachaImg.sprite = buyGachaButtonList[lastBuyedGachaIndex].buyingGachaPopupSpr;
        this.buyGachaWithRibbonText.text = value.price.ToString();
        this.buyGachaWithGachaCoinText.text = value.ticketPrice.ToString();
        purchaseGachaPanelObj.SetActive(true);
    }
}
