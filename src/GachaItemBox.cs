/*
 * Builds one gacha catalogue tile from a group of clothing items, using the first item for rarity,
 * name, placement and ownership. Color items (sorts declared before Body) show a tinted bottle
 * from ColorItemImageMaker. Every other item gets a CharacterImageMaker preview, placed and scaled
 * by sort, whose sprites are force-loaded only once the tile scrolls near the view. hasLoaded
 * keeps that forced load from running twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GachaItemBox : MonoBehaviour
{
    public CharacterImageMaker CIMPrefab;
    public ColorItemImageMaker CIIMPrefab;
    CharacterImageMaker CIMins;
    ColorItemImageMaker CIIMins;
    public Transform maskTrans;
    public Text nameText;
    public Image thisImage;
    public Image rarityImage;
    public Sprite[] raritySprs;
    Color32 unactiveColor = new Color32(50, 50, 50, 255);
    Vector3 scaleVector = new Vector3(0.7f, 0.7f, 0.7f);

    /// <summary>
    /// Set once the preview's sprites have been forced or a color item has been shown; LoadItem
    /// checks it before forcing.
    /// </summary>
    bool hasLoaded;

    /// <summary>
    /// value must hold at least one item. Every item's ID goes into the preview's list, followed by
    /// one extra ID that GetBackBody picks from the first item's sort.
    /// </summary>
    public void SetGachaItemBox(List<Clothing> value)
    {
        List<int> idListTemp = new List<int>();
        
        for (int i = 0; i < value.Count; i++)
        {
            idListTemp.Add(value[i].GetClothingID());
        }
        idListTemp.Add(GetBackBody(value[0].GetSort()));

        rarityImage.sprite = raritySprs[(int)value[0].GetRating()];
        
        // The preview is created for every group, color items included; ShowColorItem hides it
        // again for those.
        CIMins = Instantiate(CIMPrefab, maskTrans);
        CIMins.GetComponent<RectTransform>().anchoredPosition = GetAnchoredPosition(value[0].GetSort());
        // The final scale is the sort factor times 0.7 times 1.5, e.g. HairBack to HairSuperFront
        // give 0.4 * 0.7 * 1.5 = 0.42.
        CIMins.GetComponent<RectTransform>().localScale = GetScaleVector(value[0].GetSort()) * 1.5f;

        CIMins.SetClothingIDList(idListTemp);
        string tempName = value[0].GetClothingName();
        
        // For HairFront and HairSuperFront, the last character of the name is dropped before it is
        // displayed.
        if(value[0].GetSort() == CLOTHING.HairFront || value[0].GetSort() == CLOTHING.HairSuperFront)
        {
            tempName = tempName.Remove(tempName.Length - 1, 1);
        }

        nameText.text = tempName;
        
        // A tile is dimmed to unactiveColor (50, 50, 50) when the player owns none of the
        // representative item.
        if(DataManager.ins.GetClothingItemNumber(value[0].GetClothingID()) <= 0)
        {
            thisImage.color = unactiveColor;
        }

        // Color items need no sprite loading, so they are shown at once instead of waiting for the
        // scroll check.
        if(value[0].GetSort() < CLOTHING.Body)
        {
            ShowColorItem(value[0]);
        }
        else
        {
            StartCoroutine(LoadItem());
        }
    }

    IEnumerator LoadItem()
    {
            // Checks once per fixed update whether the tile is near the view. Tiles sit three per
            // row and rows are 630 units apart, so the check passes when the parent's y offset
            // plus 1800 exceeds the row's top. For example, sibling 9 is row 3 at 1890, so it
            // loads once the content has scrolled past y = 90.
            while(true)
            {
                yield return new WaitForFixedUpdate();
                float YPos = transform.parent.GetComponent<RectTransform>().anchoredPosition.y;
                int index = transform.GetSiblingIndex() / 3;
                
                if(YPos + 1800 > (index * 630))
                {
                    break;
                }
            }
            
        if(hasLoaded == false)
        {
            CIMins.ForceLoadingAllSprites();
            hasLoaded = true;
        }
    }

    private void ShowColorItem(Clothing value)
    {
        if(value.GetSort() < CLOTHING.Body)
        {
            CIMins.gameObject.SetActive(false);
            
            CIIMins = Instantiate(CIIMPrefab, maskTrans);
            CIIMins.SetThisColorImage(value.GetClothingID());

            // A fixed label is put in front of the name for EyeColor and for HairColor; other
            // color sorts keep the plain name.
            if(value.GetSort() == CLOTHING.EyeColor)
            {
                nameText.text = "아이컬러 " + nameText.text;
            }
            else if(value.GetSort() == CLOTHING.HairColor)
            {
                nameText.text = "헤어컬러 " + nameText.text;
            }
        }
        // Marks the tile as loaded even though no sprites were fetched, since a bottle needs none.
        hasLoaded = true;
    }

    /// <summary>
    /// Ranges follow the CLOTHING declaration order, so reordering it changes these sizes. NeckDeco
    /// and Scarf fall to the default factor of 0.6.
    /// </summary>
    Vector3 GetScaleVector(CLOTHING value)
    {
        if(value >= CLOTHING.HairBack && value <= CLOTHING.HairSuperFront)
        {
            return scaleVector * 0.4f;
        }
        else if(value >= CLOTHING.FaceLook && value <= CLOTHING.FaceDeco)
        {
            return scaleVector * 0.7f;
        }
        else if(value >= CLOTHING.TopInner && value <= CLOTHING.Outer)
        {
            return scaleVector * 0.6f;
        }
        else if(value >= CLOTHING.Socks && value <= CLOTHING.Skirt)
        {
            // Within this range only the pants and skirt sorts shrink to 0.6. Every other sort
            // keeps the full scaleVector, which gives 0.7 × 1.5 = 1.05 overall.
            if(value == CLOTHING.PantsTight || value == CLOTHING.PantsWide || value == CLOTHING.Skirt)
            {
                return scaleVector * 0.6f;
            }
            else
            {
                return scaleVector;
            }
        }
        else
        {
            return scaleVector * 0.6f;
        }
    }

    /// <summary>
    /// Uses the same ranges as GetScaleVector, but here NeckDeco and Scarf fall to zero offset.
    /// </summary>
    Vector3 GetAnchoredPosition(CLOTHING value)
    {
        if(value >= CLOTHING.HairBack && value <= CLOTHING.HairSuperFront)
        {
            return -70 * Vector2.up;
        }
        else if(value >= CLOTHING.FaceLook && value <= CLOTHING.FaceDeco)
        {
            // Mouth sits at -100, 25 units above the -125 used for the other face sorts.
            if(value == CLOTHING.Mouth)
            {
                return -100 * Vector2.up;
            }
            else
            {
                return -125 * Vector2.up;
            }
        }
        else if(value >= CLOTHING.TopInner && value <= CLOTHING.Outer)
        {
            return 90 * Vector2.up;
        }
        else if(value >= CLOTHING.Socks && value <= CLOTHING.Skirt)
        {
            if(value == CLOTHING.PantsTight || value == CLOTHING.PantsWide || value == CLOTHING.Skirt)
            {
                return 170 * Vector2.up;
            }
            else
            {
                return 500 * Vector2.up;
            }
        }
        else
        {
            return Vector2.zero;
        }
    }

    /// <summary>
    /// Returns 150000 for Mouth, EyeBrow and FaceEffect and 150001 for every other sort.
    /// SetGachaItemBox appends the result to the preview's ID list.
    /// </summary>
    int GetBackBody(CLOTHING value)
    {
        if(value == CLOTHING.Mouth || value == CLOTHING.EyeBrow || value == CLOTHING.FaceEffect)
        {
            return 150000;
        }
        else
        {
            return 150001;
        }
    }
}
