/*
 * Sets up the home scene and saves the profile fields the player edits. InitializeHome clears
 * cached sprites, fills each input from DataManager and starts the main character load.
 * SetMainCharacter polls until that maker has finished, then passes the same clothing list to the
 * profile and house pictures and hides the loading panel. Each text setter strips certain
 * characters and banned words before saving, then reloads the field from DataManager so it shows
 * what was stored. Once skipped, the banner stays hidden for the rest of that day.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;

public class HomeManager : MonoBehaviour
{
    public GameObject loadingPanelObj;
    public InputField nickNameInput;
    public InputField speechBoxInput;
    public InputField introductionInput;
    public InputField stateMessageInput;
    public Text cuidText;
    public Text speechText;
    //스프라이트 로딩용
    public CharacterImageMaker mainCharacterMaker;
    public CharacterImageMaker profilePictureMaker;
    public CharacterImageMaker myHousePictureMaker;

    //테스트용
    public List<Parts> partsPrefabList = new List<Parts>();
    public List<Transform> partsGroupTransList = new List<Transform>();

    public PromoManager PM;

    public GameObject bannerPanel;
    private void Start()
    {
        InitializeHome();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            DoBackButton();
        }
    }

    public void DoBackButton()
    {
        PopupManager.ins.ShowPopup(POPUP.PAUSE, true);
    }

    private void InitializeHome()
    {
        // Runs first so sprites cached earlier are released before the character makers load
        // theirs.
        SourceManager.ins.DestroySourceSprite();
        
        CheckBannerSkip();
        StartCoroutine(SetMainCharacter());
        SetNickNameInput();
        SetSpeechBoxInput();
        SetIntroductionInput();
        SetStateMessageInput();
        SetCUIDText();

        StartCoroutine(PM.CheckPromo());

        AdsManager.ins.InitializeAd();
        SoundManager.ins.PlayBGM(BGM.Home);
    }

    private IEnumerator SetMainCharacter()
    {
        // The list is set before activation because activating an inactive maker calls its
        // OnEnable, which loads only when the list is non-empty. With an empty list, hasLoaded
        // never becomes true and the loop below keeps the loading panel up.
        mainCharacterMaker.SetClothingIDList(DataManager.ins.GetCurrentClothingIDList());
        mainCharacterMaker.gameObject.SetActive(true);
        while (true)
        {
            if (mainCharacterMaker.GetHasLoaded())
            {
                EndLoading();
                break;
            }
            else
            {
                yield return null;
            }
        }
        
    }

    private void EndLoading()
    {
        SetProfilePicture();
        loadingPanelObj.SetActive(false);
    }

    private void SetNickNameInput()
    {
        this.nickNameInput.text = DataManager.ins.GetNickName();
    }

    private void SetSpeechBoxInput()
    {
        this.speechBoxInput.text = DataManager.ins.GetSpeechBox();
        this.speechText.text = DataManager.ins.GetSpeechBox();
    }

    private void SetIntroductionInput()
    {
        this.introductionInput.text = DataManager.ins.GetIntroduction();
    }

    private void SetCUIDText()
    {
        this.cuidText.text = ServerTool.GetCUID();
    }

    private void SetStateMessageInput()
    {
        this.stateMessageInput.text = DataManager.ins.GetStateMessage();
    }

    public void SetNickName()
    {
        StartCoroutine(SettingNickName());
    }

    private IEnumerator SettingNickName()
    {
        
        // Removes surrogate pairs in U+1F000 to U+1F7FF and U+FFFD before the banned-word filter.
        nickNameInput.text = Regex.Replace(nickNameInput.text, @"\uD83D[\uDC00-\uDFFF]|\uD83C[\uDC00-\uDFFF]|\uFFFD", string.Empty);
        nickNameInput.text = Enums.BanText(this.nickNameInput.text);
        // The server check runs only when the name actually changed; a duplicate shows a popup and
        // leaves the stored name as it was.
        if (nickNameInput.text != DataManager.ins.GetNickName())
        {
            yield return DataManager.ins.CheckNickName(nickNameInput.text);
            if (!DataManager.ins.GetNickIsSame())
            {
                DataManager.ins.SetNickName(nickNameInput.text);
            }
            else
            {
                print("중복");
                PopupManager.ins.ShowPopup(POPUP.NickNameSame, true);
            }
        }
        // Always reloads the stored name, so a rejected entry reverts in the field.
        SetNickNameInput();
    }

    public void SetSpeechBox()
    {
        // Same filtering as the nickname, but saved without a duplicate check.
        speechBoxInput.text = Regex.Replace(speechBoxInput.text, @"\uD83D[\uDC00-\uDFFF]|\uD83C[\uDC00-\uDFFF]|\uFFFD", string.Empty);
        speechBoxInput.text = Enums.BanText(this.speechBoxInput.text);
        DataManager.ins.SetSpeechBox(speechBoxInput.text);
        this.SetSpeechBoxInput();
    }

    public void SetIntroduction()
    {
        introductionInput.text = Regex.Replace(introductionInput.text, @"\uD83D[\uDC00-\uDFFF]|\uD83C[\uDC00-\uDFFF]|\uFFFD", string.Empty);
        introductionInput.text = Enums.BanText(this.introductionInput.text);
        DataManager.ins.SetIntroduction(this.introductionInput.text);
        this.SetIntroductionInput();
    }

    public void SetStateMessage()
    {
        stateMessageInput.text = Regex.Replace(stateMessageInput.text, @"\uD83D[\uDC00-\uDFFF]|\uD83C[\uDC00-\uDFFF]|\uFFFD", string.Empty);
        stateMessageInput.text = Enums.BanText(this.stateMessageInput.text);
        DataManager.ins.SetStateMessage(this.stateMessageInput.text);
        this.SetStateMessageInput();
    }

    public void SetProfilePicture()
    {
        profilePictureMaker.SetClothingIDList(DataManager.ins.GetCurrentClothingIDList());
        myHousePictureMaker.SetClothingIDList(DataManager.ins.GetCurrentClothingIDList());
    }

    public void LoadTargetScene(string value)
    {
        SceneManager.LoadScene(value);
    }

    public void TodayBannerSkip()
    {
        // Stores today's short date string; CheckBannerSkip compares the same format, so the skip
        // lasts until the date changes.
        PlayerPrefs.SetString("BannerSkip", DateTime.Today.ToShortDateString());
        bannerPanel.SetActive(false);
    }

    private void CheckBannerSkip()
    {
        if(DateTime.Today.ToShortDateString() == PlayerPrefs.GetString("BannerSkip"))
        {
            bannerPanel.SetActive(false);
        }
    }
}
