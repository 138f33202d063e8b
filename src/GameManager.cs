/*
 * Keeps one manager across scene loads. It owns the game mode, the stage selection and the chosen
 * skill, and moves between the title, stage and game scenes behind switcher animations. The first
 * instance sizes the shared Static lists, loads saved data, settles the daily bonus, sets up a
 * first-run character, and applies the sound, language and push settings. A later copy, created
 * when a scene is reloaded, hands its scene switchers and tutorial to the first instance, triggers
 * the return animation and destroys itself before any of that runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets.SimpleAndroidNotifications;

/// <summary>
/// 게임의 흐름을 관리한다
/// </summary>
public class GameManager : MonoBehaviour {
	public static GameManager Instance;
	
	// define scenes
	public string titleScene = "Title";
	public string stageScene = "Stage";
	public string gameScene = "Game";

	public Mesh[] m_medals;
	public GameObject m_levelArrowObject = null;
	public GameObject m_tutorial = null;

	public int stageCount = 300;
	public int s_maxBallCount = 15;

	public StageSwitch m_stageSwitcher;
	public InfiniteSwitch m_infiniteSwitcher;

	public StageSwitch m_stageToMain;
	public InfiniteSwitch m_infiniteToMain;

	// define skills
	public SkillInfo[] skills;

	// changed in title scene
	[HideInInspector]
	public int gameMode; // 0 = normal; 1 = hard; 2 = infinite
	[HideInInspector]
	public int selectedStage; // 0 ~ stage
	public int selectedHellStage; // hell index

	private int usedSkill; // index of skill

	public System.Action actionUseSkill;

	public GameObject m_popDailyBonus;

	void Awake() {
		if (Instance == null) {
			Instance = this;
		} else if (Instance != this ) {
			Instance.m_stageSwitcher = m_stageSwitcher;
			Instance.m_infiniteSwitcher = m_infiniteSwitcher;
			Instance.m_stageToMain = m_stageToMain;
			Instance.m_infiniteToMain = m_infiniteToMain;
			Instance.m_tutorial = m_tutorial;
			Instance.ToMain();
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);

		// With stageCount 300 this makes 300 map entries, 15 achievement flags and 14 theme
		// entries (one per 20-stage group, minus one), all added before the Load calls run.
		for (int i = 0; i < stageCount; i++)
			Static.s_mapData.Add(new MapInfo());

		// 업적 데이터 저장
		for (int i = 0; i < stageCount / 20; i++)
			Static.s_achieveData.Add(false);

		for (int i = 0; i < stageCount / 20 - 1; i++)
			Static.s_themeOpenData.Add(new ThemeOpenInfo());

		// JSon 파일 읽기.
		Static.LoadUserData();
		Static.LoadStageData();
		Static.LoadAchieveData();
		Static.LoadThemeOpenData();
		Static.LoadUserItem();

		// 일일 보상 체크
		string temptime = PlayerPrefs.GetString("DailyBonusTimer", string.Empty);//다일 보상 타이머
		string tempcount = PlayerPrefs.GetString("DailyBonusCount", string.Empty); //다일 보상 일수
		int count = 0;
		// Count is the next reward day. With no claim saved yet, the first reward is paid at once.
		if (tempcount.CompareTo(string.Empty) == 0)
		{
			count = 0;
		}
		else
		{
			tempcount = DGCipher.DecryptXOR(tempcount);

			try
			{
				count = int.Parse(tempcount);
			}
			catch
			{
				count = 0;
			}
		}

		// A first launch with nothing saved shows day 1 and stores count 1 with the current time.
		// With notifications on, it also schedules a reminder 86400 seconds later.
		if (count == 0 && temptime.CompareTo(string.Empty) == 0) //시작시 보상
		{
			if (m_popDailyBonus != null)
			{
				m_popDailyBonus.SetActive(true);
				if (m_popDailyBonus.transform.childCount > 0 && m_popDailyBonus.transform.GetChild(0).GetComponent<Animator>() != null)
				{
					m_popDailyBonus.transform.GetChild(0).GetComponent<Animator>().Play(string.Format("POP_Daily ({0})", count + 1));
				}
			}

			count++;

			PlayerPrefs.SetString("DailyBonusTimer", DGCipher.EncryptXOR(Static.NowTime().ToString()));
			PlayerPrefs.SetString("DailyBonusCount", DGCipher.EncryptXOR(count.ToString()));
			PlayerPrefs.Save();

			if (Static.s_isNotifications)
			{
				//시작시 보상 타이머 알릮
				NotificationManager.SendWithAppIcon(
					0, System.TimeSpan.FromSeconds(86400), "Golf Hero", I2.Loc.LocalizationManager.GetTermTranslation("golf_088"),
					Color.white, NotificationIcon.Bell);
			}
		}
		else
		{
			long timertemp = 0;
			if (temptime.CompareTo(string.Empty) == 0)
				temptime = "0";
			else
			{
				// A stored time that fails to parse counts as 0 and falls into the elapsed-time
				// checks below.
				temptime = DGCipher.DecryptXOR(temptime);

				try
				{
					timertemp = long.Parse(temptime);
				}
				catch
				{
					timertemp = 0;
				}
			}

			// The reward is due when at least 86400 and less than 172800 have passed since the
			// stored time, as counted by Static.NowTime. For example, count 6 plays POP_Daily (7),
			// becomes 7 and wraps to 0, so the next claim is day 1 again.
			if (timertemp + 86400 <= Static.NowTime() &&
				(timertemp + 172800) > Static.NowTime())
			{
				if (m_popDailyBonus != null)
				{
					m_popDailyBonus.SetActive(true);
					if (m_popDailyBonus.transform.childCount > 0 && m_popDailyBonus.transform.GetChild(0).GetComponent<Animator>() != null)
					{
						m_popDailyBonus.transform.GetChild(0).GetComponent<Animator>().Play(string.Format("POP_Daily ({0})", count + 1));
					}
				}

				count++;

				if (count >= 7)
					count = 0;

				PlayerPrefs.SetString("DailyBonusTimer", DGCipher.EncryptXOR(Static.NowTime().ToString()));
				PlayerPrefs.SetString("DailyBonusCount", DGCipher.EncryptXOR(count.ToString()));
				PlayerPrefs.Save();

				if (Static.s_isNotifications)
				{
					//시작시 보상 타이머 알릮
					NotificationManager.SendWithAppIcon(
						0, System.TimeSpan.FromSeconds(86400), "Golf Hero", I2.Loc.LocalizationManager.GetTermTranslation("golf_088"),
						Color.white, NotificationIcon.Bell);
				}
			}
			else
			{
				// Before 86400 has passed, nothing changes. At 172800 or more, the streak restarts
				// at day 1 and count is stored as 1.
				if (timertemp + 172800 <= Static.NowTime())
				{
					count = 0;

					//극초기화 팝업
					if (m_popDailyBonus != null)
					{
						m_popDailyBonus.SetActive(true);
						if (m_popDailyBonus.transform.childCount > 0 && m_popDailyBonus.transform.GetChild(0).GetComponent<Animator>() != null)
						{
							m_popDailyBonus.transform.GetChild(0).GetComponent<Animator>().Play(string.Format("POP_Daily ({0})", count + 1));
						}
					}

					count++;

					PlayerPrefs.SetString("DailyBonusTimer", DGCipher.EncryptXOR(Static.NowTime().ToString()));
					PlayerPrefs.SetString("DailyBonusCount", DGCipher.EncryptXOR(count.ToString()));
					PlayerPrefs.Save();

					if (Static.s_isNotifications)
					{
						//시작시 보상 타이머 알릮
						NotificationManager.SendWithAppIcon(
							0, System.TimeSpan.FromSeconds(86400), "Golf Hero", I2.Loc.LocalizationManager.GetTermTranslation("golf_088"),
							Color.white, NotificationIcon.Bell);
					}
					
				}
			}
		}

		// Sound is a master on/off switch, applied through the global listener volume.
		if (Static.s_isSound)	AudioListener.volume = 1.0f;
		else					AudioListener.volume = 0.0f;
		
		// On first run, a random head, body and stick are picked, each owned at level 1, along
		// with 1000 gold. The data is then saved and s_isFirstTime is cleared, so this block runs
		// once.
		if(Static.s_isFirstTime) {
			int selectedItemIdx = 0;
			Static.s_language = I2.Loc.LocalizationManager.CurrentLanguage;
			Static.ChangeCulture();

			selectedItemIdx = Random.Range(0, CharacterManager.Instance.m_heads.Count);
			Static.s_headIndex = selectedItemIdx;
			Static.s_itemHead.Add(new UserItem(selectedItemIdx, 1));

			selectedItemIdx = Random.Range(0, CharacterManager.Instance.m_bodies.Count);
			Static.s_bodyIndex = selectedItemIdx;
			Static.s_itemBody.Add(new UserItem(selectedItemIdx, 1));

			// This runs before the stick pick, so selectedItemIdx still holds the body index here.
			Static.s_curCharacterPosY = CharacterManager.Instance.m_bodiesPosY[selectedItemIdx];

			selectedItemIdx = Random.Range(0, CharacterManager.Instance.m_sticks.Count);
			Static.s_stickIndex = selectedItemIdx;
			Static.s_itemStick.Add(new UserItem(selectedItemIdx, 1));

			Static.s_goldCount = 1000;

			Static.s_isFirstTime = false;
			Static.SaveUserData();
			Static.SaveUserItem();
		}

		// This is applied after the first-run block, which stored the current language in
		// s_language, so a new player keeps that language.
		I2.Loc.LocalizationManager.CurrentLanguage = Static.s_language;
		Static.ChangeCulture();
		TitleUI.Instance.SetGoldText();

		// 라운지 데이터 읽기
		MultiStatic.LoadUserData();
		
		if (Static.s_isNotifications)
		{
			OneSignal.SetSubscription(true);
		}
		else
		{
			OneSignal.SetSubscription(false);
		}

		selectedStage = Static.s_highLevel;

		// Random.Range with ints excludes the upper bound, so the count falls between 20 and 50.
		Static.s_drillerClickCount = Random.Range(20, 51);

		RegisterForPushNotifications();
	}

	private void RegisterForPushNotifications()
	{
		//OneSignal Init
		OneSignal.IdsAvailable(IdsAvailable);
		OneSignal.RegisterForPushNotifications();
	}

	public void IdsAvailable(string oneSignalId, string pushToken)
	{
	}

	public void SelectStage ( int index )
	{
		selectedStage = index;
		gameMode = GameMode.NORMAL;
	}
	
	/// <summary>
	/// An index that is out of range or not available falls back to skill 0. actionUseSkill fires
	/// either way so that listeners refresh.
	/// </summary>
	public void SetSkill ( int skillIndex = 0 ) {
		// 스킬 정보 갱신
		if ( skills != null && skills.Length > skillIndex && skills[skillIndex].IsAvailable())
		{
			// 선택
			usedSkill = skillIndex;
			if (actionUseSkill != null) actionUseSkill.Invoke();
		}
		else
		{
			// 기본
			usedSkill = 0;
			if (actionUseSkill != null) actionUseSkill.Invoke();
		}
	}

	/// <summary>
	/// usedSkill is checked again on read, and Skill.None is returned when it is out of range or
	/// not available.
	/// </summary>
	public Skill GetSkill () {
		if (skills != null && skills.Length > usedSkill && skills[usedSkill].IsAvailable() )
		    return skills[usedSkill].type;
		else
			return Skill.None;
	}

	public int GetSkillIndex () {
		if ( skills != null && skills.Length > usedSkill && skills[usedSkill].IsAvailable())
			return usedSkill;
		else
			return 0;
	}

	/// <summary>
	/// This leaves gameMode unchanged; SelectStage sets it to NORMAL when a stage is picked.
	/// </summary>
	public void PlayNormal () {
		MoveScene(stageScene);
	}

	public void PlayInfinite () {
		gameMode = GameMode.INFINITE;
		MoveGame();
	}

	public void PlayHard () {
		gameMode = GameMode.HARD;
		MoveGame();
	}

	/// <summary>
	/// StageManager is destroyed and its static cleared before the title loads, so no old instance
	/// carries into the next game.
	/// </summary>
	public void MoveTitle () {
		if (StageManager.Instance != null) {
			Destroy(StageManager.Instance.gameObject);
			StageManager.Instance = null;
		}
		MoveScene(titleScene);
	}

    public void MoveTitleWithOpenPop()
    {
        if (StageManager.Instance != null)
        {
            Destroy(StageManager.Instance.gameObject);
            StageManager.Instance = null;
        }

        Static.s_isOpenThemePop = true;
        MoveScene(titleScene);
    }

    public void MoveGame()
	{
		if (gameMode != GameMode.INFINITE)
		{
			// Disabling and re-enabling the switcher restarts it before the animation plays. The
			// scene loads only in the animation's completion callback.
			m_stageSwitcher.gameObject.SetActive(false);

			if (gameMode == GameMode.HARD)
			{
				// Hard mode shows the hell group's last stage plus one half, so selectedHellStage
				// 0 shows 20.5.
				m_stageSwitcher.m_textStageNum.text = string.Format("{0}", ((selectedHellStage + 1) * 20) + 0.5f);
				m_stageSwitcher.m_textChallenge.SetActive(true);
			}
			else
			{
				m_stageSwitcher.m_textStageNum.text = (selectedStage + 1).ToString("N0");
			}

			m_stageSwitcher.gameObject.SetActive(true);
			m_stageSwitcher.OnPlayAnimation("Level_Switch_new", () =>
			{
				MoveScene(gameScene);
			});

		} //일반, 하드
		else
		{
			m_infiniteSwitcher.gameObject.SetActive(true);
			
			m_infiniteSwitcher.m_textInfiniteCount.text = "1";
			
			m_infiniteSwitcher.gameObject.SetActive(true);
			m_infiniteSwitcher.OnPlayAnimation("InfiniteSwitch", () =>
			{
				MoveScene(gameScene);
			});
		}
	}

    /// <summary>
    /// 메인으로 이동
    /// </summary>
    public void ToMain()
    {
        // The same off/on toggle restarts the return animation, and the callback hides the
        // switcher when the animation ends.
        if (gameMode != GameMode.INFINITE)
        {
            m_stageToMain.gameObject.SetActive(false);
            m_stageToMain.gameObject.SetActive(true);
            m_stageToMain.OnPlayAnimation("StageReplay OFF", () =>
            {
                m_stageToMain.gameObject.SetActive(false);
            });
        }
        else
        {
            m_infiniteToMain.gameObject.SetActive(false);
            m_infiniteToMain.gameObject.SetActive(true);
            m_infiniteToMain.OnPlayAnimation("InfiniteSwitch2", () =>
            {
                m_infiniteToMain.gameObject.SetActive(false);
            });
        }
    }

    public static void MoveScene(string SceneName) {
		SceneManager.LoadScene(SceneName);
	}
}
