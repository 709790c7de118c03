/*
 * Data models for the clothing and gacha tables read as JSON by SourceManager. Clothing carries an
 * item's ID, body slot, rating, price and the parts it changes, with helpers that sort items into
 * shop and gacha pools; ChangeParts describes one part swap; Gacha lists candidate item IDs and
 * rating weights. Enum fields are read and written as their names, not numbers.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Clothing
{
    [JsonProperty]
    public int clothingID; // 캐릭터 옷 번호
    [JsonProperty]
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public CLOTHING sort; // 캐릭터 부위
    [JsonProperty]
    public string clothingName;
    [JsonProperty]
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public CLOTHINGRATING rating;
    [JsonProperty]
    public int price;
    [JsonProperty]
    public string shopFileName = string.Empty;
    [JsonProperty]
    public List<ChangeParts> changePartsList = new List<ChangeParts>();
    [JsonProperty]
    public Color32 color = new Color32(0, 0, 0, 0);
    /// <summary>
    /// Weight of this item when a gacha draw picks among items of one rating; JSON without the
    /// field keeps 1, giving it equal weight.
    /// </summary>
    [JsonProperty]
    public float rateCompensation = 1f;

    public int GetClothingID()
    {
        return clothingID;
    }
    public CLOTHING GetSort()
    {
        return sort;
    }
    public string GetClothingName()
    {
        return clothingName;
    }

    public Color32 GetColor()
    {
        return color;
    }
    public List<ChangeParts> GetChangePartsList()
    {
        return changePartsList;
    }

    /// <summary>
    /// True for the five accessory-type sorts listed, false for all others.
    /// </summary>
    public bool GetIsEtcAcce()
    {
        if(sort == CLOTHING.BackgroundEffect ||
            sort == CLOTHING.Wing ||
            sort == CLOTHING.HairDeco ||
            sort == CLOTHING.FaceDeco ||
            sort == CLOTHING.NeckDeco)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public int GetPrice()
    {
        return price;
    }
    public float GetRateCompensation()
    {
        return rateCompensation;
    }
    public CLOTHINGRATING GetRating()
    {
        return rating;
    }
    /// <summary>
    /// Shop-buyable only when priced above zero and of Normal rating; items priced 0 or rarer are
    /// never offered.
    /// </summary>
    public bool GetIsAbleToPurchase()
    {
        if (GetPrice() > 0)
        {
            if (GetRating() == CLOTHINGRATING.Normal)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Holds for Rare and above, so no item can be both shop-buyable and drawable.
    /// </summary>
    public bool GetIsAbleToGacha()
    {
        if (GetRating() == CLOTHINGRATING.Rare ||
            GetRating() == CLOTHINGRATING.SuperRare ||
            GetRating() == CLOTHINGRATING.SuperSuperRare)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}

/// <summary>
/// Has no JsonProperty attributes; Newtonsoft still fills its public fields by name.
/// </summary>
public class Gacha
{
    public int index;
    public bool isLocked;
    public string gachaName;
    public string description;
    public int price;
    public int ticketPrice;
    public string gachaImageFileName;
    public string buyingGachaPopupFileName;
    /// <summary>
    /// Clothing IDs the draw may pick from, filtered by rating at draw time.
    /// </summary>
    public List<int> gachaClothingList = new List<int>();
    /// <summary>
    /// Weights per rating, indexed by the rating's enum value.
    /// </summary>
    public List<float> ratingRate = new List<float>();
}

[System.Serializable]
public class ChangeParts
{
    [JsonProperty]
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public PARTS targetParts; // 바디 + 부분 조합과 1:1 매칭
    [JsonProperty]
    public string targetFileName; // 파일 명
    [JsonProperty]
    public bool isAbleColoring;
    /// <summary>
    /// Defaults to true when the JSON leaves it out.
    /// </summary>
    [JsonProperty]
    public bool isChangable = true; // 착용여부 
    [JsonProperty]
    public Vector3 relativPosi;
    [JsonProperty]
    public int sortingOrderCompensation;

    public PARTS GetTargetParts()
    {
        return targetParts;
    }
    public string GetTargetFileName()
    {
        return targetFileName;
    }
    public bool GetIsAbleColoring()
    {
        return isAbleColoring;
    }
    public bool GetIsChangable()
    {
        return isChangable;
    }
    public Vector3 GetRelativePosi()
    {
        return relativPosi;
    }
    public int GetSortingOrderCompensation()
    {
        return sortingOrderCompensation;
    }
}

/// <summary>
/// Plain data holder with no JSON attributes, filled through Unity serialization.
/// </summary>
[System.Serializable]
public class NonPlayableCharacter
{
    public string characterName = string.Empty;
    public List<Sprite> sprList = new List<Sprite>();
    public List<NPCSPeech> tutorialList = new List<NPCSPeech>();
    public List<NPCSPeech> randomSpeechList = new List<NPCSPeech>();
}

[System.Serializable]
public class NPCSPeech
{
    public int sprIndex;
    public string content = string.Empty;
}
