/*
 * Tracks a regenerating life (ball) count kept in shared static state: Static.s_lifeTime holds the
 * moment when all lives will be full, and the count is recomputed from how many fill periods
 * remain until then. A coroutine refreshes the count, the countdown text and the ad button once
 * per second, and skips that refresh while the ad flag is set. Spending a life pushes the
 * timestamp one period later, while adding lives or a full refill pulls it back or sets it to now.
 * Reward-video and coin paths lead to OnFullLives, whose AddBalls coroutine animates the count up,
 * refreshes through OnInit and then clears the ad flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using System.Collections;

public class LifeTimer : MonoBehaviour {

	public static LifeTimer Instance;
    /// <summary>
    /// Fill period in minutes; every use multiplies it by 60 to get seconds, so 5 means one life
    /// per 300 seconds.
    /// </summary>
    public float m_fillTime = 5f;
    /// <summary>
    /// When set, the per-second refill leaves m_ballCountText alone so it can show the in-game
    /// count set through OnSetText.
    /// </summary>
    public bool m_isInGame;
    public Text m_timerText;
    public Text m_ballCountText;
    public FailedUI m_failedUI;
    public GameObject m_parentObject;
    public GameObject m_buttonAds;
    public GameObject m_fullPopup;
    public Transform m_ballParents;
    public Text m_fullPopupBallText;
    public Vector3 m_ballEndPos;

    private bool m_isInit;
    /// <summary>
    /// Last value passed to OnSetText and returned by OnGetBallCount; it is kept apart from
    /// Static.s_lifeCount.
    /// </summary>
    private int m_textBallCount;
    public bool m_isWatchingAds;

    /// <summary>
    /// Keeps the first instance as Instance and destroys the GameObject of any later one.
    /// </summary>
    void Awake () {
        if (Instance == null) {
            Instance = this;
        }
        else if (Instance != this) {
            Destroy(gameObject);
            return;
        }
	}

	/// <summary>
	/// OnInit may already have been called from outside before Start, in which case it is not
	/// repeated.
	/// </summary>
	void Start () {
        if (!m_isInit)
            OnInit();

        StartCoroutine (OnStartTimer ());
	}

    void OnDestroy () {
        StopCoroutine(OnStartTimer());
    }

	/// <summary>
	/// Loops for as long as the component runs, waiting one second per pass; while m_isWatchingAds
	/// is set the refresh is skipped but the loop keeps going.
	/// </summary>
	IEnumerator OnStartTimer () {
		bool isStart = true;

		while (isStart) {
        	if (!m_isWatchingAds) {
            	OnReFillLives ();
        	}
			
			yield return new WaitForSeconds (1f);
		}
	}

	/// <summary>
	/// The static flag means the fill time and the game manager's maximum are copied into Static
	/// only once, so later instances keep the first values.
	/// </summary>
	public void OnInit () {
        if (!Static.s_isInitializedLifeTimer) {
            Static.s_fillTime = m_fillTime;

            if (GameManager.Instance)
                Static.s_maxLifeCount = GameManager.Instance.s_maxBallCount;

            Static.s_isInitializedLifeTimer = true;
        }

        // A count at or above the maximum is left as is, so extra lives from OnFillBalls stay
        // until spent.
        if (Static.s_lifeCount < Static.s_maxLifeCount) {
            // Remaining seconds divided by the period, rounded up, gives the lives still missing:
            // with a 300 s period and 650 s left, 2.17 rounds to 3, so a maximum of 5 yields 2
            // lives. A past timestamp gives a negative result, clamped to zero.
            int missingLives = Mathf.CeilToInt((Static.s_lifeTime - Static.NowTime ()) / (m_fillTime * 60f));

            if (missingLives < 0)
                missingLives = 0;
            
            Static.s_lifeCount = Static.s_maxLifeCount - missingLives;
        }

        if (m_ballCountText)
            m_ballCountText.text = "x" + Static.s_lifeCount;

        // The ad button for refilling is shown only while lives are missing.
        if (Static.s_lifeCount >= Static.s_maxLifeCount) {
            if (m_buttonAds)
                m_buttonAds.SetActive (false);
        } else {
            if (m_buttonAds)
                m_buttonAds.SetActive (true);
        }

        m_isInit = true;
	}

	public void OnSetText (int ballCount) {
		if (m_ballCountText != null)
			m_ballCountText.text = "x" + ballCount;

        m_textBallCount = ballCount;
	}

    public int OnGetBallCount () {
        return m_textBallCount;
    }

    /// <summary>
    /// Logs a ClickButton event with the given name as action, label ClickedBtn and value 0, and
    /// only when the analytics instance exists.
    /// </summary>
    public void LogAnalyticsForButton(string name) {
        if (GoogleAnalyticsV4.getInstance() != null) {
            GoogleAnalyticsV4.getInstance().LogEvent(
                "ClickButton", name, "ClickedBtn", 0);
        }
    }
    
	/// <summary>
	/// Same recompute as OnInit, plus the countdown to the next life.
	/// </summary>
	public void OnReFillLives () {
        if (Static.s_lifeCount < Static.s_maxLifeCount) {
            long time = Static.s_lifeTime - Static.NowTime();
            float fillTime = m_fillTime * 60f;
            int missingLives = Mathf.CeilToInt(time / fillTime);

            if (missingLives < 0)
                missingLives = 0;
        
            Static.s_lifeCount = Static.s_maxLifeCount - missingLives;

            // The remainder of the remaining seconds by the period is the time until the next
            // life: 650 s left with a 300 s period leaves 50, shown as 00:50. A zero remainder
            // (exactly 600 s left) shows a whole period, 05:00 for a five-minute fill time; once
            // the timestamp has passed, the negative remainder also lands there for the tick that
            // fills the count, and the next tick shows FULL.
            if((int)time % (int)(fillTime) > 0) {
                int min = ((int)time % (int)(fillTime)) / 60;
                int sec = ((int)time % (int)(fillTime)) % 60;
                
                if(m_timerText)
                    m_timerText.text = string.Format("{0:00}:{1:00}", min, sec);
            } else {
                if(m_timerText)
                    m_timerText.text = string.Format("{0:00}:{1:00}", this.m_fillTime, 0);
            }
        } else {
            if(m_timerText)
                m_timerText.text = "FULL";
        }

        if (Static.s_lifeCount >= Static.s_maxLifeCount) {
            if (m_buttonAds)
                m_buttonAds.SetActive (false);
        } else {
            if (m_buttonAds)
                m_buttonAds.SetActive (true);
        }

        // Outside a game the shared count drives the ball text; in game that text is left to
        // OnSetText.
        if (!m_isInGame) {
            if (m_ballCountText != null) {
                m_ballCountText.text = "x" + Static.s_lifeCount;
            }
        }
	}

	/// <summary>
	/// Pauses the stage before the video. The reward adds 100 gold, saves, and refreshes each gold
	/// display that exists; on failure only the title screen shows the empty-ad popup.
	/// </summary>
	public void OnShowAdsForCoins () {
		if (StageManager.Instance) StageManager.Instance.m_isPause = true;

        if (!m_isInGame) {
            if (TitleUI.Instance && TitleUI.Instance.m_popupEmptyBall)
                TitleUI.Instance.m_popupEmptyBall.SetActive(false);
        }

		AdMobScript.Instance.ShowRewardVideo(()=> {
            LogAnalyticsForButton("Get Coin 100");

            Static.s_goldCount += 100;
            Static.SaveUserData();

            if (TitleUI.Instance != null) {
                TitleUI.Instance.SetGoldText();
            }

            if(PopCharacter.Instance != null) {
                PopCharacter.Instance.SetGoldText();
            }
        },()=> {
            if (!m_isInGame) {
                if (TitleUI.Instance && TitleUI.Instance.m_popupAdEmpty)
                    TitleUI.Instance.m_popupAdEmpty.SetActive(true);
            }
        });
	}

    public void OnShowAdsForContinue () {
        // Set before the ad so the per-second refill does not touch the texts while it plays. Either
        // callback clears it again.
        m_isWatchingAds = true;
        if (StageManager.Instance) StageManager.Instance.m_isPause = true;

        if (!m_isInGame) {
            if (TitleUI.Instance && TitleUI.Instance.m_popupEmptyBall)
                TitleUI.Instance.m_popupEmptyBall.SetActive(false);
        }

        // A watched video grants an endless continue through the stage manager; a failed one shows
        // the empty-ad popup on whichever screen is active.
        AdMobScript.Instance.ShowRewardVideo(()=> {
            m_isWatchingAds = false;
            if(StageManager.Instance)
                StageManager.Instance.AdsForInfiniteContinue();
        },()=> {
            m_isWatchingAds = false;

            if (!m_isInGame) {
                if (TitleUI.Instance && TitleUI.Instance.m_popupAdEmpty)
                    TitleUI.Instance.m_popupAdEmpty.SetActive(true);
            } else {
                if(StageManager.Instance && StageManager.Instance.ui.ademptyPop)
                    StageManager.Instance.ui.ademptyPop.SetActive(true);
            }
        });
    }

	public void OnShowAdsForFullLives () {
		if (StageManager.Instance) StageManager.Instance.m_isPause = true;

        // The pause above is applied before this check, so it also holds when this early return is
        // taken at a count of 20 or more.
        if (Static.s_lifeCount >= 20) {
            return;
        }

        // Cleared by the failure callback, by an endless continue, or at the end of AddBalls after
        // the refill animation.
        m_isWatchingAds = true;

        if (!m_isInGame) {
            if (TitleUI.Instance && TitleUI.Instance.m_popupEmptyBall)
                TitleUI.Instance.m_popupEmptyBall.SetActive(false);
        }

        // In an endless stage the reward becomes a continue and the flag is cleared here, as no
        // refill animation will clear it. Otherwise lives are refilled, and in game the failure
        // screen swaps its ad and cost buttons for replay.
        AdMobScript.Instance.ShowRewardVideo(()=> {
            if (m_isInGame) {
                if(StageManager.Instance && StageManager.Instance.isInfinite) {
                    m_isWatchingAds = false;
                    StageManager.Instance.AdsForInfiniteContinue();
                } else {
                    LogAnalyticsForButton("Full Lives");
                    OnFullLives(()=>{
                    });

            
                    if (m_failedUI) {
                        m_failedUI.SetVisibleButtonAds(false);
                        m_failedUI.SetVisibleButtonCost(false);
                        m_failedUI.SetVisibleButtonReplay(true);
                    }
                }
            } else {
                LogAnalyticsForButton("Full Lives");
                OnFullLives(()=>{
                });
            }
        },()=> {
            m_isWatchingAds = false;

            if (!m_isInGame) {
                if (TitleUI.Instance && TitleUI.Instance.m_popupAdEmpty)
                    TitleUI.Instance.m_popupAdEmpty.SetActive(true);
            } else {
                if(StageManager.Instance && StageManager.Instance.ui.ademptyPop)
                    StageManager.Instance.ui.ademptyPop.SetActive(true);
            }
        });
	}

    /// <summary>
    /// Gold is deducted here but saved by the SaveUserData call inside OnFullLives. Without enough
    /// gold the shop button's click is invoked, and lives and gold stay unchanged.
    /// </summary>
    public void OnUseCoinForFullLives (int needCoin) {
        if (!m_isInGame) {
            if (TitleUI.Instance && TitleUI.Instance.m_popupEmptyBall)
                TitleUI.Instance.m_popupEmptyBall.SetActive(false);
        }

        LogAnalyticsForButton("Full Lives By Coin");

        if (Static.s_goldCount >= needCoin) {
            Static.s_goldCount -= needCoin;
            if (TitleUI.Instance != null)
                TitleUI.Instance.SetGoldText();
            OnFullLives(()=>{
            });
        } else {
            if (TitleUI.Instance != null) {
                TitleUI.Instance.m_btnShop.onClick.Invoke();
            }
        }
    }

    /// <summary>
    /// Callback run by AddBalls after the count animation; each OnFullLives call replaces it.
    /// </summary>
    System.Action endAnimation;

    public void OnFullLives (Action action) {
        endAnimation = action;

        if (m_ballParents) {
            // Child 0 of m_ballParents is never toggled. Children 1 to addBallCount are shown, one
            // per missing life, so the parent needs more children than the number of lives that
            // can be missing.
            int addBallCount = Static.s_maxLifeCount - Static.s_lifeCount;
            
            for (int i = 1; i < m_ballParents.childCount; i++) {
                m_ballParents.GetChild (i).gameObject.SetActive (false);
            }

            for (int i = 1; i < (addBallCount + 1); i++) {
                m_ballParents.GetChild (i).gameObject.SetActive (true);
            }

            if (m_fullPopupBallText)
                m_fullPopupBallText.text = "x" + addBallCount;
            
            // StartCoroutine runs AddBalls up to its first yield right away, so it reads the old
            // life count before the lines below raise it to the maximum, and its text counts up
            // from there.
            StartCoroutine ("AddBalls", addBallCount);
        }

        if (m_fullPopup)
            m_fullPopup.SetActive (true);

        // With the timestamp at now, the next recompute finds zero seconds left and no lives
        // missing.
        Static.s_lifeTime = (int)Static.NowTime();

        Static.s_lifeCount = Static.s_maxLifeCount;
        Static.SaveUserData();

        if (m_timerText != null) {
            m_timerText.text = "FULL";
        }
    }

    /// <summary>
    /// Polls every 0.05 s. Each shown ball whose local position exactly equals m_ballEndPos is
    /// hidden and adds one to the displayed count, with a punch on the text. The loop ends once
    /// count reaches zero, so a count of zero still makes one pass.
    /// </summary>
    public IEnumerator AddBalls (int count) {
        bool isCheckingEnd = true;
        int lifeCount = Static.s_lifeCount;

        while (isCheckingEnd) {
            for (int i = 1; i < m_ballParents.childCount; i++) {
                if (m_ballParents.GetChild (i).localPosition.Equals (m_ballEndPos) && m_ballParents.GetChild (i).gameObject.activeSelf) {
                    m_ballParents.GetChild (i).gameObject.SetActive (false);
                    count--;
                    lifeCount++;
                    m_ballCountText.text = "x" + lifeCount;

                    // Completing the previous punch first returns the text to its normal scale
                    // before the next one starts, so quick arrivals do not stack their scaling.
                    m_ballCountText.transform.DOKill(true);
                    m_ballCountText.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.2f, 10, 1f);
                }
            }

            if (count <= 0)
                isCheckingEnd = false;

            yield return new WaitForSeconds (0.05f);
        }

        if (m_fullPopup) {
            m_fullPopup.GetComponent<CanvasGroup> ().DOFade (0f, 0.5f).OnComplete(()=> {
                m_fullPopup.SetActive (false);
            });
        }

        // Rewrites the ball text from the now-full shared count and hides the ad button.
        OnInit();

        if(endAnimation!=null) 
            endAnimation ();
        
        m_isWatchingAds = false;
    }

	/// <summary>
	/// Spends one life. The count is recomputed first, then the timestamp moves one period later:
	/// from a full count it becomes now plus a period, so 5 of 5 with a 300 s period leaves 4 and
	/// the next life arrives in 300 s; with lives already missing, the period is queued after the
	/// existing wait.
	/// </summary>
	public void OnReduceLife () {
        // A count above the maximum skips the recompute and the timestamp change and only drops by
        // one.
        if (Static.s_lifeCount <= Static.s_maxLifeCount) {
            long time = Static.s_lifeTime - Static.NowTime();
            float fillTime = Static.s_fillTime * 60f;
            int missingLives = Mathf.CeilToInt(time / fillTime);

            if (missingLives < 0)
                missingLives = 0;

            Static.s_lifeCount = Static.s_maxLifeCount - missingLives;

            // At zero lives the timestamp is not extended, and the decrement below is clamped so
            // the count never goes negative.
            if (Static.s_lifeCount > 0) {
                if(Static.s_lifeCount == Static.s_maxLifeCount) {
                    Static.s_lifeTime = (int)Static.NowTime () + (int)(fillTime);
                } else if(Static.s_lifeCount < Static.s_maxLifeCount) {
                    Static.s_lifeTime += (int)(fillTime);
                }
            }
        }

        Static.s_lifeCount--;
        if(Static.s_lifeCount < 0)
            Static.s_lifeCount = 0;

		Static.SaveUserData();
	}

	/// <summary>
	/// The count may exceed the maximum. In that case the timestamp is set to now so nothing reads
	/// as missing; otherwise it moves back one period per life added, so the next recompute keeps them.
	/// </summary>
	public void OnFillBalls (int count) {
		// With a 300 s period, adding 2 moves the timestamp 600 s earlier: 700 s left becomes 100
		// s, and the recompute finds ceil(100/300) = 1 missing, which matches the count of 4 out
		// of 5 after going from 2 to 4.
		Static.s_lifeCount += count;

        if(Static.s_lifeCount > Static.s_maxLifeCount)
		    Static.s_lifeTime = (int)Static.NowTime ();
        else
            Static.s_lifeTime -= (int)(Static.s_fillTime * 60f) * count;

		Static.SaveUserData();
	}
}
