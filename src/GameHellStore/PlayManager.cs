/*
 * Runs one stage of a change-making shop game. LoadStage reads the saved level from DataManager,
 * picks the matching StageInfo and starts two coroutines: StageTimer counts the stage clock down,
 * and MakeMissionCo sets up one customer at a time. Each mission shows products and a customer,
 * stores the price, the payment and the change due in moneys, and runs ThisMissionTimer.
 * DoSubmitCoin, fed by WonButton clicks, adds handed-back money until it reaches the change due;
 * exact change clears the mission, while overshoot or timeout fails it. The isPlaying,
 * isDoingMission and isPaused flags are what stop or freeze the coroutines.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

using System;

namespace GameHellStore
{
    public class PlayManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so it refers to the most recently awakened PlayManager.
        /// </summary>
        public static PlayManager ins;

        /// <summary>
        /// Indexed by casting an SE value in PlaySoundEffect, so the array order must match SE's
        /// order.
        /// </summary>
        public AudioClip[] soundEffectClips;    //0: 미션 클리어, 1: 미션 실패
        /// <summary>
        /// Used as a template: PlaySoundEffect assigns a clip to it and instantiates a copy for
        /// each effect.
        /// </summary>
        public AudioSource soundEffectAudioSource;

        /// <summary>
        /// True from the start of StageTimer until the stage ends; MakeMissionCo checks it so no
        /// customer appears after a stage fail or clear.
        /// </summary>
        private bool isPlaying;
        /// <summary>
        /// LoadStage indexes this with the saved level minus one, and DoStageClear caps level at
        /// 11, so up to the first 11 entries can be read.
        /// </summary>
        public StageInfo[] stageInfos;  //스테이지별 출력할 손님 종류수, 제시간 안에 처리해야 할 손님 수, 플레이할 시간제한
        private int currentStageIndex;

        public Text stageTimerText;
        public Text clearCountText;

        /// <summary>
        /// Missions cleared in this scene; it drives the counter text, the stage-clear check and
        /// the bonus of rewardCoeffic per clear.
        /// </summary>
        private int clearCount;
        /// <summary>
        /// Remaining stage seconds. DoMissionFail subtracts 2 from it directly, so a fail near the
        /// end can push it below zero and end the stage on the next unpaused frame.
        /// </summary>
        private float stageTimerCount;

        public CoinInfo[] coinInfos;
        public ProductInfo[] productInfos;    //종류별, 적정가격
        public CustomerInfo[] customerInfos;    //종류별, 만족 제한시간, 만족 후 기다리는 시간


        public Image customerImage;
        public Image[] proImages;    //3 이하 종류의 물건
        public Text[] moneyTexts;      //0: 물건들 합친 가격(정답), 1: 손님이 낸 돈, 2: 거스름돈(정답), 3; 계산중인 돈

        const string totalMoneyStr = "물품 금액: ";
        const string gotMoneyStr = "받은 금액: ";
        const string restMoneyStr = "거스름돈: ";
        const string countingMoneyStr = "계산 금액: ";
        const string wonStr = "원";

        /// <summary>
        /// Assigned from stageInfos in LoadStage. A targetCusNumber of 0 marks the endless stage,
        /// whose result is a high score instead of a level change.
        /// </summary>
        private StageInfo thisStage = new StageInfo();
        /// <summary>
        /// Copied from thisStage so that random picks draw only from this stage's sorts.
        /// </summary>
        private List<PRODUCTSORT> thisStageProductList = new List<PRODUCTSORT>();    //출력해야 할 product 종류들
        private List<CUSTOMERSORT> thisStageCustomerList = new List<CUSTOMERSORT>();   //출력해야 할 customer 종류들

        /// <summary>
        /// True while a customer waits; ThisMissionTimer exits and DoSubmitCoin ignores clicks once
        /// it is false.
        /// </summary>
        private bool isDoingMission;
        /// <summary>
        /// Seconds this customer will wait, drawn from CustomerInfo; the timer bar's fill is the
        /// remaining time divided by this value.
        /// </summary>
        private float thisMissionTimeLimit;
        public RectTransform missionTimerBarRect;

        /// <summary>
        /// Holds the saved level and high score; LoadStage replaces it with DataManager's copy, and
        /// it is written back when a stage ends.
        /// </summary>
        private HellStore gameData = new HellStore();
        /// <summary>
        /// The reward is basicReward plus rewardCoeffic times clears, truncated: 10 clears give 75
        /// + 20 = 95. A failed non-endless stage gives only basicReward.
        /// </summary>
        private int basicReward = 75;
        private float rewardCoeffic = 2f;

        /// <summary>
        /// Per-mission amounts indexed by MONEYSORT, as listed beside moneyTexts. REST is GOT minus
        /// TOTAL, and COUNTING grows with each submitted coin or note.
        /// </summary>
        private int[] moneys = new int[4];

        //on Board에서
        public Image[] onBoardPaperImgs;    //지폐
        public Image[] onBoard500CoinImgs;  //500원
        public Image[] onBoard100CoinImgs;  //100원

        private Color onBoardBaseColor = new Color(1, 1, 1, 1);
        private Color onBoardInvisibleColor = new Color(1, 1, 1, 0);

        /// <summary>
        /// Next free image slot in each row, reset to zero by ClearOnBoardCoin at each mission
        /// start.
        /// </summary>
        private int onBoardPaperCount;
        private int onBoard500CoinCount;
        private int onBoard100CoinCount;

        //popup objects
        public GameObject ui_popup;
        public GameObject missionClearMessage;
        public GameObject missionFailMessage;
        public GameObject stageClearPanel;
        public GameObject stageFailPanel;
        public GameObject pausePanel;
        public GameObject recordPanel;
        public GameObject partTimeNoticePanel;
        /// <summary>
        /// Freezes StageTimer and ThisMissionTimer. It is set by the pause panel and by each of
        /// DoStageFail, DoStageClear and DoFinalStageRecord, so time stops while a result panel
        /// shows.
        /// </summary>
        private bool isPaused;

        private void Awake()
        {
            ins = this;
        }
        void Start()
        {
            SoundManager.ins.StopBGM();
            PartTimeManager.ins.PlayPartTime(PARTTIME.HellStore);

            LoadStage();
        }
        private void Update()
        {
            // Escape only opens the pause panel; closing it goes through UnPauseGame.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                DoPauseGame();
                return;
            }
        }
        public void DoPauseGame()
        {
            // The guard keeps PauseGame from running again when Escape is pressed while already
            // paused.
            if (!isPaused)
                PauseGame();
        }
        public void PauseGame()
        {
            pausePanel.SetActive(true);
            isPaused = true;
        }
        public void UnPauseGame()
        {
            isPaused = false;
            pausePanel.SetActive(false);
        }
        
        /// <summary>
        /// Meant to run once per scene: it starts both coroutines, and a second call would run a
        /// second StageTimer on the same fields.
        /// </summary>
        private void LoadStage()
        {
            gameData = DataManager.ins.GetGameHellStore();
            // Level is 1-based, so level 1 reads stageInfos[0].
            thisStage = stageInfos[gameData.level - 1];

            thisStageProductList.Clear();
            thisStageCustomerList.Clear();

            for (int i = 0; i < thisStage.productsorts.Length; i++)
            {
                thisStageProductList.Add(thisStage.productsorts[i]);
            }
            for (int i = 0; i < thisStage.customerSorts.Length; i++)
            {
                thisStageCustomerList.Add(thisStage.customerSorts[i]);
            }

            stageTimerText.text = thisStage.limitTime + "초";

            // A stage with a target shows progress toward it; the endless stage shows the saved
            // high score as the number to beat.
            if (thisStage.targetCusNumber != 0)
                clearCountText.text = "0" + "/" + thisStage.targetCusNumber;

            else
                clearCountText.text = "0" + "/" + gameData.highScore;

            StartCoroutine(StageTimer());
            StartCoroutine(MakeMissionCo());
        }

        IEnumerator StageTimer()    //스테이지가 지속되는 동안, 전체 시간제한 
        {
            isPlaying = true;
            stageTimerCount = thisStage.limitTime;

            // Runs once per frame, and time drains only while the game is not paused.
            while (true)
            {
                if (!isPaused)
                {
                    stageTimerCount -= Time.deltaTime;

                    // The cast truncates, so 4.9 seconds shows as 4 and the text reads 0 during
                    // the final second.
                    stageTimerText.text = (int)stageTimerCount + "초";

                    // Expiry is the only way a stage fails. In the endless stage it ends the run
                    // and records the score.
                    if (stageTimerCount < 0)
                    {
                        StartCoroutine(DoStageFail());
                        break;
                    }

                    // DoStageClear sets isPlaying false, so this loop also ends when the stage is
                    // won.
                    if (!isPlaying)
                        break;
                }

                yield return null;
            }
        }

        IEnumerator MakeMissionCo()
        {
            // Hides the previous mission at once, then waits half a second before the next
            // customer appears.
            InitializeMission();
            yield return new WaitForSeconds(0.5f);

            // No new customer once the stage has ended during the gap.
            if (isPlaying)
                MakeMission();
        }

        private void InitializeMission()    //각 미션의 시작 전: product, customSort 초기화
        {
            // Hides every product slot, since the next mission may show fewer products than the
            // last one.
            for (int i = 0; i < proImages.Length; i++)
                proImages[i].enabled = false;

            customerImage.enabled = false;

            // Zeroes TOTAL, GOT, REST and COUNTING, so the += on TOTAL in MakeMission and the sums
            // in DoSubmitCoin start from nothing.
            for (int i = 0; i < moneys.Length; i++)
                moneys[i] = 0;

            thisMissionTimeLimit = 0;

            ClearOnBoardCoin();     //각 손님이 받은 돈들을 보드에서 보이지 않게 한다.
        }

        private void MakeMission()
        {
            // Choose returns a weight index, so index 0 means one product. With three weights this
            // gives 1 to 3 products, and proImages needs at least that many entries.
            int numberOfThisProduct = GetChosenProductNumber() + 1;    //출력할 product 종류들 중 한장만 출력할 것인지 / 두장 출력할 것인지 선택

            for (int i = 0; i < numberOfThisProduct; i++)
            {
                // Picks at random from this stage's product list.
                ProductInfo chosenProductInfo = productInfos[GetChosenProduct()];

                // The same product can be drawn more than once, and each draw adds its full price.
                moneys[(int)MONEYSORT.TOTAL] += chosenProductInfo.price;
            
                proImages[i].enabled = true;
                proImages[i].sprite = chosenProductInfo.sprite;
                proImages[i].SetNativeSize();
            }

            // The N0 format adds digit grouping and drops decimals.
            moneyTexts[(int)MONEYSORT.TOTAL].text = totalMoneyStr + moneys[(int)MONEYSORT.TOTAL].ToString("N0") + wonStr;

            CustomerInfo chosenCustomerInfo = customerInfos[GetChosenCustomer()];   //출력할 customer 종류 선택

            thisMissionTimeLimit = chosenCustomerInfo.GetTolerTime();    //이 손님의 시간제한

            customerImage.enabled = true;
            customerImage.sprite = chosenCustomerInfo.sprite;
            
            // The payment is derived from the top two digits of the total; see GetChosenGotMoney
            // for the cases.
            moneys[(int)MONEYSORT.GOT] = GetChosenGotMoney(moneys[(int)MONEYSORT.TOTAL]);    //손님이 물건값만큼 낼 것인지, 보다 더 큰 돈을 낼 것인지 선택

            moneyTexts[(int)MONEYSORT.GOT].text = gotMoneyStr + moneys[(int)MONEYSORT.GOT].ToString("N0") + wonStr;
            // Change due. For example, a total of 3200 paid with 4000 gives REST 800, the amount
            // DoSubmitCoin must reach exactly.
            moneys[(int)MONEYSORT.REST] = moneys[(int)MONEYSORT.GOT] - moneys[(int)MONEYSORT.TOTAL];

            isDoingMission = true;
            // Each mission starts its own timer, which ends when isDoingMission goes false or its
            // time runs out.
            StartCoroutine(ThisMissionTimer());
        }

        IEnumerator ThisMissionTimer()  //미션 중 남은 시간 측정, 전체 남은 시간 감소 측정
        {
            float thisMissionTimerCount = thisMissionTimeLimit;
            Vector2 anchoredPosi = new Vector2();
            float timerRate = 1;

            while (true)
            {
                if (!isPaused)
                {
                    thisMissionTimerCount -= Time.deltaTime;

                    // The rate runs from 1 toward 0 and can dip below 0 on the final frame.
                    timerRate = thisMissionTimerCount / thisMissionTimeLimit;

                    anchoredPosi = missionTimerBarRect.anchoredPosition;
                    // The bar slides left as time runs out: rate 1 puts it at x 0, rate 0.5 at
                    // -250 and rate 0 at -500.
                    anchoredPosi.x = -500 + 500 * timerRate;
                    missionTimerBarRect.anchoredPosition = anchoredPosi;

                    // A timeout fails the mission, which also takes 2 seconds off the stage clock.
                    if (thisMissionTimerCount < 0)
                    {
                        DoMissionFail();
                        break;
                    }

                    // A clear or fail elsewhere ends this loop on its next unpaused frame.
                    if (!isDoingMission)
                        break;
                }

                yield return null;
            }

        }

        public void DoSubmitCoin(COINSORT sort)     //콩쥐가 동전을 선택했을 때 발생, // 거슬러준 돈이 일치하는지 체크
        {
            // Clicks between missions or after the stage ends are ignored.
            if (isDoingMission)
            {
                int submitValue = coinInfos[(int)sort].price;

                // Running total of handed-back money; the mission is judged only once this total
                // reaches REST. With REST 800, clicks of 500, 100, 100 and 100 clear on the fourth
                // click, while one note worth more than 800 overshoots and fails.
                moneys[(int)MONEYSORT.COUNTING] += submitValue;
                GainOnBoardCoin(sort);

                if (moneys[(int)MONEYSORT.COUNTING] >= moneys[(int)MONEYSORT.REST])
                {
                    if (moneys[(int)MONEYSORT.COUNTING] == moneys[(int)MONEYSORT.REST])
                        DoMissionClear();
                    else
                        DoMissionFail();
                }
            }
        }

        private void GainOnBoardCoin(COINSORT sort)
        {
            // Relies on COINSORT ordering: any value after WON500 is treated as a note and drawn
            // with its own onBoardSpr. The coin rows only become visible and keep the sprites
            // their images already have.
            if(sort > COINSORT.WON500)  //지폐
            {
                // The board holds at most 10 images per kind; extra submissions
                // still count toward the total but are not drawn.
                if(onBoardPaperCount < 10)
                {
                    onBoardPaperImgs[onBoardPaperCount].sprite = coinInfos[(int)sort].onBoardSpr;
                    onBoardPaperImgs[onBoardPaperCount].color = onBoardBaseColor;
                    onBoardPaperCount++;
                }
            }
            else if (sort == COINSORT.WON500)    //500원
            {
                if (onBoard500CoinCount < 10)
                {
                    onBoard500CoinImgs[onBoard500CoinCount].color = onBoardBaseColor;
                    onBoard500CoinCount++;
                }
            }
            else    //100원
            {
                if (onBoard100CoinCount < 10)
                {
                    onBoard100CoinImgs[onBoard100CoinCount].color = onBoardBaseColor;
                    onBoard100CoinCount++;
                }
            }

        }
        private void ClearOnBoardCoin()
        {
            // Resets the slot indexes so the next GainOnBoardCoin writes from the first image
            // again.
            onBoardPaperCount = 0;
            onBoard500CoinCount = 0;
            onBoard100CoinCount = 0;

            // Assumes each on-board image array has at least 10 entries.
            for (int i = 0; i < 10; i++)
            {
                onBoardPaperImgs[i].color = onBoardInvisibleColor;
                onBoard500CoinImgs[i].color = onBoardInvisibleColor;
                onBoard100CoinImgs[i].color = onBoardInvisibleColor;
            }
        }

        private void DoMissionFail()
        {
            PlaySoundEffect(SE.MISSIONFAIL);

            // The penalty comes straight off the stage clock; StageTimer notices a negative count
            // on its next unpaused frame.
            stageTimerCount -= 2;
            
            isDoingMission = false;

            Instantiate(missionFailMessage, ui_popup.transform);


            // A mission fail never ends the stage itself; play goes on with the next customer
            // unless the clock runs out.
            StartCoroutine(MakeMissionCo());
        }
        private void DoMissionClear()
        {
            PlaySoundEffect(SE.MISSIONCLEAR);

            isDoingMission = false;

            Instantiate(missionClearMessage, ui_popup.transform);

            clearCount++;

            if(thisStage.targetCusNumber != 0)
                clearCountText.text = clearCount + "/" + thisStage.targetCusNumber;
            else
                clearCountText.text = clearCount + "/" + gameData.highScore;


            // A target of 0 means the endless stage, where customers keep coming until time
            // expires.
            if (thisStage.targetCusNumber != 0)     //스테이지
            {
                // Once clearCount reaches the target, DoStageClear sets isPlaying false, so
                // MakeMissionCo makes no new mission.
                if (clearCount >= thisStage.targetCusNumber)
                    StartCoroutine(DoStageClear());
                else
                    StartCoroutine(MakeMissionCo());
            }
            else    //마지막 무한 스테이지
            {
                StartCoroutine(MakeMissionCo());
            }
        }

        IEnumerator DoStageFail()
        {
            // The flags drop before the delay, so the mission timer stops and no new customer is
            // made during it.
            isDoingMission = false;
            isPlaying = false;

            yield return new WaitForSeconds(0.5f);

            // Failing a normal stage drops one level but never below 2. For example, level 5
            // becomes 4, level 3 becomes 2, and levels 2 and 1 stay put.
            if (gameData.level > 2 && thisStage.targetCusNumber != 0)
                gameData.level--;

            // The endless stage saves through DoFinalStageRecord instead, so the level is not
            // written here.
            if (thisStage.targetCusNumber == 0)  //마지막 스테이지 끝.
                DoFinalStageRecord();
            
            else
            {
                // The saved level now reflects the drop, so the next load of the play scene starts
                // from it.
                DataManager.ins.SetGameHellStore(gameData);
                DataManager.ins.GainCoin(basicReward);

                stageFailPanel.SetActive(true);
                stageFailPanel.GetComponentInChildren<Text>().text = "실패.....\n기본급 " + basicReward + "리본 획득\n재도전할까요?";
            }


                // Set after either branch, so the result panel stays up with the timers frozen.
                isPaused = true;
            //다시 도전할건지 결정
        }
        IEnumerator DoStageClear()
        {
            isDoingMission = false;
            isPlaying = false;

            // The reward is paid before the delay and the level change. For example, 7 clears pay
            // (int)(2 × 7) + 75 = 89.
            DataManager.ins.GainCoin((int)(rewardCoeffic * clearCount) + basicReward);

            yield return new WaitForSeconds(0.5f);

            gameData.level++;

            // The cap keeps stageInfos[level - 1] within its first 11 entries, so once stage 11 is
            // reached it is replayed.
            if (gameData.level > 11)
                gameData.level = 11;

            DataManager.ins.SetGameHellStore(gameData);

            stageClearPanel.SetActive(true);
            stageClearPanel.GetComponentInChildren<Text>().text = "스테이지 클리어!\n기본급 " + basicReward + "리본 + 성과급 " + (int)(rewardCoeffic * clearCount) + "리본 획득!\n계속 도전할까요?";
            isPaused = true;

            //다시 도전할건지 결정
        }
        /// <summary>
        /// Pays the same reward formula as a stage clear. gameData is saved only when the high
        /// score improves, and the level is left unchanged.
        /// </summary>
        private void DoFinalStageRecord()
        {
            DataManager.ins.GainCoin((int)(rewardCoeffic * clearCount) + basicReward);
            // The comparison is strict, so equalling the record counts as no new record.
            if (clearCount > gameData.highScore)
            {
                gameData.highScore = clearCount;
                DataManager.ins.SetGameHellStore(gameData);

                recordPanel.SetActive(true);
                recordPanel.GetComponentInChildren<Text>().text = "기록 경신!\n" + "현재 기록: " + clearCount + "명\n" + "기본급 " + basicReward + "리본 + 성과급 " + (int)(rewardCoeffic * clearCount) + "리본 획득!\n\n재도전할까요?";
            }
            else
            {
                recordPanel.SetActive(true);
                recordPanel.GetComponentInChildren<Text>().text = "기록 경신 실패\n" + "현재 기록: " + gameData.highScore + "명\n" +  "기본급 " + basicReward + "리본 + 성과급" + (int)(rewardCoeffic * clearCount) + "리본 획득!\n재도전할까요?";
            }
            isPaused = true;
        }

        private int GetChosenProductNumber()
        {
            // The weights in productNumberRates decide how many products appear, through the index
            // Choose returns.
            return Choose(thisStage.productNumberRates);
        }
        private int GetChosenProduct()
        {
            // The int overload of Random.Range excludes the upper bound, so every entry of the
            // stage list can be picked and none beyond it.
            int value = UnityEngine.Random.Range(0, thisStageProductList.Count);    //0 ~ 이번 stage에 출력해야 할 product sort 종류 수

            // The enum value doubles as the index into productInfos, so productInfos must follow
            // PRODUCTSORT order.
            return (int)thisStageProductList[value];    //Productsort의 전체 범위 중에서 찾은 random한 index에 해당하는 Productsort 종류를 리턴
        }
        private int GetChosenCustomer()
        {
            int value = UnityEngine.Random.Range(0, thisStageCustomerList.Count); //0 ~ 이번 stage에 출력해야 할 customer sort 종류 수

            // The same enum-as-index rule ties customerInfos to CUSTOMERSORT order.
            return (int)thisStageCustomerList[value];
        }

        private int GetChosenGotMoney(int value)    //손님이 거슬러 받아야 할 몫만큼의 금액을 내는 확률을 결정, value == 물건 금액.         returns == 손님이 계산대로 낼 금액
        {
            // Works only on the two most significant decimal digits of the price and expects the
            // price to have at least two digits; lower digits are ignored.
            int temp = value;
            List<int> priceDigits = new List<int>();

            // Digits are stored least significant first, so 3200 gives [0, 0, 2, 3].
            while (temp != 0)
            {
                priceDigits.Add(temp % 10);
                temp = temp / 10;
            }

            // numbers has one zeroed slot per price digit. The branches below either fill the top
            // two slots or append a 1 one place higher, which stands for the next power of ten.
            List<int> numbers = new List<int>(priceDigits);

            for (int i = 0; i < numbers.Count; i++)
                numbers[i] = 0;

            // With a top digit under 5, the payment can be the next round amount, a 5 in the top
            // place, or the top digit with the second digit rounded up.
            if (priceDigits[priceDigits.Count - 1] < 5)
            {
                if (priceDigits[priceDigits.Count - 2] < 5)
                {
                    // With a second digit of 0, as in 3000, the customer pays 10000 half the time
                    // and 5000 otherwise.
                    if (priceDigits[priceDigits.Count - 2] == 0)
                    {
                        if (UnityEngine.Random.value < 0.5f)
                            numbers.Add(1);

                        else
                            numbers[numbers.Count - 1] = 5;
                    }
                    else
                    {
                        // For example, 3200 pays 10000 with 10% odds, 5000 with 20%, 4000 with 40%
                        // (a second slot of 10 carries into the top place) and 3500 with 30%.
                        float randomValue = UnityEngine.Random.value;

                        if (randomValue < 0.1f)
                            numbers.Add(1);

                        else if (randomValue < 0.3f)
                            numbers[numbers.Count - 1] = 5;

                        else if (randomValue < 0.7f)
                        {
                            numbers[numbers.Count - 2] = 10;
                            numbers[numbers.Count - 1] = priceDigits[priceDigits.Count - 1];
                        }
                        else
                        {
                            numbers[numbers.Count - 2] = 5;
                            numbers[numbers.Count - 1] = priceDigits[priceDigits.Count - 1];
                        }
                    }

                }
                else
                {
                    // For example, 2700 pays 10000 with 20% odds, 5000 with 40% and 3000 with 40%.
                    float randomValue = UnityEngine.Random.value;

                    if (randomValue < 0.2f)
                        numbers.Add(1);

                    else if (randomValue < 0.6f)
                        numbers[numbers.Count - 1] = 5;

                    else
                    {
                        numbers[numbers.Count - 2] = 10;
                        numbers[numbers.Count - 1] = priceDigits[priceDigits.Count - 1];
                    }
                }
            }

            //노말 케이스 4가지 완료
            else
            {
                // With a top digit of 5 or more, a lone 5 in the top place is never used as the
                // payment; only rounding up remains.
                if (priceDigits[priceDigits.Count - 2] < 5)
                {
                    if (priceDigits[priceDigits.Count - 2] == 0)
                    {
                        // For example, 6000 always pays 10000.
                        numbers.Add(1);
                    }
                    else
                    {
                        // For example, 6300 pays 10000 with 25% odds, 6500 with 25% and 7000 with
                        // 50%.
                        float randomValue = UnityEngine.Random.value;

                        if (randomValue < 0.25f)
                            numbers.Add(1);

                        else if (randomValue < 0.5f)
                        {
                            numbers[numbers.Count - 2] = 5;
                            numbers[numbers.Count - 1] = priceDigits[priceDigits.Count - 1];
                        }

                        else
                        {
                            numbers[numbers.Count - 2] = 10;
                            numbers[numbers.Count - 1] = priceDigits[priceDigits.Count - 1];
                        }
                    }

                }
                else
                {
                    // For example, 7500 pays 10000 or 8000 with even odds.
                    if (UnityEngine.Random.value < 0.5f)
                        numbers.Add(1);
                    else
                    {
                        numbers[numbers.Count - 2] = 10;
                        numbers[numbers.Count - 1] = priceDigits[priceDigits.Count - 1];
                    }
                }
            }
            int gotMoney = 0;
            // Rebuilds the amount from the top two slots only; a slot holding 10 carries a full
            // unit into the place above.
            gotMoney += numbers[numbers.Count - 1] *  (int)Mathf.Pow(10, (numbers.Count - 1));
            gotMoney += numbers[numbers.Count - 2] *  (int)Mathf.Pow(10, (numbers.Count - 2));
            
            return gotMoney;
        }

        public void LoadTitleScene()
        {
            isPaused = false;
            SceneManager.LoadScene("HellStore_Title");
        }
        public void RestartStage()
        {
            // A restart needs a remaining HellStore part-time count; otherwise the notice panel
            // opens and nothing reloads.
            if (PartTimeManager.ins.GetCount(PARTTIME.HellStore) > 0)
            {
                isPaused = false;
                SceneManager.LoadScene("HellStore_Play");
            }
            else
                partTimeNoticePanel.SetActive(true);
        }
        public void LoadHomeScene()
        {
            isPaused = false;
            SceneManager.LoadScene("Home");
        }

        int Choose(float[] probs)   //probs 배열 인수를 기반으로 랜덤하게 idx값을 반환해줌
        {
            // The weights need not sum to 1, because they are totalled first.
            float total = 0;

            foreach (float elem in probs)
            {
                total += elem;
            }

            // Walks the weights, subtracting each one. With [0.5, 0.3, 0.2] and a point of 0.65,
            // index 0 is skipped with 0.15 left, and 1 is returned.
            float randomPoint = UnityEngine.Random.value * total;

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
            // Reached only when the walk picks no index; 1 is then returned.
            return 1;
        }

        public void PlaySoundEffect(SE se)
        {
            // The clip is set on the source before the copy is made, so the new instance carries
            // this effect's clip.
            soundEffectAudioSource.clip = soundEffectClips[(int)se];
            Instantiate(soundEffectAudioSource, transform);
        }
    }

    [Serializable]
    public class StageInfo
    {
        public CUSTOMERSORT[] customerSorts;    //이번 스테이지에서 출력될 손님 종류들
        public PRODUCTSORT[] productsorts;          //이번 스테이지에서 출력될 상품 종류들

        public float limitTime = 60;    //이번 스테이지의 제한시간
        /// <summary>
        /// A value of 0 turns the stage into the endless high-score stage.
        /// </summary>
        public int targetCusNumber = 10;  //이번 스테이지에서 처리해야 할 손님 수

        /// <summary>
        /// Index i holds the weight for showing i + 1 products; Choose reads these weights.
        /// </summary>
        public float[] productNumberRates = new float[3];
    }
    [Serializable]
    public class CoinInfo
    {
        /// <summary>
        /// DoSubmitCoin looks entries up by COINSORT value, so coinInfos must follow that enum's
        /// order; price is what one click adds.
        /// </summary>
        public COINSORT sort;
        public int price;
        public Sprite onBoardSpr;
    }
    [Serializable]
    public class CustomerInfo   //손님 종류 정보 클래스
    {
        /// <summary>
        /// GetTolerTime draws uniformly between these bounds, and the float overload of
        /// Random.Range includes both of them.
        /// </summary>
        public float minTolerTime;
        public float maxTolerTime;
        public Sprite sprite;

        public float GetTolerTime()
        {
            return UnityEngine.Random.Range(minTolerTime, maxTolerTime);
        }
    }
    [Serializable]
    public class ProductInfo   //상품 종류 정보 클래스
    {
        public PRODUCTSORT sort;
        public int price;
        public Sprite sprite;
    }
}
