/*
 * Runs one round of a slingshot game, and keeps the run going across scene reloads. On each load,
 * InitGame reads the mode from GameManager and picks a pool of stage entries: normal, hard, or an
 * infinite pool chosen by progress. It also sets the ball count, gold preview and UI, then
 * LoadStage spawns the stage prefab and puts its wind into Physics.gravity.x. GameOver spends a
 * ball, then retries through Next or opens the fail or continue popups. Result hands Clear to
 * clearAction, which pays gold and medals or moves an infinite run on through NextStage.
 * NextStage, continues and Restart all reload the scene. The new scene's copy passes its
 * references to the surviving Instance and runs InitGame again, so counters, pool and order carry
 * over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;

public class StageManager : MonoBehaviour
{
    /// <summary>
    /// Stops GameOver from running twice in one attempt. InitGame clears it, and Next clears it
    /// again 0.3 s after a retry.
    /// </summary>
    [HideInInspector]
    public bool isGameOver = false;
    public bool m_originInspector = false;
    /// <summary>
    /// Level filter for the first infinite pool, used only while sortStages is null. The top range
    /// sets it to LEVEL_3 and Restart puts it back to LEVEL_1.
    /// </summary>
    public StageLevel stageLevel;
    public List<StageInfo> stages;
    /// <summary>
    /// Pool used as it stands in hard mode, where stageIndex is the chosen theme index.
    /// </summary>
    public List<StageInfo> hardStages;
    /// <summary>
    /// When GameManager exists, InitGame overwrites this flag and isHard from its gameMode, so the
    /// inspector values only count without one.
    /// </summary>
    public bool isInfinite = false;
    public bool isHard = false;
    public Transform shooter;
    public Stage3dUI ui3D;
    public StageUI ui = new StageUI();
    /// <summary>
    /// Number of infinite rounds per step of wind growth in RandomWind. It is an integer divisor
    /// there, so it must not be zero.
    /// </summary>
    public int WindRateUpLevel = 5;
    /// <summary>
    /// Set while InitGame builds the round. Infinite mode clears it at once, other modes through a
    /// 2 second DOTween sequence.
    /// </summary>
    public bool m_isPause = false;
    public Animation m_ballAnim;
    public GameObject m_parCoinObject;
    public GameObject m_rankList;
    public bool m_isSwitching = true;
    /// <summary>
    /// Set by both continue paths before the reload. The next InitGame then keeps the current pool,
    /// so the same stage comes back with restored balls, and clears the flag.
    /// </summary>
    public bool m_isContinue = false;
    /// <summary>
    /// Set once an ad continue is taken and cleared only by Restart. While set, the ads button is
    /// hidden on both continue popups.
    /// </summary>
    private bool m_isClickedAds = false;
    /// <summary>
    /// Thresholds on InfiniteCount. The number of entries strictly below InfiniteCount picks the
    /// pool; with {5, 15, 30} and InfiniteCount 16 that number is 2.
    /// </summary>
    public int[] m_infiniteLevelRange;
    /// <summary>
    /// Skill taken from GameManager. WeakWind moves each wind value one unit toward zero in
    /// SetWind.
    /// </summary>
    public Skill usedSkill = Skill.None;
    /// <summary>
    /// When set, GameOverAction runs as the callback of this effect rather than at once.
    /// </summary>
    public AnimationCallback GameOverEffect;
    public Light light;
    /// <summary>
    /// Shadow mode applied when shadows are switched on. Switching off always uses
    /// LightShadows.None.
    /// </summary>
    public LightShadows shadowType = LightShadows.Hard;

    #region action
    /// <summary>
    /// Hooks for other components, all checked for null before being called.
    /// </summary>
    public static Action startAction;
    public static Action nextAction;
    public static Action failAction;
    /// <summary>
    /// Gets Clear as its argument, so the listener decides when the clear screen runs. With no
    /// listener, Result never reaches Clear.
    /// </summary>
    public static Action<Action> clearAction; 
    #endregion

    #region private member
    /// <summary>
    /// Range count last applied to the infinite pool, so each range rebuilds the pool once. Restart
    /// sets it to 0.
    /// </summary>
    private int m_changedLevel;
    /// <summary>
    /// Rounds cleared in the current infinite run, shown as this value plus one. NextStage raises
    /// it in every mode.
    /// </summary>
    public int InfiniteCount = 0;
    private int loopCount = 0;
    /// <summary>
    /// Starts at -1. In normal and hard mode it comes from GameManager's selection. In infinite
    /// mode it is a slot in infiniteIndex, set to 0 by ShuffleStage and raised by NextStage.
    /// </summary>
    private int stageIndex = -1;
    /// <summary>
    /// Balls per stage. hitCount below counts what is left: GameOver takes one, and AddBall adds
    /// one up to this cap.
    /// </summary>
    public int hitMaxCount = 5;
    private int hitCount = 5;
    /// <summary>
    /// Maps stageIndex to an index in sortStages. It is in order in normal and hard mode and
    /// shuffled in infinite mode. Every stage lookup goes through it, so its length must match
    /// sortStages.Count.
    /// </summary>
    private int[] infiniteIndex;
    /// <summary>
    /// Prefab instance of the current stage, destroyed before the next one is spawned.
    /// </summary>
    private GameObject loadedStage;
    /// <summary>
    /// Current stage pool. Null until the first InitGame and after Restart, and kept by the
    /// surviving singleton between reloads.
    /// </summary>
    private List<StageInfo> sortStages;
    private bool isFollowCamera = true;

    private float m_timeScale; 
    #endregion

    /// <summary>
    /// Clip names looked up under Resources "Sounds/background/".
    /// </summary>
    public string m_soundNormal;
    public string m_soundInfinite;

    #region singleton
    /// <summary>
    /// The surviving manager. Scene objects reach it here, and only one copy lives across loads.
    /// </summary>
    public static StageManager Instance;
    /// <summary>
    /// The first instance is kept through scene loads. Any later one is the copy made by a reload:
    /// it hands over its scene-bound references, restarts the round on the kept instance, and
    /// destroys itself. That lets counters and the stage order survive while pointing at the new
    /// scene's objects.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            if (Instance != this)
            {
                Instance.shooter = shooter;
                Instance.ui3D = ui3D;
                Instance.ui = ui;
                Instance.stages = stages;
                Instance.light = light;
                Instance.GameOverEffect = GameOverEffect;
                Instance.m_ballAnim = m_ballAnim;
                Instance.m_parCoinObject = m_parCoinObject;
                Instance.m_rankList = m_rankList;

                Instance.InitGame();
                Destroy(this.gameObject);
            }
        }
    } 
    /// <summary>
    /// Destroying the copy in Awake leaves the shared state alone, because only the registered
    /// instance clears the singleton and the order array.
    /// </summary>
    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
            infiniteIndex = null;
        }
    }
    #endregion 

    /// <summary>
    /// Editor reset. It gives a fresh UI holder with three empty hole-mark slots.
    /// </summary>
    void Reset()
    {
        ui = new StageUI();
        ui.holeMarks = new RectTransform[3];
    }

    void Start()
    {
        // Starts from a full count before the first InitGame. Later rounds start through Awake on
        // the scene copy instead.
        hitCount = hitMaxCount;

        InitGame();

        //튜토리얼
        if (PlayerPrefs.GetInt("IsDoneTutorial", 0) == 0)
        {
            // The tutorial shows on the first launch only. The flag is saved at once, so a crash
            // mid-tutorial still counts as seen.
            ui.tutorialParent.SetActive(true);
            PlayerPrefs.SetInt("IsDoneTutorial", 1);
            PlayerPrefs.Save();
        }
    }

    public int GetHitCount()
    {
        return hitCount;
    }

    public void OnPause()
    {
        // Freezes scaled time. OnClosePause always sets it back to 1, not to a saved value.
        Time.timeScale = 0;
    }

    public void OnClosePause()
    {
        Time.timeScale = 1;
    }

    private void LogAnalyticsForHardStage(int themeIndex, string type)
    {
        if (GoogleAnalyticsV4.getInstance() != null)
        {
            GoogleAnalyticsV4.getInstance().LogScreen("Hard Scene");
            GoogleAnalyticsV4.getInstance().LogEvent("Event", string.Format("Hard Theme {0}", type), string.Format("{0:0000}", themeIndex), 0);
            GoogleAnalyticsV4.getInstance().DispatchHits();
        }
    }

    private void LogAnalyticsForStage(int index, string type)
    {
        if (GoogleAnalyticsV4.getInstance() != null)
        {
            GoogleAnalyticsV4.getInstance().LogScreen("Game Scene");
            GoogleAnalyticsV4.getInstance().LogEvent("Event", string.Format("Stage {0}", type), string.Format("{0:0000}", index), 0);
            GoogleAnalyticsV4.getInstance().DispatchHits();
        }
    }

    private void LogAnalyticsForInfinite(int index, string type)
    {
        if (GoogleAnalyticsV4.getInstance() != null)
        {
            GoogleAnalyticsV4.getInstance().LogScreen("Infinite Scene");
            GoogleAnalyticsV4.getInstance().LogEvent("Event", string.Format("Infinite {0}", type), string.Format("{0:0000}", index), 0);
            GoogleAnalyticsV4.getInstance().DispatchHits();
        }
    }

    public void LogAnalyticsForButton(string name)
    {
        if(GoogleAnalyticsV4.getInstance() != null)
        {
            GoogleAnalyticsV4.getInstance().LogEvent("ClickButton", name, "ClickedBtn", 0);
        }
    }

    public void InitGame()
    {
        // Stays set until the unpause step below, whatever the mode.
        m_isPause = true;


        #region add skill count
        int skillCount = 0;

        //equipping skill count check
        int HeadIndex = Static.s_itemHead.FindIndex(x => x.m_index == Static.s_headIndex);
        // FindIndex gives -1 when the equipped index is not in the list, so that slot adds no
        // levels.
        if (HeadIndex >= 0)
        {
            skillCount += Static.s_itemHead[HeadIndex].m_level;
        }

        int BodyIndex = Static.s_itemBody.FindIndex(x => x.m_index == Static.s_bodyIndex);
        if (BodyIndex >= 0)
        {
            skillCount += Static.s_itemBody[BodyIndex].m_level;
        }

        int StickIndex = Static.s_itemStick.FindIndex(x => x.m_index == Static.s_stickIndex);
        if (StickIndex >= 0)
        {
            skillCount += Static.s_itemStick[StickIndex].m_level;
        }

        // Levels of all equipped items add to the slingshot's steps. A level-2 head and a level-1
        // stick add 3.
        shooter.GetComponent<SlingShot>().steps += skillCount;
        #endregion

        #region set play data
        bool isFirstClear = false;
        if (ui.goldText != null)
        {
            ui.goldText.text = Static.s_goldCount.ToString("N0");
        }

        if (GameManager.Instance != null)
        {
            // Mode flags and skill come from GameManager only when it exists. Without it the
            // inspector flags stand, and a non-infinite game starts at stage 0.
            isInfinite = GameManager.Instance.gameMode == GameMode.INFINITE;
            isHard = GameManager.Instance.gameMode == GameMode.HARD;
            usedSkill = GameManager.Instance.GetSkill();

            if (isInfinite)
            {
                // The clip changes only when its name differs from the mode's track, so music
                // keeps playing across reloads in the same mode. The AudioSource must already hold
                // a clip.
                if (!GetComponent<AudioSource>().clip.name.CompareTo(m_soundInfinite).Equals(0))
                {
                    GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sounds/background/" + m_soundInfinite);
                    GetComponent<AudioSource>().Play();
                }
            }
            else
            {
                if (!GetComponent<AudioSource>().clip.name.CompareTo(m_soundNormal).Equals(0))
                {
                    GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sounds/background/" + m_soundNormal);
                    GetComponent<AudioSource>().Play();
                }

                if (isHard)
                {
                    stageIndex = GameManager.Instance.selectedHellStage;
                    LogAnalyticsForHardStage(stageIndex + 1, "Try");

                    if (ui.stageInfoText != null)
                    {
                        // Hard stages are labelled (theme + 1) * 20 + 0.5, so theme 0 shows
                        // "20.5".
                        ui.stageInfoText.text = string.Format("<color=white><size=40>{0}</size></color> Stage", (stageIndex + 1) * 20 + 0.5f);
                    }
                }
                else // normal
                {
                    stageIndex = GameManager.Instance.selectedStage;
                    LogAnalyticsForStage(stageIndex + 1, "Try");

                    if (ui.stageInfoText != null)
                    {
                        ui.stageInfoText.text = string.Format("<color=white><size=40>{0}</size></color> Stage", stageIndex + 1);
                    }
                }

                // All hole flags go back to the first sprite. CheckFlag swaps them as holes are
                // made.
                for (int i = 0; i < ui.stageFlags.Length; ++i)
                {
                    ui.stageFlags[i].sprite = ui.flagImages[0];
                }
            }

            ShadowSwitch(Static.s_isShadow);
        }
        else
        { 
            if (!isInfinite)
            {
                stageIndex = 0;
            } 
        } 

        // Infinite rounds unpause at once. Other modes wait 2 seconds on the DOTween sequence.
        if (isInfinite)
        {
            m_isPause = false;
        }
        else
        {
            Sequence mySequence = DOTween.Sequence();
            mySequence.AppendInterval(2f);
            mySequence.AppendCallback(() => m_isPause = false);
        }

        if (sortStages == null)
        {
            // The pool is built once per run. isFirstClear marks a new pool, so the order array is
            // rebuilt for it below.
            if (isInfinite)
            {
                sortStages = stages.FindAll(a => a.stageLevel == stageLevel);
                isFirstClear = true;
            }
            else if (isHard)
            {
                sortStages = hardStages;
            }
            else
            {
                sortStages = stages;
            }
        }
        else
        {
            if (isInfinite)
            {
                // A continue keeps the pool and stageIndex as they are, so the failed stage is
                // loaded again.
                if (!m_isContinue)
                {
                    // 현재 레벨범위를 카운트로 확인한다.
                    int currentRange = 0;
                    // Counts the thresholds already passed. With {5, 15, 30}, InfiniteCount 16
                    // gives 2 and InfiniteCount 5 gives 0. A count of 0 never matches below, so
                    // the starting pool stays.
                    for (int i = 0; i < m_infiniteLevelRange.Length; i++)
                    {
                        if (m_infiniteLevelRange[i] < InfiniteCount)
                        {
                            ++currentRange;
                        }
                    }

                    if (currentRange == 1 && currentRange != m_changedLevel)
                    {
                        // Clear empties the old list before the reference is replaced. This
                        // matters while the old list is still the stages field assigned in the
                        // normal branch above.
                        sortStages.Clear();
                        // Range 1 uses LEVEL_1 and LEVEL_2 entries together.
                        sortStages = stages.FindAll(a => a.stageLevel == StageLevel.LEVEL_1);

                        List<StageInfo> _Temp = stages.FindAll(a => a.stageLevel == StageLevel.LEVEL_2);
                        if (_Temp != null && _Temp.Count > 0)
                        {
                            sortStages.AddRange(_Temp);
                        }

                        _Temp = null;

                        isFirstClear = true;
                        m_changedLevel = currentRange;

                    }
                    else if (currentRange == 2 && currentRange != m_changedLevel)
                    {
                        sortStages.Clear();
                        // Range 2 uses LEVEL_2 entries only.
                        sortStages = stages.FindAll(a => a.stageLevel == StageLevel.LEVEL_2);

                        isFirstClear = true;
                        m_changedLevel = currentRange;
                    }
                    else if (currentRange == 3 && currentRange != m_changedLevel)
                    {
                        sortStages.Clear();
                        // Range 3 uses LEVEL_2 and LEVEL_3 entries together.
                        sortStages = stages.FindAll(a => a.stageLevel == StageLevel.LEVEL_2);

                        List<StageInfo> _Temp = stages.FindAll(a => a.stageLevel == StageLevel.LEVEL_3);
                        if (_Temp != null && _Temp.Count > 0)
                        {
                            sortStages.AddRange(_Temp);
                        }

                        _Temp = null;

                        isFirstClear = true;
                        m_changedLevel = currentRange;
                    }
                    else if (currentRange > 3 && currentRange != m_changedLevel)
                    {
                        // Past the last listed range only LEVEL_3 entries are used, and stageLevel
                        // follows so the field matches the pool.
                        stageLevel = StageLevel.LEVEL_3;
                        sortStages.Clear();
                        sortStages = stages.FindAll(a => a.stageLevel == StageLevel.LEVEL_3);

                        isFirstClear = true;
                        m_changedLevel = currentRange;
                    }
                }
            }
        }

        if (isFirstClear || infiniteIndex == null)
        {
            // Rebuilds the order as 0..Count-1 when the pool is new or on first use. In infinite
            // mode it is then shuffled, and ShuffleStage also sets stageIndex back to 0.
            infiniteIndex = new int[sortStages.Count];
            for (int i = 0; i < sortStages.Count; ++i)
            {
                infiniteIndex[i] = i;
            }

            if (isInfinite)
            {
                ShuffleStage();
            }
        }
        else if (isInfinite && stageIndex >= sortStages.Count)
        {
            // The pool is used up: it is shuffled again and play goes on from its first slot.
            ShuffleStage();
        }

        if (!isInfinite)
        {
            // Normal and hard stages start from a full count. SetInitBall below may lower it to
            // the lives the player has.
            hitCount = hitMaxCount;
        }

        if (ui.roundInfoText != null)
            ui.roundInfoText.gameObject.SetActive(isInfinite);

        if (ui.stageInfo != null)
            ui.stageInfo.SetActive(!isInfinite);

        if (isInfinite)
        {
            // The round and best record are shown plus one because both counts start at zero.
            if (ui.roundInfoText != null)
                ui.roundInfoText.text = "<color=#B2E8FFFF><size=50>" + (InfiniteCount + 1).ToString("N0") + "</size></color>Round\nBEST <color=#FF9B9BFF>" + (Static.s_infiniteCount + 1).ToString("N0") + "</color>";

            StartInfiniteScene();
        }
        else
        {
            StartStageScene();
        }

        // Lets GameOver act again for the new attempt.
        isGameOver = false;

        if (LifeTimer.Instance != null)
        {
            LifeTimer.Instance.OnInit();
        }

        if (ui.balls != null)
        {
            ui.balls.SetBallBg(isInfinite);
        }

        if (isInfinite)
        {
            // An ad continue gives back three balls and keeps the flags as they are for later
            // continues.
            if (m_isContinue && m_isClickedAds)
            {
                hitCount = 3;       // 최대 라이프 수.

                SetInfiniteBall();

                m_isContinue = false;
            }
            else if (InfiniteCount > 0)
            {
                if (m_isContinue)
                {
                    hitCount = 3;       // 최대 라이프 수.

                    SetInfiniteBall();

                    m_isContinue = false;
                }
                else
                {
                    SetInfiniteBall();
                }
            }
            else
            {
                if (m_isContinue)
                {
                    hitCount = 3;       // 최대 라이프 수.

                    SetInfiniteBall();

                    m_isContinue = false;
                }
                else
                {
                    // A new run (InfiniteCount 0, no continue) gets three balls, resets the
                    // continue price to its first value and logs round 1.
                    hitCount = 3;

                    Static.s_infiniteNeedGold = Static.s_infiniteNeedFirstGold;

                    SetInfiniteBall();

                    LogAnalyticsForInfinite(1, "Try");
                }
            }
        }
        else
        {
            SetInitBall();
        }

        if (!isInfinite)
        {
            if (GameManager.Instance != null)
            {
                // Gold preview. gain = stage / 10 + 1, or (theme + 1) * 2 in hard mode; gold =
                // gain * 5 - playCount * gain - balls used * gain, floored at 0. Stage 12 with one
                // earlier play and no balls used gives 2 * 5 - 2 - 0 = 8. This runs after
                // SetInitBall because it reads hitCount.
                int gainStageCount = GameManager.Instance.selectedStage / 10 + 1;
                int playCount = Static.s_mapData[GameManager.Instance.selectedStage].GetPlayCount();

                if (isHard)
                {
                    gainStageCount = (GameManager.Instance.selectedHellStage + 1) * 2;
                    playCount = Static.s_themeOpenData[GameManager.Instance.selectedHellStage].GetPlayCount();
                }

                int goldCount = gainStageCount * 5 - playCount * gainStageCount;
                goldCount -= (Instance.hitMaxCount - Instance.GetHitCount()) * gainStageCount;

                if (goldCount <= 0)
                {
                    goldCount = 0;
                }

                SetInitGainGold(goldCount);
            }
        }
        else
        {
            // Infinite mode never shows a per-stage gold reward.
            ui.gainGoldText.transform.parent.gameObject.SetActive(false);
            ui.gainGoldBg.SetActive(false);
        }
        #endregion 

        // Runs last, so the pool, order and stageIndex are set before the prefab is picked.
        LoadStage();
    }

    /// <summary>
    /// A reward of zero hides the panel. GameOver calls this again after each miss, so the panel
    /// goes away once the reward hits 0.
    /// </summary>
    void SetInitGainGold(int goldCount)
    {
        if (goldCount > 0)
        {
            ui.gainGoldText.text = goldCount.ToString("N0");
        }
        else
        {
            ui.gainGoldText.transform.parent.gameObject.SetActive(false);
            ui.gainGoldBg.SetActive(false);
        }
    }

    /// <summary>
    /// Only acts when both the ball UI and its animation exist; otherwise hitCount stays full.
    /// lifeCount is the lives beyond a full set. With 3 lives and hitMaxCount 5 it is -2, so the
    /// stage gets 3 balls. With 12 lives it gets 5. With no lives left the store is refilled to 5
    /// first.
    /// </summary>
    void SetInitBall()
    {
        if (ui.balls != null)
        {
            int lifeCount = Static.s_lifeCount - hitMaxCount;

            if (m_ballAnim)
            {
                if (lifeCount <= 0)
                {
                    if (Static.s_lifeCount <= 0)
                    {
                        Static.s_lifeCount = 5;
                    }

                    LifeTimer.Instance.OnSetText(Static.s_lifeCount);
                    // Started by name, so the coroutine method names must stay as they are.
                    StartCoroutine("BallReduceCount", Static.s_lifeCount);
                    lifeCount = Static.s_lifeCount;
                    hitCount = Static.s_lifeCount;
                }
                else
                {
                    LifeTimer.Instance.OnSetText(Static.s_lifeCount);
                    StartCoroutine("BallReduceCount", hitMaxCount);
                    hitCount = hitMaxCount;
                    lifeCount = hitMaxCount;
                }

                m_ballAnim.gameObject.SetActive(true);
                StartCoroutine("BallAnimation", lifeCount);
            }
        }
    }

    void SetInitInfiniteBall()
    {
        if (m_ballAnim)
        {
            LifeTimer.Instance.OnSetText(Static.s_lifeCount - hitCount);

            ui.balls.SetBallCount(hitCount, false);

            if (LifeTimer.Instance.m_parentObject)
            {
                LifeTimer.Instance.m_parentObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Places the first three ball icons 40 units apart at x = -40, 0 and 40, so the UI needs at
    /// least three of them. The life timer panel is hidden because infinite mode does not use
    /// lives.
    /// </summary>
    void SetInfiniteBall()
    {
        for (int i = 0; i < 3; ++i)
        {
            ui.balls.balls[i].GetComponent<RectTransform>().anchoredPosition = new Vector3(-40 + 40 * i, 0, 0);
        }
        ui.balls.SetBallCount(hitCount, false);

        if (LifeTimer.Instance.m_parentObject)
        {
            LifeTimer.Instance.m_parentObject.SetActive(false);
        }
    }

    /// <summary>
    /// After half a second, lowers the shown life count by one every third of a second, stopping at
    /// 0. A count of 5 takes about 2.2 s.
    /// </summary>
    IEnumerator BallReduceCount(int count)
    {
        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < count; ++i)
        {
            int LifeCount = LifeTimer.Instance.OnGetBallCount() - 1;
            if (LifeCount <= 0)
            {
                LifeCount = 0;
            }

            LifeTimer.Instance.OnSetText(LifeCount);
            // Kills any running tween on the text first, so punches do not pile up.
            LifeTimer.Instance.m_ballCountText.transform.DOKill();
            LifeTimer.Instance.m_ballCountText.transform.DOPunchScale(new Vector3(0.15f, 0.15f, 0.15f), 0.2f, 10);

            yield return new WaitForSeconds(0.33333f);
        }

        if (isInfinite)
        {
            if (LifeTimer.Instance.m_parentObject)
            {
                LifeTimer.Instance.m_parentObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Plays the clip named after the count (3 plays "Ball_3"), so a clip must exist for each count
    /// SetInitBall can give. It waits until the clip ends before showing the icons and hiding the
    /// animation.
    /// </summary>
    IEnumerator BallAnimation(int lifeCount)
    {
        if (m_ballAnim != null)
        {
            string clipName = string.Format("Ball_{0}", lifeCount);
            m_ballAnim.Play(clipName);

            while (m_ballAnim.isPlaying)
            {
                yield return null;
            }

            ui.balls.SetBallCount(lifeCount, false);
            m_ballAnim.gameObject.SetActive(false);
        }
    }

    void LoadStage()
    {
        if (loadedStage != null)
        {
            Destroy(loadedStage);
        }
        // Needs a pool and a stageIndex inside it. The entry is always reached through
        // infiniteIndex.
        if (sortStages != null && sortStages.Count > stageIndex)	// 스테이지를 로드할 때마다 체크
		{
            //무한
			if (isInfinite && (sortStages[infiniteIndex[stageIndex]].limitWind != WindLimit.WIND_FIXED) && InfiniteCount > 10)
			{
				// After round 10 of an infinite run, wind is rolled again unless the stage fixes
				// it. The new value is written into the shared StageInfo object itself, so the
				// entry in stages changes too and SetWind reads it below.
				if(sortStages[infiniteIndex[stageIndex]].limitWind == WindLimit.NO_WIND)
				{
					sortStages[infiniteIndex[stageIndex]].wind = 0;
                }
                else
                {
                    sortStages[infiniteIndex[stageIndex]].wind = RandomWind((int)sortStages[infiniteIndex[stageIndex]].limitWind);
                }
			}

            // The prefab is loaded from Resources by the entry's prefabName, so it must live in a
            // Resources folder.
            loadedStage = Instantiate(Resources.Load(sortStages[infiniteIndex[stageIndex]].prefabName, typeof(GameObject))) as GameObject;

            HoleManager holeManager = loadedStage.GetComponent<HoleManager>();
            if (holeManager != null)
            {
                holeManager.SetShooter(isInfinite, shooter, sortStages[infiniteIndex[stageIndex]].wind, ui == null ? null : ui.holeMarks);
            }

            // Wind goes into gravity before the stage number is placed.
            SetWind(true);
            SetStage();
        }
    }

    public void ShadowSwitch(bool isOn)
    {
        if (light != null)
        {
            if (isOn)
            {
                light.shadows = shadowType;
            }
            else
            {
                light.shadows = LightShadows.None;
            }
        }
    }

    /// <summary>
    /// Swaps each slot with a random slot in [0, Count), since the integer Range leaves out its
    /// maximum. It then starts the round from slot 0. infiniteIndex must be at least Count long.
    /// </summary>
    void ShuffleStage()
    {
        if (sortStages != null)
        {
            if (sortStages.Count > 0)
            {
                int max = sortStages.Count;
                for (int i = 0; i < max; ++i)
                {
                    int next = UnityEngine.Random.Range(0, max);

                    int swapCache = infiniteIndex[i];
                    infiniteIndex[i] = infiniteIndex[next];
                    infiniteIndex[next] = swapCache;
                }

                stageIndex = 0;
            }
        }
    }

    /// <summary>
    /// Does nothing until a stage is loaded. After that it runs the hole animation, startAction,
    /// and hides the replay button.
    /// </summary>
    public void GameStart()
    {
        if (loadedStage != null)
        {
            HoleManager holeManager = loadedStage.GetComponent<HoleManager>();
            if (holeManager != null)
            {
                holeManager.PlayHoleAnimation();
            }

            if (startAction != null)
            {
                startAction();
            }

            HideReplayButton();
        }
    }

    public void SetStage()
    {
        if (loadedStage != null)
        {
            if (ui3D != null)
            {
                if (!isInfinite)
                {
                    // Normal and hard stages show stageIndex + 1. Infinite shows the round number.
                    ui3D.SetStageNumber(stageIndex + 1);
                }
                else
                {
                    ui3D.SetStageNumber(InfiniteCount + 1);
                }

                HoleManager holeManager = loadedStage.GetComponent<HoleManager>();
                if (holeManager != null)
                {
                    ui3D.SetNumberPosition(holeManager.GetStageNumberPosition());
                }
                else
                {
                    // Stages without a HoleManager put the number at the world origin.
                    ui3D.SetNumberPosition(Vector3.zero);
                }
            }
        }
    }

    /// <summary>
    /// With no pool, or an index past its end, gravity's horizontal part goes to 0.
    /// </summary>
    public void SetWind(bool ChangeUI = true)
    {
        if (sortStages != null)
        {
            if (sortStages.Count > stageIndex)
            {
                SetWind(sortStages[infiniteIndex[stageIndex]].wind, ChangeUI);
            }
            else
            {
                WindZero();
            }
        }
        else
        {
            WindZero();
        }
    }

    /// <summary>
    /// Wind is the x part of Physics.gravity, and y and z are kept. With WeakWind, RandomWind's
    /// values 3, 2, 1 become 2, 1, 0, and -3 becomes -2.
    /// </summary>
    public void SetWind(float windValue, bool ChangeUI = true)
    {
        Vector3 temp = Physics.gravity;

        if (usedSkill == Skill.WeakWind)
        {
            if (windValue < 0f)
                windValue += 1;
            else if (windValue > 0f)
                windValue -= 1;

        }
        temp.x = windValue;
        Physics.gravity = temp;
    }

    public float RandomWind(int WindType)
    {
        int Random = RandomNumber(100);
        // The local Random hides the type alias, which is why the sign roll below names
        // UnityEngine.Random in full.
        int Up = (InfiniteCount / WindRateUpLevel);

        // Calm-wind threshold starts at 80 of 100 and drops by 5 per Up step. The reduction stops
        // at 50, so Up 10 and later give 30. Example: InfiniteCount 12 with WindRateUpLevel 5
        // gives Up 2 and a threshold of 70.
        if (Random < 80 - (5 * Up > 50 ? 50 : 5 * Up))
        {
            return 0;
        }

        // Weights grow with Up: 3 per step for the first bucket, 2 for the second, 1 for the
        // third. WindType cuts buckets from the end, and the value index is shifted by WindType.
        // So type 1 gives 2 or 1 with weights 10 + 3Up and 30 + 2Up, and type 2 gives 1 only. A
        // WindType of 3 or more skips both loops and returns 0.
        float[] WindValue = new float[] { 3.0f, 2.0f, 1.0f };
        int[] WindRate = new int[] { 10, 30, 60 };
        int Max = 0;
        for (int i = 0; i < WindRate.Length - WindType; i++)
        {
            if (i == 0)
            {
                WindRate[i] += 3 * Up;
            }
            else if (i == 1)
            {
                WindRate[i] += 2 * Up;
            }
            else
            {
                WindRate[i] += 1 * Up;
            }
            Max += WindRate[i];
        }
        // The draw runs 1..Max and is compared with "<". With Up 0 and type 0, draws 1–9 give 3,
        // 10–39 give 2, 40–99 give 1, and 100 reaches the final return 0.
        Random = RandomNumber(Max);

        int Count = 0;
        for (int i = 0; i < WindRate.Length - WindType; i++)
        {
            Count += WindRate[i];
            if (Random < Count)
            {
                // Range(0, 2) gives 0 or 1, so each side is equally likely.
                return WindValue[WindType + i] * (UnityEngine.Random.Range(0, 2) != 0 ? 1 : -1);
            }
        }

        return 0;
    }

    int RandomNumber(int Count)
    {
        // Result lies in 1..Count, not 0..Count-1. Each draw is a fresh random number, so two draws
        // in the same instant are independent.
        return UnityEngine.Random.Range(1, Count + 1);
    }

    public void WindZero()
    {
        Vector3 temp = Physics.gravity;
        // Clears only the horizontal part of gravity.
        temp.x = 0;
        Physics.gravity = temp;
    }

    /// <summary>
    /// Retries the same stage. isGameOver stays set for 0.3 s, so a second miss in that time is
    /// ignored.
    /// </summary>
    public void Next()
    {
        if (nextAction != null)
        {
            nextAction();
        }
        HideReplayButton();

        DOVirtual.DelayedCall(0.3f, () => isGameOver = false);
    }

    public void Result()
    {
        if (clearAction != null)
        {
            clearAction(Clear);
            HideReplayButton();
        }
    }

    void Clear()
    {
        // Stage modes show a medal from the balls left: hitCount - 1 capped at 2. Five left gives
        // medal 2, two left gives 1, none shows no medal. Infinite mode goes straight to
        // NextStage.
        if (!isInfinite && ui.clearUI != null)
        {
            for (int i = 0; i < ui.clearUI.m_medals.Length; ++i)
            {
                ui.clearUI.m_medals[i].SetActive(false);
            }
            int medalIndex = (hitCount - 1);
            if (hitCount - 1 >= 0)
            {
                if (hitCount - 1 > 2)
                {
                    medalIndex = 2;
                }
                ui.clearUI.m_medals[medalIndex].SetActive(true);
            }

            if (GameManager.Instance)
            {
                if (isHard)
                {
                    if (Static.s_themeOpenData.Count > GameManager.Instance.selectedHellStage)
                    {
                        int playCount = Static.s_themeOpenData[GameManager.Instance.selectedHellStage].GetPlayCount();
                        // A medal index of -1 means the stage has never been cleared, so this
                        // clear is logged as the first.
                        if (Static.s_themeOpenData[GameManager.Instance.selectedHellStage].GetMedalIndex() == -1)
                        {
                            LogAnalyticsForHardStage(GameManager.Instance.selectedHellStage + 1, "First Clear");
                        }
                        else
                        {
                            LogAnalyticsForHardStage(GameManager.Instance.selectedHellStage + 1, "Clear");
                        }

                        int beforeMedalIndex = Static.s_themeOpenData[GameManager.Instance.selectedHellStage].GetMedalIndex();

                        int gainStageCount = (GameManager.Instance.selectedHellStage + 1) * 2;
                        // Same reward formula as the preview, paid with playCount before it is
                        // raised. The stored medal keeps the better of the old and new one.
                        int goldCount = gainStageCount * 5 - playCount * gainStageCount;
                        goldCount -= (Instance.hitMaxCount - Instance.GetHitCount()) * gainStageCount;
                        if (goldCount <= 0)
                        {
                            goldCount = 0;
                        }

                        ui.clearUI.SetGoldText(goldCount);
                        Static.s_goldCount += goldCount;

                        ++playCount;
                        if (beforeMedalIndex > medalIndex)
                        {
                            medalIndex = beforeMedalIndex;
                        }
                        Static.s_themeOpenData[GameManager.Instance.selectedHellStage].SetData(true, medalIndex, playCount, true, false, false);
                        Static.SaveThemeOpenData();
                    }
                    Static.SaveUserData();

                    ui.clearUI.SetLevelText((GameManager.Instance.selectedHellStage + 1) * 20 + 0.5f);
                    ui.clearUI.Show();
                }
                else // normal
                {
                    // Because of ">=", clearing the highest stage again also sends its score.
                    if (GameManager.Instance.selectedStage + 1 >= Static.s_highLevel)
                    {
                        Static.s_highLevel = GameManager.Instance.selectedStage + 1;

                        if (Facebook.Unity.FB.IsLoggedIn)
                        {
                            FBManager.SetScore(Static.s_highLevel);
                        }
                    }

                    if (Static.s_mapData.Count > GameManager.Instance.selectedStage)
                    {
                        int playCount = Static.s_mapData[GameManager.Instance.selectedStage].GetPlayCount();
                        if (Static.s_mapData[GameManager.Instance.selectedStage].GetMedalIndex() == -1)
                        {
                            LogAnalyticsForStage(GameManager.Instance.selectedStage + 1, "First Clear"); 
                        }
                        else
                        {
                            LogAnalyticsForStage(GameManager.Instance.selectedStage + 1, "Clear");
                        }

                        int beforeMedalIndex = Static.s_mapData[GameManager.Instance.selectedStage].GetMedalIndex();

                        int gainStageCount = GameManager.Instance.selectedStage / 10 + 1;
                        int goldCount = gainStageCount * 5 - playCount * gainStageCount;
                        goldCount -= (Instance.hitMaxCount - Instance.GetHitCount()) * gainStageCount; 
                        if (goldCount <= 0)
                        {
                            goldCount = 0;
                        }

                        ui.clearUI.SetGoldText(goldCount);
                        Static.s_goldCount += goldCount;

                        if (beforeMedalIndex > medalIndex)
                        {
                            medalIndex = beforeMedalIndex;
                        }

                        ++playCount;
                        Static.s_mapData[GameManager.Instance.selectedStage].SetData(true, medalIndex, playCount);

                        // Stages come in blocks of 20, each with one achievement. Stage 27 checks
                        // stages 20–39 and reports achievement 1 at 100% once all have medal 2.
                        // s_mapData must hold the whole block.
                        if (Static.s_achieveIds.Count > GameManager.Instance.selectedStage / 20)
                        {
                            bool isSucess = true;
                            for (int i = (GameManager.Instance.selectedStage / 20) * 20; i < ((GameManager.Instance.selectedStage / 20 + 1) * 20); ++i)
                            {
                                if (Static.s_mapData[i].GetMedalIndex() < 2)
                                {
                                    isSucess = false;
                                    break;
                                }
                            }

                            if (isSucess)
                            {
                                Social.ReportProgress(Static.s_achieveIds[GameManager.Instance.selectedStage / 20], 100.0f, (bool success) => { });
                            }
                        }
                    }

                    Static.SaveStageData();
                    Static.SaveUserData();

                    ui.clearUI.SetLevelText(GameManager.Instance.selectedStage + 1);
                }

                ui.clearUI.Show();
            }
        }
        else
        {
            NextStage();
        }
    }

    public void GameOver()
    {
        if (isGameOver)
        {
            return;
        }
        // The flag is set before anything else, so callbacks fired below cannot start a second
        // game over.
        isGameOver = true;
        hitCount -= 1;


        if (ui.balls != null)
        {
            if (!isInfinite)
            {
                // Only stage modes spend a stored life for each miss.
                LifeTimer.Instance.OnReduceLife();
            }
            ui.balls.SetBallCount(hitCount, true);

            if (!isInfinite)
            {
                if (GameManager.Instance != null)
                {
                    int gainStageCount = GameManager.Instance.selectedStage / 10 + 1;
                    int playCount = Static.s_mapData[GameManager.Instance.selectedStage].GetPlayCount();

                    if (isHard)
                    {
                        gainStageCount = (GameManager.Instance.selectedHellStage + 1) * 2;
                        playCount = Static.s_themeOpenData[GameManager.Instance.selectedHellStage].GetPlayCount();
                    }

                    int goldCount = gainStageCount * 5 - playCount * gainStageCount;
                    // Recomputes the preview with the lowered hitCount. Stage 12, one earlier
                    // play, 4 of 5 balls left gives 10 - 2 - 2 = 6.
                    goldCount -= (Instance.hitMaxCount - Instance.hitCount) * gainStageCount;
                    if (goldCount <= 0)
                    {
                        goldCount = 0;
                    }

                    SetInitGainGold(goldCount);
                }
            }
        }

        if (failAction != null)
        {
            failAction();
        }

        if (GameOverEffect != null)
        {
            GameOverEffect.Play(GameOverAction);
        }
        else
        {
            GameOverAction();
        }
    }

    void GameOverAction()
    {
        // With balls left the same stage is retried. Otherwise the round ends and a popup opens.
        if (hitCount > 0)
        {
            Next();
        }
        else
        {
            HideReplayButton();

            if (nextAction != null)
            {
                nextAction();
            }

            // The whole popup block depends on failedUI, even in infinite mode, which uses the
            // continue popups.
            if (ui.failedUI != null)
            {
                if (isInfinite)
                {
                    // The shown payout is 1 + 2 + ... + InfiniteCount, so 4 cleared rounds show
                    // 10.
                    int goldCount = 0;
                    for (int i = 0; i < InfiniteCount; ++i)
                    {
                        goldCount += i + 1;
                    }

                    // Signed-in players get the continue popup with a leaderboard; others get the
                    // plain one.
                    if (Social.localUser.authenticated)
                    {
                        ui.continueUI2.SetLevelText(InfiniteCount + 1);
                        ui.continueUI2.SetContinueGoldText(Static.s_infiniteNeedGold);
                        ui.continueUI2.SetGoldText(goldCount);
                        ui.continueUI2.SetMessageText(Static.s_infiniteCount + 1);
                    }
                    else
                    {
                        ui.continueUI.SetLevelText(InfiniteCount + 1);
                        ui.continueUI.SetContinueGoldText(Static.s_infiniteNeedGold);
                        ui.continueUI.SetGoldText(goldCount);
                        ui.continueUI.SetMessageText(Static.s_infiniteCount + 1);
                    }
                }
                else
                {
                    if (GameManager.Instance != null)
                    {
                        if (isHard)
                        {
                            ui.failedUI.SetLevelText((GameManager.Instance.selectedHellStage + 1) * 20 + 0.5f);
                            LogAnalyticsForHardStage(GameManager.Instance.selectedHellStage + 1, "Failed");
                        }
                        else
                        {
                            ui.failedUI.SetLevelText(GameManager.Instance.selectedStage + 1);
                            LogAnalyticsForStage(GameManager.Instance.selectedStage + 1, "Failed");
                        }
                    }
                }

                if (isInfinite)
                {
                    if (Social.localUser.authenticated)
                    {
                        if (ui.continueUI2.m_imageLoading != null)
                        {
                            ui.continueUI2.m_imageLoading.SetActive(true);
                        }

                        // The loading image is hidden whether the score fetch succeeds or fails.
                        GameCenterController.Instance.GetLeaderInfiniteBoardScores(ui.continueUI2, m_rankList, () =>
                        {
                            if (ui.continueUI2.m_imageLoading != null)
                            {
                                ui.continueUI2.m_imageLoading.SetActive(false);
                            }
                        }, () =>
                        {
                            if (ui.continueUI2.m_imageLoading != null)
                            {
                                ui.continueUI2.m_imageLoading.SetActive(false);
                            }
                        });
                        if (m_isClickedAds)
                        {
                            ui.continueUI2.SetVisibleButtonAds(false);
                        }
                        else
                        {
                            ui.continueUI2.SetVisibleButtonAds(true);
                        }

                        ui.continueUI2.Show();
                    }
                    else
                    {
                        if (m_isClickedAds)
                        {
                            ui.continueUI.SetVisibleButtonAds(false);
                        }
                        else
                        {
                            ui.continueUI.SetVisibleButtonAds(true);
                        }

                        ui.continueUI.Show();
                    }
                }
                else
                {
                    // With no lives left, the popup offers ads and paid lives but no replay.
                    // Otherwise replay is offered, and the ads button is hidden from 20 lives up.
                    if (Static.s_lifeCount <= 0)
                    {
                        ui.failedUI.SetDesc(1);
                        ui.failedUI.SetVisibleButtonAds(true);
                        ui.failedUI.SetVisibleButtonCost(true);
                        ui.failedUI.SetVisibleButtonReplay(false);
                    }
                    else
                    {
                        ui.failedUI.SetDesc(0);
                        ui.failedUI.SetVisibleButtonReplay(true);
                        ui.failedUI.SetVisibleButtonCost(false);

                        if (Static.s_lifeCount >= 20)
                        {
                            ui.failedUI.SetVisibleButtonAds(false);
                        }
                        else
                        {
                            ui.failedUI.SetVisibleButtonAds(true);
                        }
                    }
                    ui.failedUI.Show();
                }
            }
        }
    }

    IEnumerator WaitImage(TextureWithImage image)
    {
        int count = 0;
        while (image.m_texture == null)
        {
            ++count;
            if (count > 50)
            {
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }

        if (image.m_texture != null)
        {
            Rect rect = new Rect(0, 0, image.m_texture.width, image.m_texture.height);
            image.m_image.sprite = Sprite.Create(image.m_texture, rect, new Vector2(0.5f, 0.5f), 100.0f);
        }
    }

    public bool GoldForContinue()
    {
        // Requires at least the price in gold, and each paid continue doubles the next price.
        if (Static.s_infiniteNeedGold <= Static.s_goldCount)
        {
            // A price of 100 with 250 gold leaves 150. A new infinite run resets the price to its
            // first value.
            LogAnalyticsForButton("Infinite Continue (Gold)");
            Static.s_goldCount -= Static.s_infiniteNeedGold;
            Static.SaveUserData();
            Static.s_infiniteNeedGold *= 2;

            m_isContinue = true;
            ReloadScene();
            return true;
        }
        else
        {
            // Not enough gold opens the shop and returns false without a continue.
            ui.shopPop.Show();
        }
        return false;
    }

    public void ShowShop()
    {
        ui.shopPop.Show();
    }

    public void AddBall()
    {
        // Never goes above hitMaxCount.
        if (hitCount < hitMaxCount)
        {
            ++hitCount;
            if (ui.balls != null)
            {
                ui.balls.SetBallCount(hitCount, true);
            }
        }
    }

    public void CheckFlag(int holeInCount)
    {
        // holeInCount starts at 1, so 1 lights the first flag.
        if (ui.stageFlags.Length >= holeInCount)
        {
            ui.stageFlags[holeInCount - 1].sprite = ui.flagImages[1];
            ui.stageFlags[holeInCount - 1].transform.DOPunchScale(new Vector3(0.5f, 0.5f, 0.5f), 0.5f, 10);
        }
    }

    public void NextStage()
    {
        // Both counters go up in every mode. InfiniteCount is reset only by Restart.
        ++stageIndex;
        ++InfiniteCount;
        if (!isInfinite)
        {
            // A hard stage always returns to the title after one clear.
            if (isHard)
            {
                GoToMain(() =>
                {
                    if (GameManager.Instance != null)
                    {
                        GameManager.Instance.MoveTitle();
                    }
                });
                return;
            }
            else
            {
                // Returns to the title each time stageIndex reaches a multiple of stageCount.
                if (stageIndex % GameManager.Instance.stageCount == 0)
                {
                    GoToMain(() =>
                    {
                        if (GameManager.Instance != null)
                        {
                            GameManager.Instance.MoveTitle();
                        }
                    });
                    return;
                }

                if (GameManager.Instance != null)
                {
                    // Stores the next stage in GameManager, so the InitGame after the reload picks
                    // it up.
                    GameManager.Instance.SelectStage(stageIndex);
                }

                // Entering a new block of 20 needs the previous theme entry to be open. At
                // stageIndex 40, s_themeOpenData[1] is checked, and a closed or missing entry
                // returns to the title with the open popup.
                if (stageIndex % 20 == 0)
                {
                    if (Static.s_themeOpenData.Count > (stageIndex / 20) - 1)
                    {
                        if (!Static.s_themeOpenData[(stageIndex / 20) - 1].GetIsOpen())
                        {
                            GoToMain(() =>
                            {
                                if (GameManager.Instance != null)
                                {
                                    GameManager.Instance.MoveTitleWithOpenPop();
                                }
                            });
                            return;
                        }
                    }
                    else
                    {
                        GoToMain(() =>
                        {
                            if (GameManager.Instance != null)
                            {
                                GameManager.Instance.MoveTitleWithOpenPop();
                            }
                        });
                        return;
                    }
                }
            }
        }
        else
        {
            // Only a better run is saved. The leaderboard always gets the best record plus one.
            if (Static.s_infiniteCount < InfiniteCount)
            {
                Static.s_infiniteCount = InfiniteCount;
                Static.SaveUserData();
            }
            GameCenterController.Instance.SetLeaderBoardScore((Static.s_infiniteCount) + 1);
        }

        if (isInfinite)
        {
            EndInfiniteScene();

        }
        else
        {
            EndStageScene();
        }
    }

    public void StartStageScene()
    {
        // After Restart, plays the replay-out clip and clears the replay flag when it ends.
        // Otherwise plays the level intro, using the hard-style "20.5" label in hard mode.
        if (Static.s_isReplay)
        {
            if (ui.stageToMain)
            {
                ui.stageToMain.gameObject.SetActive(false);
                ui.stageToMain.gameObject.SetActive(true);
                ui.stageToMain.OnPlayAnimation("StageReplay OFF", () =>
                {
                    ui.stageToMain.gameObject.SetActive(false);
                    Static.s_isReplay = false;
                });
            }
        }
        else if (ui.stageSceneSwitcher)
        {
            // Turned off and on again so the object is enabled afresh before its clip starts.
            ui.stageSceneSwitcher.gameObject.SetActive(false);
            if(isHard)
            {
                ui.stageSceneSwitcher.m_textStageNum.text = string.Format("{0}", (stageIndex + 1) * 20 + 0.5f);
                ui.stageSceneSwitcher.m_textChallenge.SetActive(true);
            }
            else
            {
                ui.stageSceneSwitcher.m_textStageNum.text = (stageIndex + 1).ToString("N0");
            }

            ui.stageSceneSwitcher.gameObject.SetActive(true);
            ui.stageSceneSwitcher.OnPlayAnimation("Level_Switch_new_OFF", () =>
            {
                ui.stageSceneSwitcher.gameObject.SetActive(false);
            });
        }
    }

    public void EndStageScene()
    {
        if (ui.stageSceneSwitcher)
        {
            ui.stageSceneSwitcher.gameObject.SetActive(false);
            // stageIndex has already been raised here, so this shows the next stage's number. The
            // scene reloads after the clip, or at once without a switcher.
            ui.stageSceneSwitcher.m_textStageNum.text = (stageIndex + 1).ToString("N0");
            ui.stageSceneSwitcher.gameObject.SetActive(true);
            ui.stageSceneSwitcher.OnPlayAnimation("Level_Switch_new", () =>
            {
                ReloadScene();
            });
        }
        else
        {
            ReloadScene();
        }
    }

    public void StartInfiniteScene()
    {
        if (ui.sceneSwitcher)
        {
            // The best label shows when the current round matches or beats the record.
            if (InfiniteCount >= Static.s_infiniteCount)
            {
                ui.sceneSwitcher.m_textBest.gameObject.SetActive(true);
            }
            else
            {
                ui.sceneSwitcher.m_textBest.gameObject.SetActive(false);
            }
            ui.sceneSwitcher.gameObject.SetActive(false);
            ui.sceneSwitcher.m_textInfiniteCount.text = (InfiniteCount + 1).ToString("N0");
            ui.sceneSwitcher.gameObject.SetActive(true);
            ui.sceneSwitcher.OnPlayAnimation("InfiniteSwitch2", () =>
            {
                ui.sceneSwitcher.gameObject.SetActive(false);
            });
        }
    }

    public void EndInfiniteScene()
    {
        if (ui.sceneSwitcher)
        {
            // Like the intro, but it also needs at least one round cleared. It reloads after the
            // clip, or at once.
            if (InfiniteCount > 0 && InfiniteCount >= Static.s_infiniteCount)
            {
                ui.sceneSwitcher.m_textBest.gameObject.SetActive(true);
            }
            else
            {
                ui.sceneSwitcher.m_textBest.gameObject.SetActive(false);
            }

            ui.sceneSwitcher.m_textInfiniteCount.text = (InfiniteCount + 1).ToString("N0");
            ui.sceneSwitcher.gameObject.SetActive(true);
            ui.sceneSwitcher.OnPlayAnimation("InfiniteSwitch", () =>
            {
                ReloadScene();
            });
        }
        else
        {
            ReloadScene();
        }
    }

    public void Restart()
    {
        // Infinite state is wiped, so the next InitGame builds a new pool and treats the run as
        // new: round 0, three balls, first continue price.
        hitCount = hitMaxCount;
        if (isInfinite)
        {
            sortStages.Clear();
            sortStages = null;
            infiniteIndex = null;
            stageIndex = -1;
            InfiniteCount = 0;
            m_changedLevel = 0;
            stageLevel = StageLevel.LEVEL_1;
        }

        m_isClickedAds = false;

        // In infinite mode GoToMain sees this flag, plays the infinite end scene (which reloads on
        // its own) and clears it, so done is not called on that path. In stage modes it stays set
        // until StartStageScene's replay clip ends.
        Static.s_isReplay = true;

        GoToMain(() =>
        {
            ReloadScene();
        });
    }

    public void GoToMain(Action done)
    {
        if (isInfinite)
        {
            // Logs the round reached before leaving an infinite run. Stage modes play the replay
            // clip and call done when it ends.
            LogAnalyticsForInfinite(InfiniteCount + 1, "Record Score");
            if (Static.s_isReplay)
            {
                EndInfiniteScene();
                Static.s_isReplay = false;
            }
            else
            {
                ui.infiniteToMain.gameObject.SetActive(true);
                ui.infiniteToMain.OnPlayAnimation("InfiniteSwitch", done);
            }
        }
        else
        {
            ui.stageToMain.gameObject.SetActive(true);
            ui.stageToMain.OnPlayAnimation("StageReplay", done);
        }
    }

    public void AdsForInfiniteContinue()
    {
        LogAnalyticsForButton("Infinite Continue (Ads)");
        // Marks the ad as used for the popups, then reloads the same stage.
        m_isContinue = true;
        m_isClickedAds = true;

        ReloadScene();
    }

    public void ReloadScene()
    {
        // Loads the active scene again. The manager copy it creates triggers the hand-off in
        // Awake.
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
    }

    public void ShowReplayButton()
    {
        if (ui.replayButton != null)
        {
            ui.replayButton.SetActive(true);
        }
    }

    public void HideReplayButton()
    {
        if (ui.replayButton != null)
        {
            ui.replayButton.SetActive(false);
        }
    }

    public void SetFollowCamera(bool isFollow)
    {
        // Stores the setting and passes it to the Ball on the slingshot's rigidbody, when the
        // shooter, slingshot, rigidbody and Ball all exist.
        isFollowCamera = isFollow;
        if (shooter != null)
        {
            SlingShot slingShot = shooter.GetComponent<SlingShot>();
            if (slingShot != null)
            {
                if (slingShot.rigidBody != null)
                {
                    Ball ball = slingShot.rigidBody.GetComponent<Ball>();
                    if (ball != null)
                    {
                        ball.SetFollowCamera(isFollowCamera);
                    }
                }
            }
        }
    }

    public bool GetFollowCamra()
    {
        return isFollowCamera;
    }
}
