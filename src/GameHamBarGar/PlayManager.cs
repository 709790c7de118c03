/*
 * Runs the burger-stacking game. A random order ("mission") burger is built, the player adds
 * pieces through SourceButton, and each piece is checked against the order at the same position.
 * StartStage needs a part-time count above zero, reads the current level's settings from a JSON
 * text asset and starts the Timer coroutine. Missions then repeat until time runs out or the score
 * reaches the target. Success and failure change both score and remaining time. FinishStage pays
 * coins, moves the level up or down and shows result popups. Level and high score are saved
 * through DataManager, and UI_Popup's pause flag gates both the timer and FinishStage.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GameHamBarGar
{
    public class PlayManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; BurgerSource, CheckEndMission and the buttons reach the manager through
        /// it.
        /// </summary>
        public static PlayManager ins;

        #region Member Variables
        public Transform makingBurgerTrans;
        public Transform missionBurgerTrans;

        /// <summary>
        /// Indexed by SOURCESORT value. Position, sorting order and isMission are written onto
        /// these array entries before each Instantiate, so every clone inherits the latest
        /// settings.
        /// </summary>
        public GameObject[] sourceObjs;
        public GameObject makingBurgerObj;
        public GameObject missionBurgerObj;

        bool isPlaying = true;
        bool isDoingMission;

        /// <summary>
        /// Stays 0 until the first bun is placed; every later BUN0 press is turned into BUN1, the
        /// top bun.
        /// </summary>
        int bunCount;
        int sourceCount;
        /// <summary>
        /// Counts pieces in the order, while sourceCount counts the player's pieces;
        /// GetIsEndMission compares the two.
        /// </summary>
        int missionSourceCount;

        int score;
        int missionSourceNumber;

        /// <summary>
        /// Added to the topmost child's position, so each new player piece spawns 1.2 units above
        /// the current top of the stack.
        /// </summary>
        Vector3 insPosi = new Vector3(0, 1.2f, 0);
        Vector3 missionInsPosi = new Vector3(0, 1f, 0);

        List<SOURCESORT> thisMissionList = new List<SOURCESORT>();
        List<SOURCESORT> thisBurgerList = new List<SOURCESORT>();

        public Text stageText;
        public Text targetMoneyText;
        public Text moneyText;

        public RectTransform timerBarRect;
        public float timeLimit;
        float remainTime = 1;
        StageSource stage = new StageSource();
        bool isFinished;

        public GameObject partTimeNoticeObj;
        PARTTIME pSort = PARTTIME.HamBarGar;

        HamBarGar playerData = new HamBarGar();

        public AudioSource audioSource;
        public AudioClip[] BGMClip;
        BGMSORT currentBGMSort;

        public AudioClip[] soundEffectClips;
        public AudioSource soundEffectAudioSource;

        /// <summary>
        /// Keys are level numbers, and every reachable level needs an entry.
        /// </summary>
        Dictionary<int, StageSource> stageSourceDic = new Dictionary<int, StageSource>();

        public Transform RootTrans;

        /// <summary>
        /// Stage pay is basicReward + (int)(score * rewardCoeffic) + 1; a score of 2,350 gives 75 +
        /// 23 + 1 = 99 coins.
        /// </summary>
        int basicReward = 75;
        float rewardCoeffic = 0.01f;
        string rewardText = string.Empty;

        public void SetHighScore(int value)
        {
            playerData.highScore = value;
            SaveData();
        }

        public int GetHighScore()
        {
            return playerData.highScore;
        }

        /// <summary>
        /// At this level or above a stage cannot level up; the result is compared with the high
        /// score instead.
        /// </summary>
        const int highestLevel = 20;

        /// <summary>
        /// The level never drops below 1: level 1 minus 1 gives 0, which is reset to 1. WinStageCo
        /// only runs below highestLevel, so winning stops raising the level at 20.
        /// </summary>
        public void GainLevel(int value)
        {
            playerData.level += value;
            if (playerData.level < 1)
            {
                playerData.level = 1;
            }
            SaveData();
        }

        public int GetLevel()
        {
            return playerData.level;
        }

        void SaveData()
        {
            DataManager.ins.SetGameHamBarGar(playerData);
        }

        public TextAsset stageSourceTextAsset;

        private void LoadSourceData()
        {
            // Replaces the whole dictionary; the JSON keys must parse as integers.
            stageSourceDic = JsonConvert.DeserializeObject<Dictionary<int, StageSource>>(stageSourceTextAsset.text);
        }
        #endregion

        #region Member Methods
        private void Awake()
        {
            ins = this;
        }

        void Start()
        {
            SoundManager.ins.StopBGM();

            playerData = DataManager.ins.GetHamBarGar();

            LoadSourceData();

            // PlayerPrefs.GetInt returns 0 for an absent key, so the tutorial shows on first
            // launch only. StartStage is not called here; it runs from StageStarting.OnDisable or
            // RestartButton.
            if (PlayerPrefs.GetInt("hasTutorialRead") == 0) // 튜토리얼 필요
            {
                PlayerPrefs.SetInt("hasTutorialRead", 1);
                UI_Popup.ins.ShowPopup(POPUPSORT.TUTOTIALMESSAGE);
            }
            else // 시작
            {
                UI_Popup.ins.ShowPopup(POPUPSORT.STARTMESSAGE);
            }
        }

        public void StartStage()
        {
            isFinished = false;

            UI_Popup.ins.UnPauseGame();

            // part time manager
            if (PartTimeManager.ins.GetCount(pSort) > 0)
            {
                // A stage starts only when the count check passes; this call happens before any
                // stage state is set.
                PartTimeManager.ins.PlayPartTime(pSort);
                // Throws KeyNotFoundException if the JSON has no entry for the current level.
                stage = stageSourceDic[GetLevel()];

                timeLimit = stage.timeLimit;
                remainTime = timeLimit;
                timerBarRect.GetComponent<Image>().color = Color.green;

                score = 0;
                // Adding 0 just refreshes moneyText after the reset.
                GainScore(0);

                stageText.text = GetLevel().ToString();
                targetMoneyText.text = stage.targetMoney.ToString("N0");

                // At the top level the target shown is the high score to beat, not targetMoney.
                if (GetLevel() >= highestLevel)
                {
                    targetMoneyText.text = GetHighScore().ToString("N0");
                }

                StartCoroutine(Timer());
                DoMakeMission();
                PlayBGM(BGMSORT.NORMAL);
            }
            else // not playable
            {
                UI_Popup.ins.PauseWithoutPopup();
                partTimeNoticeObj.SetActive(true);
            }
        }

        /// <summary>
        /// Counts down once per frame and freezes while UI_Popup is paused. It exits when
        /// isFinished is set or time drops below zero.
        /// </summary>
        IEnumerator Timer()
        {
            while (true)
            {
                if (isFinished == true)
                    break;

                if(UI_Popup.ins.GetIsPaused() == false)
                {
                    remainTime -= Time.deltaTime;

                    Vector2 anchoredPosi = timerBarRect.anchoredPosition;
                    // The bar slides left in proportion to elapsed time: with timeLimit 60 and
                    // remainTime 30, x = -1020 * 30 / 60 = -510.
                    anchoredPosi.x = -1020 * (timeLimit - remainTime) / timeLimit;
                    timerBarRect.anchoredPosition = anchoredPosi;

                    if(remainTime < 10)
                    {
                        // Called every frame under 10 seconds; PlayBGM only restarts the music
                        // when the sort changes or playback has stopped.
                        PlayBGM(BGMSORT.FAST);
                        timerBarRect.GetComponent<Image>().color = Color.red;
                    }

                    if (remainTime < 0)
                    {
                        FinishStage();
                        break;
                    }
                }

                yield return null;
            }
        }

        /// <summary>
        /// Input counts only while a mission is in progress, so presses during EndMission's pause
        /// are dropped.
        /// </summary>
        public void DoAddBurgerSource(SOURCESORT sort)
        {
            if (isPlaying == true && isDoingMission == true)
            {
                if (sort == SOURCESORT.BUN0) // put bun
                {
                    if (bunCount == 0)
                    {
                        bunCount++;
                    }
                    else // bun1
                    {
                        sort = SOURCESORT.BUN1;
                    }
                }

                GameObject sourceObj = sourceObjs[(int)sort];
                // makingBurgerTrans needs at least one child, as GetChild throws on an empty
                // transform.
                sourceObj.transform.localPosition = insPosi + makingBurgerTrans.GetChild(makingBurgerTrans.childCount - 1).localPosition;
                // Later pieces get higher sorting orders, so they draw over earlier ones.
                sourceObj.GetComponent<SpriteRenderer>().sortingOrder = sourceCount;
                sourceObj.GetComponent<BurgerSource>().isMission = false;
                if (sort == SOURCESORT.BUN1)
                {
                    // Only the BUN1 prefab is expected to carry CheckEndMission, which the
                    // collision check uses to end the mission.
                    sourceObj.GetComponent<CheckEndMission>().isMission = false;
                }
                Instantiate(sourceObj, makingBurgerTrans);

                sourceCount++;
                thisBurgerList.Add(sort);

                // Checks only the newest piece: with order BUN0, 3, 5, BUN1, a second piece of 4
                // mismatches at index 1 and ends the mission at once as a failure.
                if (thisBurgerList[sourceCount - 1] != thisMissionList[sourceCount - 1])
                {
                    StartCoroutine(EndMission());
                }
            }
        }

        /// <summary>
        /// Destroys the previous order and player stacks and clones fresh roots from the prefabs
        /// under RootTrans. Destroy is deferred to the end of the frame.
        /// </summary>
        void InitializeMission()
        {
            thisMissionList.Clear();
            thisBurgerList.Clear();

            missionSourceCount = 0;
            sourceCount = 0;
            bunCount = 0;
            isDoingMission = true;

            Destroy(missionBurgerTrans.gameObject);
            Destroy(makingBurgerTrans.gameObject);

            missionBurgerTrans = Instantiate(missionBurgerObj, RootTrans).transform;
            makingBurgerTrans = Instantiate(makingBurgerObj, RootTrans).transform;
        }

        void DoMakeMission()
        {
            InitializeMission();

            // The integer Random.Range excludes its maximum, so min 4 and max 7 give 4 to 6
            // pieces, counting both buns.
            missionSourceNumber = Random.Range(stage.minMissionSourceNumber, stage.maxMissionSourceNumber);
            DoAddMissionSource(SOURCESORT.BUN0);

            // add source burger
            int choosedSource = 0;
            // Runs missionSourceNumber - 2 times, which leaves room for the bottom and top buns.
            for (int i = 1; i < missionSourceNumber - 1; i++)
            {
                // Indices 0 and 1 are never picked and indices 2–6 have equal weight. Zeroing the
                // previous choice stops a filling from repeating directly: after 3, the picks are
                // 2, 4, 5 or 6, at 1/4 each.
                float[] probs = { 0, 0, 1, 1, 1, 1, 1, };
                probs[choosedSource] = 0;
                choosedSource = Choose(probs);

                DoAddMissionSource((SOURCESORT)choosedSource);
            }

            DoAddMissionSource(SOURCESORT.BUN1);
        }

        void DoAddMissionSource(SOURCESORT sort)
        {
            GameObject sourceObj = sourceObjs[(int)sort];
            // Order pieces stack at fixed 0.6 steps above y = 1, so the third piece (count 2) sits
            // at y = 2.2.
            sourceObj.transform.localPosition = missionInsPosi + (Vector3.up * 0.6f) * missionSourceCount;
            sourceObj.GetComponent<SpriteRenderer>().sortingOrder = missionSourceCount;
            if (sort == SOURCESORT.BUN1)
            {
                sourceObj.GetComponent<CheckEndMission>().isMission = true;
            }
            sourceObj.GetComponent<BurgerSource>().isMission = true;
            Instantiate(sourceObj, missionBurgerTrans);

            thisMissionList.Add(sort);
            missionSourceCount++;
        }

        /// <summary>
        /// Clearing isDoingMission blocks further input. Success needs equal counts and a match at
        /// every index; any other case fails. The local isFinished only holds this match result and
        /// is not the stage flag.
        /// </summary>
        public IEnumerator EndMission()
        {
            isDoingMission = false;

            if(missionSourceNumber == thisBurgerList.Count)
            {
                bool isFinished = true;
                for (int i = 0; i < missionSourceNumber; i++)
                {
                    if(thisMissionList[i] != thisBurgerList[i])
                    {
                        isFinished = false;
                        break;
                    }
                }

                if (isFinished == true)
                {
                    // success
                    SuccessMission();
                }
                else
                {
                    // fail
                    FailMission();
                }

            }
            else
            {
                // fail
                FailMission();
            }

            // After half a second a new order is built, which turns input back on.
            yield return new WaitForSeconds(0.5f);

            // do mission again
            DoMakeMission();
        }

        void SuccessMission()
        {
            // A 5-piece order earns 500 and one extra second; failing it costs 250 and two
            // seconds, with the score floored at 0 by GainScore.
            GainScore(missionSourceNumber * 100);
            remainTime += 1;

            UI_Popup.ins.ShowPopup(POPUPSORT.SUCCESSMISSION);

            PlaySoundEffect(SE.SUCCESSMISSION);

            // A targetMoney of 0 turns off the early finish, leaving only the timer to end the
            // stage.
            if(score >= stage.targetMoney && stage.targetMoney != 0)
            {
                FinishStage();
            }
        }

        void FailMission()
        {
            GainScore(-missionSourceNumber * 50);
            remainTime -= 2;

            UI_Popup.ins.ShowPopup(POPUPSORT.FAILMISSION);

            PlaySoundEffect(SE.FAILMISSION);
        }

        /// <summary>
        /// Does nothing while paused. Otherwise it sets isFinished, which stops Timer, and pauses
        /// input before any result popup appears. Coins are paid before the win or lose branch, so
        /// both outcomes earn them.
        /// </summary>
        void FinishStage()
        {
            if (UI_Popup.ins.GetIsPaused() == false)
            { 
                isFinished = true;

                audioSource.Stop();

                UI_Popup.ins.PauseWithoutPopup();

                DataManager.ins.GainCoin(basicReward + (int)(score * rewardCoeffic)+1);

                rewardText = "기본급 " + basicReward + "리본" + "\n" + "성과급 " + ((int)(score * rewardCoeffic)+1) + "리본 획득!";

                // Below the top level, reaching targetMoney raises the level by 1 and falling
                // short lowers it by 1. At the top level only a score strictly above the high
                // score counts as a record.
                if (GetLevel() < highestLevel)
                {
                    if (score >= stage.targetMoney)
                    {
                        StartCoroutine(WinStageCo());
                    }
                    else
                    {
                        StartCoroutine(LoseStageCo());
                    }
                }
                else
                {
                    if (score > GetHighScore())
                    {
                        WinNewRecord();
                    }
                    else
                    {
                        LoseNewRecord();
                    }
                }
            }
        }

        IEnumerator WinStageCo()
        {
            // GainLevel saves immediately, before the popups run.
            GainLevel(1);

            UI_Popup.ins.ShowPopup(POPUPSORT.WINSTAGEPOPUP);
            yield return new WaitForSeconds(1.5f);
            UI_Popup.ins.ShowPopup(POPUPSORT.NEXTSTAGEPOPUP);

            ShowRewardNotice();
        }

        IEnumerator LoseStageCo()
        {
            GainLevel(-1);

            PlaySoundEffect(SE.LOSESTAGE);
            yield return new WaitForSeconds(0.3f);

            UI_Popup.ins.ShowPopup(POPUPSORT.LosePopup);

            ShowRewardNotice();
        }

        void WinNewRecord()
        {
            SetHighScore(score);

            UI_Popup.ins.ShowPopup(POPUPSORT.WINNEWRECORDPOPUP);

            PlaySoundEffect(SE.WINNEWRECORD);

            ShowRewardNotice();
        }

        void LoseNewRecord()
        {
            UI_Popup.ins.ShowPopup(POPUPSORT.LOSENEWRECORDPOPUP);

            PlaySoundEffect(SE.LOSESTAGE);

            ShowRewardNotice();
        }

        void ShowRewardNotice()
        {
            UI_Popup.ins.ShowPopup(POPUPSORT.RewardNotice, rewardText);
        }

        /// <summary>
        /// Every score change goes through here, so the score never goes below 0 and the display
        /// stays current.
        /// </summary>
        void GainScore(int value)
        {
            score += value;
            if(score < 0)
            {
                score = 0;
            }
            moneyText.text = score.ToString("N0");
        }

        public int GetScore()
        {
            return score;
        }

        /// <summary>
        /// True once the player has placed at least as many pieces as the order contains.
        /// </summary>
        public bool GetIsEndMission()
        {
            if (sourceCount >= missionSourceCount)
                return true;
            return false;
        }

        /// <summary>
        /// BGMClip is indexed by enum value; the current sort is not restarted while it plays.
        /// </summary>
        public void PlayBGM(BGMSORT sort)
        {
            if (sort != currentBGMSort || !audioSource.isPlaying)
            {
                audioSource.clip = BGMClip[(int)sort];
                currentBGMSort = sort;
                audioSource.Play();
            }
        }

        /// <summary>
        /// Picks an index with chance proportional to its weight. With {0,0,1,1,1,1,1} the total is
        /// 5. A randomPoint of 2.3 passes indices 0 and 1 unchanged, drops to 1.3 at index 2 and
        /// 0.3 at index 3, then returns 4.
        /// </summary>
        int Choose(float[] probs)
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
            // Reached when Random.value is 1 and randomPoint equals the total.
            return probs.Length - 1;
        }

        public void PlaySoundEffect(SE se)
        {
            // Each effect plays from a new clone of the AudioSource under this object, so
            // overlapping effects do not cut each other off.
            soundEffectAudioSource.clip = soundEffectClips[(int)se];
            Instantiate(soundEffectAudioSource, transform);
        }

        public void LoadHomeScene()
        {
            // Loads the scene directly, unlike LoadHomeSceneButton, which goes through
            // GameController.
            SceneManager.LoadScene("Home");
        }
        #endregion
    }

    /// <summary>
    /// Filled from the JSON asset; timeLimit is 60 when the entry omits it.
    /// </summary>
    public class StageSource
    {
        public int targetMoney;
        public int minMissionSourceNumber;
        public int maxMissionSourceNumber;
        public float timeLimit = 60;
    }
}
