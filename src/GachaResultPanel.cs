/*
 * Shows what a gacha pull produced. SetGachaResultPanel plays a sound for the rating and builds a
 * CharacterImageMaker preview from the won IDs plus a base body ID. It places and scales the
 * preview by the first item's sort and writes the result text. ShowColorItem swaps the preview for
 * a colour swatch when the item is a colour. Enabling the panel plays a short grow animation, and
 * both close and rebuy destroy the created previews before handing control back to GachaManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GachaResultPanel : MonoBehaviour
{
    
    public CharacterImageMaker CIMPrefab;
    public ColorItemImageMaker CIIMPrefab;
    private CharacterImageMaker CIMins;
    private ColorItemImageMaker CIIMins;
    public Transform maskTrans;
    public Text resultText;
    /// <summary>
    /// Unit scale that GetScaleVector multiplies.
    /// </summary>
    private Vector3 scaleVector = new Vector3(1.0f, 1.0f, 1.0f);
    public Image rarityImage;
    public Sprite[] raritySprs;

    void OnEnable()
    {
        StartCoroutine(WidingAni());
        
    }

    /// <summary>
    /// Scales the first child from 0.1 to 1.0 in ten steps, one per fixed update; starting at i = 1
    /// means it is never drawn at scale zero.
    /// </summary>
    IEnumerator WidingAni()
    {
        RectTransform targetRect = transform.GetChild(0).GetComponent<RectTransform>();
        Vector3 newScale = targetRect.localScale;
        for(int i = 1; i <= 10; i++)
        {
            newScale.x = i * 0.1f;
            newScale.y = i * 0.1f;
            newScale.z = i * 0.1f;
            targetRect.localScale = newScale;
            yield return new WaitForFixedUpdate();
        }
        
    }

    public void SetGachaResultPanel(List<Clothing> value)
    {
        List<int> tempIDList = new List<int>();
        for (int i = 0; i < value.Count; i++)
        {
            tempIDList.Add(value[i].GetClothingID());
        }
        // Adds one body ID so the preview has a base body under the won items; GetBackBody picks
        // which one from the first item's sort.
        tempIDList.Add(GetBackBody(value[0].GetSort()));

        // Rating enum values index raritySprs directly, so the array must follow the
        // CLOTHINGRATING order.
        rarityImage.sprite = raritySprs[(int)value[0].GetRating()];
        switch (value[0].GetRating())
        {
            case CLOTHINGRATING.Rare:
                SoundManager.ins.PlaySoundEffect(SE.GachaRare);
                break;
            case CLOTHINGRATING.SuperRare:
                SoundManager.ins.PlaySoundEffect(SE.GachaSuperRare);
                break;
            case CLOTHINGRATING.SuperSuperRare:
                SoundManager.ins.PlaySoundEffect(SE.GachaUniqueRare);
                break;
            default:
                SoundManager.ins.PlaySoundEffect(SE.GachaRare);
                break;
        }
        CIMins = Instantiate(CIMPrefab, maskTrans);
        CIMins.GetComponent<RectTransform>().anchoredPosition = GetAnchoredPosition(value[0].GetSort());
        // For example, a hair item gets 0.4 × 1.5 = 0.6 of normal size.
        CIMins.GetComponent<RectTransform>().localScale = GetScaleVector(value[0].GetSort()) * 1.5f;
        CIMins.SetClothingIDList(tempIDList);
        string temp = value[0].GetClothingName();
        // Names of HairFront and HairSuperFront items lose their last character before display.
        if (value[0].GetSort() == CLOTHING.HairFront || value[0].GetSort() == CLOTHING.HairSuperFront)
        {
            temp = temp.Remove(temp.Length - 1, 1);
        }
        resultText.text =
            SourceManager.ins.GetClothingRatingName(value[0].GetRating()) +
            " '" + temp + "'" +
            "\n아이템을 획득하였어요!";
        // Must run after resultText is set, because for colour items it prefixes that text.
        ShowColorItem(value[0]);

    }

    public void ShowColorItem(Clothing value)
    {
        // Sorts before BackgroundEffect are colour items, shown as a colour swatch instead of the
        // character preview.
        if (value.GetSort() < CLOTHING.BackgroundEffect)
        {
            CIMins.gameObject.SetActive(false);
            CIIMins = Instantiate(CIIMPrefab, maskTrans);
            CIIMins.SetThisColorImage(value.GetClothingID());
            if (value.GetSort() == CLOTHING.EyeColor)
            {
                resultText.text = "아이컬러 " + resultText.text;
            }
            else if (value.GetSort() == CLOTHING.HairColor)
            {
                resultText.text = "헤어컬러 " + resultText.text;
            }
        }
    }

    public void CloseGachaResultPanel()
    {
        // CIIMins exists only after a colour result; when it is null or already destroyed, the
        // access throws and the empty catch lets the close continue.
        Destroy(CIMins.gameObject);
        try
        {
            Destroy(CIIMins.gameObject);

        }
        catch
        {

        }
        GachaManager.ins.CloseGachaResultPanel();
    }

    public void ReBuyGacha(bool isGachaCoin)
    {
        // Same cleanup as CloseGachaResultPanel before buying again.
        Destroy(CIMins.gameObject);
        try
        {
            Destroy(CIIMins.gameObject);

        }
        catch
        {

        }
        GachaManager.ins.ReBuyGacha(isGachaCoin);
    }

    private Vector3 GetScaleVector(CLOTHING value)
    {
        #region 가챠 뽑기 페이지
        // The ranges here and in GetAnchoredPosition must stay identical so each sort's scale and
        // offset match; NeckDeco and Scarf fall to the last branch.
        if (value >= CLOTHING.HairBack && value <= CLOTHING.HairSuperFront)
        {
            return scaleVector * 0.4f;
        }
        else if (value >= CLOTHING.FaceLook && value <= CLOTHING.FaceDeco)
        {
            return scaleVector * 0.7f;
        }
        else if (value >= CLOTHING.TopInner && value <= CLOTHING.Outer)
        {
            return scaleVector * 0.6f;
        }
        else if (value >= CLOTHING.Socks && value <= CLOTHING.Skirt)
        {
            if(value == CLOTHING.PantsTight || value == CLOTHING.PantsWide || value == CLOTHING.Skirt)
            {
                return scaleVector * 0.6f;
            }
            return scaleVector;
        }
        else
        {
            return scaleVector * 0.6f;
        }
        #endregion
    }

    /// <summary>
    /// Returns Vector2 values that widen to Vector3 with z = 0. For example, Mouth sits at -100
    /// while other face sorts sit at -125, and sorts outside the ranges stay at the origin.
    /// </summary>
    private Vector3 GetAnchoredPosition(CLOTHING value)
    {
        #region 가챠 뽑기 페이지
        if (value >= CLOTHING.HairBack && value <= CLOTHING.HairSuperFront)
        {
            return -70.0f * Vector2.up;
        }
        else if (value >= CLOTHING.FaceLook && value <= CLOTHING.FaceDeco)
        {
            if (value == CLOTHING.Mouth)
            {
                return -100.0f * Vector2.up;
            }
            else
            {
                return -125.0f * Vector2.up;
            }
        }
        else if (value >= CLOTHING.TopInner && value <= CLOTHING.Outer)
        {
            return 90.0f * Vector2.up;
        }
        else if (value >= CLOTHING.Socks && value <= CLOTHING.Skirt)
        {
            if (value == CLOTHING.PantsTight || value == CLOTHING.PantsWide || value == CLOTHING.Skirt)
            {
                return 170.0f * Vector2.up;
            }
            return 500.0f * Vector2.up;
        }
        else
        {
            return Vector2.zero;
        }
        #endregion
    }

    /// <summary>
    /// Mouth, EyeBrow and FaceEffect results get one body ID and all other sorts get the other; the
    /// ID is appended to the preview's list.
    /// </summary>
    private int GetBackBody(CLOTHING value)
    {
        if (value == CLOTHING.Mouth || value == CLOTHING.EyeBrow || value == CLOTHING.FaceEffect)
        {
            return 150000;
        }
        else
        {
            return 150001;
        }
    }
}
