/*
 * Spends coins or bronze gacha coins held by DataManager to buy clothing or draw from a gacha,
 * then grants the items and shows a popup. Shop buys look up Clothing through SourceManager and
 * charge its price. Gacha draws first pick a rating by the gacha's weights, then pick a clothing
 * item of that rating by each item's rate compensation. A front-hair result also brings its
 * back-hair piece, the draw is logged, and GachaManager shows the result.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseManager : MonoBehaviour
{
    public static PurchaseManager ins;

    private void Awake()
    {
        ins = this;
    }

    /// <summary>
    /// Charges one item's price once, whatever numberValue is, and grants numberValue copies; the
    /// check is inclusive, so a price equal to the coins held is allowed.
    /// </summary>
    public void BuyClothingItem(int IDValue, int numberValue)
    {
        Clothing targetClothing = SourceManager.ins.GetClothing(IDValue);
        if (DataManager.ins.GetCoin() >= targetClothing.GetPrice())
        {
            DataManager.ins.GainCoin(-targetClothing.GetPrice());
            DataManager.ins.GainClothingItem(IDValue, numberValue);
            PopupManager.ins.ShowPopup(POPUP.PurchaseComplete, false, "'" + targetClothing.GetClothingName() + "' 획득!");
        }
        else
        {
            PopupManager.ins.ShowPopup(POPUP.BuyNotice, false);
        }
    }

    /// <summary>
    /// IDValue and numberValue are paired by index, and GetClothingListFromID keeps that order; the
    /// total is checked first, so either every item is paid and granted, with one popup each, or
    /// none is.
    /// </summary>
    public void BuyClothingItem(List<int> IDValue, List<int> numberValue)
    {
        List<Clothing> targetClothingList = SourceManager.ins.GetClothingListFromID(IDValue);

        int price = 0;

        for (int i = 0; i < targetClothingList.Count; i++)
        {
            price += targetClothingList[i].GetPrice();
        }

        if (DataManager.ins.GetCoin() >= price)
        {
            for (int i = 0; i < targetClothingList.Count; i++)
            {
                DataManager.ins.GainCoin(-targetClothingList[i].GetPrice());
                DataManager.ins.GainClothingItem(IDValue[i], numberValue[i]);
                PopupManager.ins.ShowPopup(POPUP.PurchaseComplete, false, "'" + targetClothingList[i].GetClothingName() + "' 획득!");
            }
        }
        else
        {
            PopupManager.ins.ShowPopup(POPUP.BuyNotice, false);
        }
    }

    public void BuyGacha(Gacha value, bool isGachaCoin)
    {
        if (value.isLocked)
        {
            PopupManager.ins.ShowPopup(POPUP.CommonNotice, false, "구매 기간이 지난 상품입니다.");
        }
        else
        {
            // Coin purchases use price; capsule-coin purchases use ticketPrice and always draw
            // from the bronze coin count.
            if (!isGachaCoin)
            {
                if (DataManager.ins.GetCoin() >= value.price)
                {
                    DataManager.ins.GainCoin(-value.price);
                    GachaProcess(value);
                }
                else
                {
                    PopupManager.ins.ShowPopup(POPUP.BuyNotice, false);
                }
            }
            else
            {
                if (DataManager.ins.GetGahcaCoinNumber(GACHACOINRATING.Bronze) >= value.ticketPrice)
                {
                    DataManager.ins.GainGachaCoin(GACHACOINRATING.Bronze, -value.ticketPrice);
                    GachaProcess(value);
                }
                else
                {
                    PopupManager.ins.ShowPopup(POPUP.CommonNotice, false, "캡슐 코인이 부족합니다.");
                }
            }
        }

    }

    private void GachaProcess(Gacha value)
    {
        List<Clothing> gainClothingList = new List<Clothing>();

        // The index picked from ratingRate is cast to CLOTHINGRATING, so the weight at position i
        // belongs to the rating whose value is i.
        CLOTHINGRATING rating = (CLOTHINGRATING)Choose(value.ratingRate);

        List<Clothing> gachaList = SourceManager.ins.GetClothingListFromID(value.gachaClothingList);
        gachaList = gachaList.FindAll(a => (a.GetRating() == rating && a.GetIsAbleToGacha()));

        float[] probsList = new float[gachaList.Count];
        for (int i = 0; i < probsList.Length; i++)
        {
            probsList[i] = gachaList[i].GetRateCompensation();
        }

        Clothing mainGachaClothing = gachaList[Choose(probsList)];

        gainClothingList.Add(mainGachaClothing);

        // Front-hair items come with their back-hair piece; for other sorts this is null and only
        // the main item is granted.
        Clothing hairGachaClothing = SourceManager.ins.GetHairBack(mainGachaClothing.GetClothingID());

        if (hairGachaClothing != null)
        {
            gainClothingList.Add(hairGachaClothing);
        }

        for (int i = 0; i < gainClothingList.Count; i++)
        {
            DataManager.ins.GainClothingItem(gainClothingList[i].GetClothingID(), 1);
        }

        // The log takes the gacha's coin price and the main item, which is always first in the
        // list.
        StartCoroutine(DataManager.ins.SetGachaLog(value.gachaName, value.price, gainClothingList[0].GetClothingID(), gainClothingList[0].GetRating().ToString()));
        ShowGachaResult(gainClothingList);
    }

    private void ShowGachaResult(List<Clothing> value)
    {
        GachaManager.ins.SetGachaResult(value);
    }

    private int Choose(List<float> value)
    {
        float[] probs = new float[value.Count];
        for (int i = 0; i < probs.Length; i++)
        {
            probs[i] = value[i];
        }

        return Choose(probs);
    }

    /// <summary>
    /// Weighted pick: walks the weights, subtracting each from a point drawn in [0, total]; e.g.
    /// weights {1, 3}, total 4, point 2.5 is not below 1, becomes 1.5, which is below 3, so index 1
    /// is returned.
    /// </summary>
    private int Choose(float[] probs)
    {
        float total = 0;

        foreach (float elem in probs)
        {
            total += elem;
        }

        float randomPoint = Random.value * total;
        for (int i = 0; i < probs.Length; i++)
        {
            if (randomPoint < probs[i])
            {
                return i;
            }
            else
            {
                randomPoint -= probs[i];
            }
        }
        // Random.value can be exactly 1, putting the point at the total, where no check passes;
        // the last index is then returned.
        return probs.Length - 1;
    }

}
