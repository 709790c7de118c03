/*
 * Shows one mailbox post and claims its reward. SetPostRow fills the row from a PromoContent, and
 * GetThisPost asks PromoManager for the reward and then has the row list rebuilt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class PostRow : MonoBehaviour
{
    public Sprite activeButtonSpr;
    public Sprite unactiveButtonSpr;
    public Image ribbonImg;
    public Image getButtonImg;
    public Text senderNameText;
    public Text descriptionText;
    public Text ribbonNumberText;
    public Text dateTimeText;
    private PromoContent thisPromoContent = new PromoContent();


    public void SetPostRow(PromoContent value)
    {
        thisPromoContent = value;
        // Claimed posts show their claim date with the inactive button; unclaimed posts show their
        // send date.
        if (thisPromoContent.hasGot)
        {
            getButtonImg.sprite = unactiveButtonSpr;
            dateTimeText.text = thisPromoContent.gotDateTime.ToString("yyyy/MM/dd");
        }
        else
        {
            getButtonImg.sprite = activeButtonSpr;
            dateTimeText.text = thisPromoContent.sendedDateTime.ToString("yyyy/MM/dd");
        }
        // A zero coin reward shows the count of clothing rewards instead; the ribbon is made
        // visible in both cases.
        if(thisPromoContent.rewardCoin != 0)
        {
            ribbonImg.gameObject.SetActive(true);
            ribbonNumberText.text = thisPromoContent.rewardCoin.ToString();
        }else
        {
            ribbonImg.gameObject.SetActive(true);
            ribbonNumberText.text = "의상 "  + thisPromoContent.clothingRewardDic.Count + "종";
        }
        
        descriptionText.text = thisPromoContent.description;
        senderNameText.text = thisPromoContent.senderName;
    }

    public void GetThisPost()
    {
        // A post already marked as claimed starts no reward request.
        if (!thisPromoContent.hasGot)
        {
            StartCoroutine(GettingThisPost());
        }
    }

    private IEnumerator GettingThisPost()
    {
        yield return PromoManager.ins.GetTargetPromoReward(thisPromoContent);
        // Rebuilds the rows only after the reward coroutine has finished.
        PromoManager.ins.ResetPostRowList();
    }
}
