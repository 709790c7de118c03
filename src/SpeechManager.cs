using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpeechManager : MonoBehaviour {
    public string tutorialPrefsKey = string.Empty;     //튜토리얼 진행했는지에 대한 key
    public List<GameObject> tutorialHiddenObjList;   //튜토리얼일 땐 숨겨질 오브젝트들
    public GameObject tutorialTargetObj;  //튜토리얼용 필터 오브젝트
    public NonPlayableCharacter NPC;    //루미나의 스크립터블 오브젝트
    public Image targetImage;   //루미나의 대화창 이미지
    public Image randomSpeechTargetImage;   //루미나의 대화창 이미지(랜덤)
    public Text targetText;     //루미나의 대화창 텍스트
    public Text randomSpeechTargetText;   //루미나의 대화창 텍스트(랜덤)

    public float textLoadingInterval;   //tuple당 로딩시간

    int tutCount;    //튜토리얼용 카운트
    bool isTextLoading;  // Text Loading중인지 체크용
    bool isTutorial;   //튜토리얼 중인지 체크용
    NPCSPeech currentNPCSpeech;  //대화 클래스 저장후 불러오기용
    IEnumerator doTextLoadingCoroutine;    

    public void AutoStartTutorial() {     //튜토리얼 진행여부 체크
        // GetInt returns 0 when the key is missing, so the tutorial runs on first launch.
        if (PlayerPrefs.GetInt(tutorialPrefsKey) < 1) {     //튜토리얼을 진행하지 않았다면
            StartTutorial();
        }
        else {    //진행했다면
            EndTutorial();
        }
    }

    /// <summary>
    /// tutCount is not reset, so a restart continues from the last tutorial step shown.
    /// </summary>
    public void StartTutorial() {    //튜토리얼 초기화 및 첫 튜토리얼 진행
        isTutorial = true;
        
        for (int a = 0; a < tutorialHiddenObjList.Count; a ++) {    //숨겨질 오브젝트 숨기기
            tutorialHiddenObjList[a].SetActive(false);
        }

        tutorialTargetObj.SetActive(true);    //튜토리얼 필터 드러내기
        DoOneTutorial();
    }

    public void DoOneTutorial() {   //튜토리얼용 단발성 튜플 호출
        if (tutCount < NPC.tutorialList.Count) {  //튜토리얼 스크립트를 모두 사용하지 않았다면
            currentNPCSpeech = NPC.tutorialList[tutCount];
            targetImage.sprite = NPC.sprList[currentNPCSpeech.sprIndex];
            doTextLoadingCoroutine = DoTextLoading(currentNPCSpeech.content);
            StartCoroutine(doTextLoadingCoroutine);
            // Advanced after starting the line. Once every line has been used, the next click ends
            // the tutorial.
            tutCount++;
        }
        else {   //튜토리얼 스크립트를 모두 사용했다면
            EndTutorial();
        }
    }

    /// <summary>
    /// The random-speech image and text replace the tutorial targets for the rest of this object's
    /// life.
    /// </summary>
    public void EndTutorial() { //튜토리얼 종료 및 튜토리얼 완료 표시하기
        tutorialTargetObj.SetActive(false);

        for (int a = 0; a < tutorialHiddenObjList.Count; a++) {
            tutorialHiddenObjList[a].SetActive(true);
        }

        isTutorial = false;
        targetImage = randomSpeechTargetImage;
        targetText = randomSpeechTargetText;
        // Gives StopTextLoading a speech to show before any random speech is picked.
        // randomSpeechList must not be empty.
        currentNPCSpeech = NPC.randomSpeechList[0];

        PlayerPrefs.SetInt(tutorialPrefsKey, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reveals one more character per interval, then the full text. Example: 10 characters at 0.05
    /// s take 0.5 s.
    /// </summary>
    IEnumerator DoTextLoading(string value) {
        isTextLoading = true;
        if (value.Contains("[유저명]")) {
            value = value.Replace("[유저명]", DataManager.ins.GetNickName());
        }
        for (int a = 0; a < value.Length; a ++) {
            targetText.text = value.Substring(0, a);
            yield return new WaitForSeconds(textLoadingInterval);
        }
        targetText.text = value;
        isTextLoading = false;
    }

    /// <summary>
    /// Shows the complete current line at once. The placeholder is replaced the same way
    /// DoTextLoading does, so the finished text matches.
    /// </summary>
    public void StopTextLoading() {
        if (doTextLoadingCoroutine != null) {
            StopCoroutine(doTextLoadingCoroutine);
        }

        if (currentNPCSpeech.content.Contains("[유저명]")) {
            currentNPCSpeech.content = currentNPCSpeech.content.Replace("[유저명]", DataManager.ins.GetNickName());
        }

        targetText.text = currentNPCSpeech.content;
        targetImage.sprite = NPC.sprList[currentNPCSpeech.sprIndex];
        isTextLoading = false;
    }

    /// <summary>
    /// A click while text is still appearing only completes it. It does not advance to the next
    /// line.
    /// </summary>
    public void DoClick() {    //대화창 화면 터치로 튜토리얼 스크립트 진행
        if (isTextLoading) {   //text loading중인 경우가 우선
            StopTextLoading();
        }
        else if (isTutorial) { //튜토리얼 중일 경우
            DoOneTutorial();
        }
        else {
            DoOneRandomSpeech();
        }
    }
    
    public void DoOneRandomSpeech() {  //튜토리얼 종료 이후 루미나 대화 진행
        currentNPCSpeech = NPC.randomSpeechList[Random.Range(0, NPC.randomSpeechList.Count)];
        targetImage.sprite = NPC.sprList[currentNPCSpeech.sprIndex];
                
        doTextLoadingCoroutine = DoTextLoading(currentNPCSpeech.content);
        StartCoroutine(doTextLoadingCoroutine);        
    }
}
