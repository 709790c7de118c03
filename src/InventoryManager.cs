/*
 * Fills category containers with ClothingItem tiles from one of three sources: owned clothing,
 * purchasable clothing, or owned clothing held more than once. Each tile is parented under
 * cateTransList at its sort's integer value, so that list must line up with CLOTHING. Every tile
 * is also kept in CIInsList so the tiles can be refreshed or destroyed together. Each loader ends
 * by selecting the first category tab, and the static ins is set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryManager : MonoBehaviour
{
    public static InventoryManager ins;
    public ScrollRect itemGroupScrollView;
    public ClothingItem clothingItemPrefab;
    public ColorItemImageMaker CIIMPrefab;
    public CharacterImageMaker CIMPrefab;
    public List<CateTab> cateTabList = new List<CateTab>();
    public List<Transform> cateTransList = new List<Transform>();
    public List<DetailCateTab> detailCateTabList = new List<DetailCateTab>();
    /// <summary>
    /// Holds every tile made by the three loaders across all categories; DestroyAllCIInsList
    /// empties it.
    /// </summary>
    List<ClothingItem> CIInsList = new List<ClothingItem>();

    private void Awake()
    {
        ins = this;
    }

    public void LoadPossessionClothingList()
    {
        List<int> possessionClothingList = DataManager.ins.GetPossessionClothingIDList();
        
        // Walks the owned list from the end, so the last ID is instantiated first and ends up
        // first under its container.
        for (int i = possessionClothingList.Count - 1; i >= 0; i--)
        {
            Clothing clothing = SourceManager.ins.GetClothing(possessionClothingList[i]);
            
            // Body items are never listed as tiles.
            if(clothing.GetSort() == CLOTHING.Body)
            {
                continue;
            }

            Transform targetTransform = cateTransList[(int)clothing.GetSort()];

            ClothingItem CII_Ins = Instantiate(clothingItemPrefab, targetTransform);
            CII_Ins.IM = this;
            CII_Ins.SetThisClothing(clothing.GetClothingID());
            CIInsList.Add(CII_Ins);
        }

        ChooseCateTab(0);
    }
    public void LoadIsAbleToPurchaseClothingList()
    {
        List<int> isAbleToPurchaseClothingList = SourceManager.ins.GetIsAbleToPurchaseClothingIDList();

        for (int i = 0; i < isAbleToPurchaseClothingList.Count; i++)
        {
            Clothing clothing = SourceManager.ins.GetClothing(isAbleToPurchaseClothingList[i]);
            
            // The purchasable list skips HairBack rather than Body.
            if(clothing.GetSort() == CLOTHING.HairBack)
            {
                continue;
            }

            Transform targetTransform = cateTransList[(int)clothing.GetSort()];

            ClothingItem CII_Ins = Instantiate(clothingItemPrefab, targetTransform);
            CII_Ins.IM = this;
            CII_Ins.SetThisClothing(clothing.GetClothingID());
            CIInsList.Add(CII_Ins);
        }

        ChooseCateTab(0);
    }

    public void LoadRecyclableClothingList()
    {
        List<int> possessionClothingList = DataManager.ins.GetPossessionClothingIDList();
        
        for (int i = possessionClothingList.Count - 1; i >= 0; i--)
        {
            Clothing clothing = SourceManager.ins.GetClothing(possessionClothingList[i]);
            
            if(clothing.GetSort() == CLOTHING.Body)
            {
                continue;
            }
            // Only items with a count of 2 or more are listed; a count of 1 or 0 is left out.
            if(DataManager.ins.GetClothingItemNumber(possessionClothingList[i]) <= 1)
            {
                continue;
            }

            Transform targetTransform = cateTransList[(int)clothing.GetSort()];

            ClothingItem CII_Ins = Instantiate(clothingItemPrefab, targetTransform);
            CII_Ins.IM = this;
            CII_Ins.SetThisClothing(clothing.GetClothingID());
            CIInsList.Add(CII_Ins);
        }

        ChooseCateTab(0);
    }

    /// <summary>
    /// value indexes cateTabList. Every tab is cleared before the chosen one is marked, and then
    /// that tab's first detail tab and its box are opened through ChooseBox.
    /// </summary>
    public void ChooseCateTab(int value)
    {
        for (int i = 0; i < cateTabList.Count; i++)
        {
            cateTabList[i].SetIsChosen(false);
        }

        cateTabList[value].SetIsChosen(true);
        ChooseBox(cateTabList[value].firstDetailCateTab.targetBoxTrans, cateTabList[value].firstDetailCateTab);
    }
    /// <summary>
    /// Hides every category container and detail tab, skipping null entries. It then shows only the
    /// given box and points the scroll view's content at it, so scrolling moves the box just
    /// opened.
    /// </summary>
    public void ChooseBox(Transform value, DetailCateTab tabValue)
    {
        for (int i = 0; i < cateTransList.Count; i++)
        {
            if(cateTransList[i] != null)
            {
                cateTransList[i].gameObject.SetActive(false);
            }
        }
        
        for (int i = 0; i < detailCateTabList.Count; i++)
        {
            if(detailCateTabList[i] != null)
            {
                detailCateTabList[i].SetActiveDetailCateTab(false);
            }
        }

        tabValue.SetActiveDetailCateTab(true);
        value.gameObject.SetActive(true);
        itemGroupScrollView.content = value.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Has each tile recompute its state, for example after a click adds or removes a worn item.
    /// </summary>
    public void ChoosePossesionClothing()
    {
        for (int i = 0; i < CIInsList.Count; i++)
        {
            CIInsList[i].SetState();
        }
    }

    /// <summary>
    /// Destroys every tile and hides all containers and detail tabs, leaving no detail tab active
    /// until a loader runs again.
    /// </summary>
    public void DestroyAllCIInsList()
    {
        for (int i = 0; i < CIInsList.Count; i++)
        {
            Destroy(CIInsList[i].gameObject);
        }

        CIInsList.Clear();

        for (int i = 0; i < cateTransList.Count; i++)
        {
            if(cateTransList[i] != null)
            {
                cateTransList[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < detailCateTabList.Count; i++)
        {
            if(detailCateTabList[i] != null)
            {
                detailCateTabList[i].SetActiveDetailCateTab(false);
            }
        }
    }
}
