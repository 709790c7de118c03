/*
 * Builds a layered UI picture of a character from a list of clothing IDs. LoadingAllSprites starts
 * from OnEnable or ForceLoadingAllSprites. It first reads colour entries into colorDic and waits
 * for every part sprite to load. CreateImage then spawns one Image per change part, tinted from
 * colorDic and placed by each part's relative position. Each Image's sorting value is kept in
 * partsSortingOrderDic under its index in partsImageList, and ReArrayPartsImage reorders siblings
 * by that value. Once done, hasLoaded becomes true: callers poll it through GetHasLoaded, and it
 * stops any later rebuild.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class CharacterImageMaker : MonoBehaviour
{
    /// <summary>
    /// When true, CreateImage skips sub-parts whose file name contains the common arm path.
    /// </summary>
    public bool isItemObj = false;
    /// <summary>
    /// Empty by default, so LoadingAllSprites does nothing until SetClothingIDList supplies IDs.
    /// </summary>
    private List<int> clothingIDList = new List<int>();
    public Image imagePrefab;
    /// <summary>
    /// Maps a part index to its sorting value; the keys match positions in partsImageList because
    /// CreateImage appends to both together.
    /// </summary>
    private Dictionary<int, int> partsSortingOrderDic = new Dictionary<int, int>();
    /// <summary>
    /// Next free index; it only ever increments, so Add on partsSortingOrderDic never meets a
    /// duplicate key.
    /// </summary>
    private int partsIndex;
    private List<Image> partsImageList = new List<Image>();
    /// <summary>
    /// White defaults for the three colour groups let CreateImage index any of them without a
    /// missing key, and a white tint leaves the sprite's own colours unchanged.
    /// </summary>
    private Dictionary<CLOTHING, Color32> colorDic = new Dictionary<CLOTHING, Color32>(){
        { CLOTHING.HairColor, new Color32(255, 255, 255, 255) },
        { CLOTHING.BodyColor, new Color32(255, 255, 255, 255) },
        { CLOTHING.EyeColor, new Color32(255, 255, 255, 255) }
    };
    /// <summary>
    /// Set only after the images are built; once true, later OnEnable or forced loads return
    /// without building again.
    /// </summary>
    private bool hasLoaded = false;

    public void SetClothingIDList(List<int> value)
    {
        // Stores the list reference; it must be set before the load runs, since a list given after
        // hasLoaded is true is never built.
        this.clothingIDList = value;
    }

    /// <summary>
    /// 오브젝트가 꺼진 상태이거나 겝임 상태거나 할 때 강제로 로딩한다
    /// </summary>
    public void ForceLoadingAllSprites()
    {
        StartCoroutine(LoadingAllSprites());
    }

    void OnEnable()
    {
        // Every activation retries the load; the guard in LoadingAllSprites makes this a no-op
        // once loaded or while the list is empty.
        StartCoroutine(LoadingAllSprites());
    }

    IEnumerator LoadingAllSprites()
    {
        if (clothingIDList.Count > 0 && !hasLoaded)
        {
            for (int i = 0; i < clothingIDList.Count; i++)
            {
                Clothing targetClothing = SourceManager.ins.GetClothing(clothingIDList[i]);
                // Sorts ordered before BackgroundEffect carry a colour, not a sprite; a later ID
                // of the same sort overwrites an earlier colour.
                if (targetClothing.GetSort() < CLOTHING.BackgroundEffect)
                {
                    if (this.colorDic.ContainsKey(targetClothing.GetSort()))
                    {
                        this.colorDic[targetClothing.GetSort()] = targetClothing.GetColor();
                    }
                    else
                    {
                        this.colorDic.Add(targetClothing.GetSort(), targetClothing.GetColor());
                    }
                }
                else
                {
                    for (int j = 0; j < targetClothing.GetChangePartsList().Count; j++)
                    {
                        // Waits for each sprite load in turn, so every sprite exists before
                        // CreateImage fetches it with GetSourceSprite.
                        yield return SourceManager.ins.LoadSourceSprite(targetClothing.GetChangePartsList()[j].GetTargetFileName());
                    }
                }
            }
            // A second pass, so colorDic already holds every colour before any part is tinted,
            // whatever order the IDs come in.
            for (int i = 0; i < clothingIDList.Count; i++)
            {
                CreateImage(SourceManager.ins.GetClothing(clothingIDList[i]));
            }
            ReArrayPartsImage();
            hasLoaded = true;
        }
    }

    /// <summary>
    /// Colour sorts make no image here. Change part 0 becomes the main image, and the remaining
    /// parts become sub-parts that share its colour group and base sorting layer.
    /// </summary>
    private void CreateImage(Clothing value)
    {
        if (value.GetSort() >= CLOTHING.BackgroundEffect)
        {
            Image tempImg = Instantiate(imagePrefab, this.transform);
            tempImg.sprite = SourceManager.ins.GetSourceSprite(value.GetChangePartsList()[0].GetTargetFileName());
            tempImg.SetNativeSize();
            // GetColorSort returns CLOTHING.Body for parts outside any colour group, so those keep
            // the prefab colour; colourable parts in a group take that group's colour.
            if (GetColorSort(value.GetChangePartsList()[0].GetTargetParts()) != CLOTHING.Body && value.GetChangePartsList()[0].GetIsAbleColoring())
            {
                tempImg.color = colorDic[GetColorSort(value.GetChangePartsList()[0].GetTargetParts())];
            }
            // Relative positions are scaled by 100 into anchored UI units; for example (0.5, -1)
            // becomes (50, -100).
            tempImg.GetComponent<RectTransform>().anchoredPosition = value.GetChangePartsList()[0].GetRelativePosi() * 100.0f;

            // Example: a main part targeting Top (base 180) with compensation 3 gets sorting value
            // 183.
            int tempSorting = value.GetChangePartsList()[0].GetSortingOrderCompensation() + GetStandardSortingLayer(value.GetChangePartsList()[0].GetTargetParts());
            partsSortingOrderDic.Add(partsIndex, tempSorting);
            partsImageList.Add(tempImg);
            partsIndex++;
            for (int i = 1; i < value.GetChangePartsList().Count; i++)
            {
                if(isItemObj && value.GetChangePartsList()[i].GetTargetFileName().Contains("31/commonarm.png"))
                {
                    continue;
                }
                // Created under the main image so its anchored position is relative to that image.
                // The reparent below keeps the world position while making it a sibling that
                // ReArrayPartsImage can reorder.
                Image subImg = Instantiate(imagePrefab, tempImg.transform);
                subImg.sprite = SourceManager.ins.GetSourceSprite(value.GetChangePartsList()[i].GetTargetFileName());
                subImg.SetNativeSize();
                // Sub-parts use the main part's colour group but their own colouring flag.
                if (GetColorSort(value.GetChangePartsList()[0].GetTargetParts()) != CLOTHING.Body && value.GetChangePartsList()[i].GetIsAbleColoring())
                {
                    subImg.color = colorDic[GetColorSort(value.GetChangePartsList()[0].GetTargetParts())];
                }
                subImg.GetComponent<RectTransform>().anchoredPosition = value.GetChangePartsList()[i].GetRelativePosi() * 100.0f;

                // Example: main part Top (180) with compensation 3 and a sub-part compensation of
                // -5 gives 178, so sub-parts sort around their main part.
                int subSorting =
                    value.GetChangePartsList()[i].GetSortingOrderCompensation()
                    + GetStandardSortingLayer(value.GetChangePartsList()[0].GetTargetParts())
                    + value.GetChangePartsList()[0].GetSortingOrderCompensation();
                subImg.transform.SetParent(transform);
                partsSortingOrderDic.Add(partsIndex, subSorting);
                partsImageList.Add(subImg);
                partsIndex++;
            }

        }

    }

    private void ReArrayPartsImage()
    {
        // LINQ orderby is stable, so parts with equal values keep their creation order.
        var sortedPartsDic = from pair in partsSortingOrderDic orderby pair.Value ascending select pair;
        // Moving each part to the end in ascending order leaves the siblings sorted low to high.
        // Later siblings draw on top, so higher values appear in front. ElementAt walks the sorted
        // query again on each step.
        for (int i = 0; i < partsSortingOrderDic.Count; i++)
        {
            int normalSort = sortedPartsDic.ElementAt(i).Key;
            partsImageList[normalSort].transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Maps a part to the colour group that tints it; CLOTHING.Body is returned as the no-tint
    /// marker for every other part.
    /// </summary>
    private CLOTHING GetColorSort(PARTS value)
    {
        if(value == PARTS.Body || value == PARTS.Top)
        {
            return CLOTHING.BodyColor;
        }
        else if(value == PARTS.Eye)
        {
            return CLOTHING.EyeColor;
        }
        else if(value == PARTS.HairBack || value == PARTS.HairFront || value == PARTS.HairSuperFront || value == PARTS.EyeBrow)
        {
            return CLOTHING.HairColor;
        }
        else
        {
            return CLOTHING.Body;
        }
    }

    public bool GetHasLoaded()
    {
        return hasLoaded;
    }

    /// <summary>
    /// Base depth per part, before compensations are added. For example, HairBack at -1 sits just
    /// behind Body at 0, Eye at 30 draws over HairFront at 20, and Hat at 280 is in front of every
    /// listed part. Unlisted parts share Body's 0.
    /// </summary>
    private int GetStandardSortingLayer(PARTS sort)
    {
        int temp = 0;
        switch (sort)
        {
            case PARTS.BackgroundEffect:
                temp = -40;
                break;

            case PARTS.Wing:
                temp = -20;
                break;

            case PARTS.Body:
                temp = 0;
                break;

            case PARTS.HairBack:
                temp = -1;
                break;

            case PARTS.HairFront:
                temp = 20;
                break;

            case PARTS.HairDeco:
                temp = 260;
                break;

            case PARTS.Hat:
                temp = 280;
                break;

            case PARTS.HairSuperFront:
                temp = 250;
                break;

            case PARTS.FaceEffect:
                temp = 1;
                break;

            case PARTS.Eye:
                temp = 30;
                break;

            case PARTS.EyeBrow:
                temp = 33;
                break;

            case PARTS.EyeDeco:
                temp = 40;
                break;

            case PARTS.Mouth:
                temp = 50;
                break;

            case PARTS.FaceDeco:
                temp = 90;
                break;

            case PARTS.NeckDeco:
                temp = 220;
                break;

            case PARTS.Scarf:
                temp = 240;
                break;

            case PARTS.TopInner:
                temp = 170;
                break;

            case PARTS.Top:
                temp = 180;
                break;

            case PARTS.Vest:
                temp = 200;
                break;

            case PARTS.Outer:
                temp = 210;
                break;

            case PARTS.Socks:
                temp = 110;
                break;

            case PARTS.ShoesLow:
                temp = 120;
                break;

            case PARTS.PantsTight:
                temp = 130;
                break;

            case PARTS.ShoesHigh:
                temp = 140;
                break;

            case PARTS.PantsWide:
                temp = 150;
                break;

            case PARTS.Skirt:
                temp = 160;
                break;

            default:
                temp = 0;
                break;
        }
        return temp;
    }
}
