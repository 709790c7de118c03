/*
 * Fills one timeline card from a player's JSON and handles taps on it. SetThisPlayer deserializes
 * the player, shows the name and state message, and forces its CharacterImageMaker to load the
 * outfit. The heart shows whether the card is the local user's own or someone they follow. Tapping
 * the heart toggles following through DataManager, and tapping the card passes the player to
 * TM.ShowTargetUserHouse.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Newtonsoft.Json;

public class TimeLine : MonoBehaviour, IPointerClickHandler
{
    public TimeLineManager TM;

    public Text nickNameText;
    public Text stateMessageText;
    public CharacterImageMaker pictureMaker;
    public Image heartImage;
    public Sprite activeHeartSpr;
    public Sprite unactiveHeartSpr;
    private Player thisPlayer = new Player();

    public void SetThisPlayer(string value)
    {
        try
        {
            this.thisPlayer = JsonConvert.DeserializeObject<Player>(value);
        }
        catch
        {
            // Invalid JSON destroys the card, which is then left unfilled.
            TM.DestroyTargetTimeLine(this);
            return;
        }
        

        nickNameText.text = thisPlayer.nickName;
        stateMessageText.text = thisPlayer.stateMessage;
        pictureMaker.SetClothingIDList(thisPlayer.currentClothingIDList);
        pictureMaker.ForceLoadingAllSprites();

        SetHeartImage();
    }

    public void ConvertFollowingUser()
    {
        // The local user's own card cannot be toggled, so its heart stays active.
        if(thisPlayer.userIndexID != DataManager.ins.GetUserIndexID())
        {
            DataManager.ins.ConvertFollowingUser(thisPlayer.userIndexID);
            SetHeartImage();
        }
    }

    private void SetHeartImage()
    {
        // The player's own card always shows the active heart.
        if(thisPlayer.userIndexID == DataManager.ins.GetUserIndexID())
        {
            heartImage.sprite = activeHeartSpr;
        }
        else if(DataManager.ins.GetIsFollowingUser(thisPlayer.userIndexID))
        {
            heartImage.sprite = activeHeartSpr;
        }
        else
        {
            heartImage.sprite = unactiveHeartSpr;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        TM.ShowTargetUserHouse(this.thisPlayer);
    }
}
