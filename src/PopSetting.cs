/*
 * Settings popup. Start matches the current language to a flag index, turns on only that flag and
 * labels the Facebook button by login state. Toggle handlers write the sound and notification
 * flags into Static and save at once. Cloud save and load both go through the shared confirmation
 * popup: it is given a mode and a callback, and the confirmed callback logs in to the game
 * service, then packs or restores a JSON snapshot of game data and selected PlayerPrefs flags.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using I2.Loc;
using UnityEngine.SceneManagement;
using Facebook.Unity;

public class PopSetting : MonoBehaviour
{
	public Toggle m_music;
	public Toggle m_sound;
	public Toggle m_shadow;
	public Toggle m_notifications;
	public Text m_facebookLogInOut;
	public Transform m_flagParent;
	public GameObject m_btnSave;
	public GameObject m_btnLoad;
	public GameObject m_btnAchieve;
	public GameObject m_loadingSave;
	public GameObject m_loadingLoad;
	public GameObject m_popCloudAsk;

	// Use this for initialization
	void Start () 
    {
        // The load button shows only until a cloud load has been confirmed once; the load callback
        // below sets this flag.
        if (PlayerPrefs.GetInt("IsClickedCloudLoad", 0) == 0){
            m_btnLoad.SetActive(true);
        }
        else{
            m_btnLoad.SetActive(false);
        }
		m_btnSave.SetActive (true);
		m_btnAchieve.SetActive (true);
		for (int i = 0; i < m_flagParent.childCount; i++) {
			// Every flag child needs a LanguageToggle and a Toggle. When no child matches the
			// current language, the stored index stays as it was.
			if(m_flagParent.GetChild(i).GetComponent<LanguageToggle>().m_language.CompareTo(Static.s_language) == 0){
				Static.s_languageIndex = m_flagParent.GetChild(i).GetComponent<LanguageToggle>().m_languageIndex;
			}
			// Each time a flag turns on, the Facebook label text and font are read again from the
			// localization terms.
			m_flagParent.GetChild(i).GetComponent<Toggle> ().onValueChanged.AddListener (delegate(bool isOn) {
				if(isOn) {
					if(FB.IsLoggedIn) {
						if(m_facebookLogInOut){
							m_facebookLogInOut.text = LocalizationManager.GetTermTranslation ("M_Ui_007");
							m_facebookLogInOut.font = LocalizationManager.FindAsset (LocalizationManager.GetTermTranslation ("FONT")) as Font;	
						}
					}
					else {
						if(m_facebookLogInOut){	
							m_facebookLogInOut.text = LocalizationManager.GetTermTranslation ("M_Ui_006");
							m_facebookLogInOut.font = LocalizationManager.FindAsset (LocalizationManager.GetTermTranslation ("FONT")) as Font;	
						}
					}
				}
			});
		}
		if(FB.IsLoggedIn) {
			if(m_facebookLogInOut){
				m_facebookLogInOut.text = LocalizationManager.GetTermTranslation ("M_Ui_007");
				m_facebookLogInOut.font = LocalizationManager.FindAsset (LocalizationManager.GetTermTranslation ("FONT")) as Font;	
			}
		}
		else {
			if(m_facebookLogInOut){	
				m_facebookLogInOut.text = LocalizationManager.GetTermTranslation ("M_Ui_006");
				m_facebookLogInOut.font = LocalizationManager.FindAsset (LocalizationManager.GetTermTranslation ("FONT")) as Font;	
			}
		}
		// Only the flag at the stored index is turned on, so each LanguageToggle index must equal
		// its child position. With index 2 and four flags, child 2 is on and children 0, 1 and 3
		// are off.
		for (int i = 0; i < m_flagParent.childCount; i++) {
			if(Static.s_languageIndex == i) {
				m_flagParent.GetChild (i).GetComponent<Toggle> ().isOn = true;
			}
			else {
				m_flagParent.GetChild (i).GetComponent<Toggle> ().isOn = false;
			}
		}
	}

	/// <summary>
	/// Copies the saved shadow, sound and notification flags into their toggles; the music toggle
	/// isn't set here.
	/// </summary>
	public void OnShowSetting () 
	{
		m_shadow.isOn = Static.s_isShadow;
		m_sound.isOn = Static.s_isSound;
		m_notifications.isOn = Static.s_isNotifications;
	}

	public void OnFacebookLogInOut() {
		if(FB.IsLoggedIn) {
			MapController.Instance.OnFacebookLogOut ();
		}
		else {
			MapController.Instance.OnFacebookLogin ();
		}
	}

	/// <summary>
	/// Sound off sets the global listener volume to 0, which silences all audio; sound on restores
	/// it to 1.
	/// </summary>
	public void OnSoundSetting(bool isOn) {
		Static.s_isSound = isOn;
		if (Static.s_isSound) {
			AudioListener.volume = 1;
		} else {
			AudioListener.volume = 0;
		}
		Static.SaveUserData ();
	}

	/// <summary>
	/// Turning notifications on only resubscribes to push. Turning them off also cancels every
	/// scheduled local notification.
	/// </summary>
	public void OnNotiSetting(bool isOn) {
		Static.s_isNotifications = isOn;
        if (isOn)
        {
			OneSignal.SetSubscription(true);
		}
        else
        {
			OneSignal.SetSubscription(false);
			Assets.SimpleAndroidNotifications.NotificationManager.CancelAll();
		}
		Static.SaveUserData ();
	}

	public void OnShowAchieve() {
		GameCenterController.Instance.LoginGameCenter(delegate(bool success) {
			if(success) {
				Social.ShowAchievementsUI();
			}
		});
	}

	/// <summary>
	/// The popup is activated before its mode and callback are set. This works because PopCloudAsk
	/// reads them in Start, which Unity runs later, not during SetActive.
	/// </summary>
	public void OnCloudSave () {
		m_popCloudAsk.SetActive (true);
		m_popCloudAsk.GetComponent<PopAutoLoader> ().m_type = CloudType.Save;
		m_popCloudAsk.GetComponent<PopAutoLoader> ().m_save = delegate {
			OnSave ();
		};
	}

	public void OnSave() {
		GameCenterController.Instance.LoginGameCenter(delegate(bool success) {
			if(success) {
				m_loadingSave.SetActive (true);
				// These keys must match the ones OnLoad reads. The game data sections are strings
				// from Static, and the flags are PlayerPrefs ints that default to 0 when missing.
				JSONObject json = new JSONObject (JSONObject.Type.OBJECT);
				string achieve = Static.GetSaveAchieveData ();
				json.AddField ("AchieveData", achieve);
				string stage = Static.GetSaveStageData ();
				json.AddField ("StageData", stage);
				string themeOpen = Static.GetSaveThemeOpenData ();
				json.AddField ("ThemeOpenData", themeOpen);
				string user = Static.GetSaveUserData ();
				json.AddField ("UserData", user);
				string userItem = Static.GetSaveUserItem ();
				json.AddField ("UserItem", userItem);
				json.AddField ("IsCanceledLoginGameCenter", PlayerPrefs.GetInt("IsCanceledLoginGameCenter", 0));
				json.AddField ("IsRatedPop", PlayerPrefs.GetInt("IsRatedPop", 0));
				json.AddField ("IsShowReviewPop2", PlayerPrefs.GetInt("IsShowReviewPop2", 0));
				json.AddField ("IsShowReviewPop1", PlayerPrefs.GetInt("IsShowReviewPop1", 0));
				json.AddField ("IsShowInfinitePop", PlayerPrefs.GetInt("IsShowInfinitePop", 0));
				json.AddField ("IsShowPvpPop", PlayerPrefs.GetInt("IsShowPvpPop", 0));
				json.AddField ("IsDoneTutorial", PlayerPrefs.GetInt("IsDoneTutorial", 0));
				// Success and failure both just hide the spinner.
				CGoogleplayGameServiceManager.SaveToCloud (json.Print(false), delegate {
					m_loadingSave.SetActive (false);
				}, delegate {
					m_loadingSave.SetActive (false);
				});
			}
		});
	}

	public void OnCloudLoad () {
		m_popCloudAsk.SetActive (true);
		m_popCloudAsk.GetComponent<PopAutoLoader> ().m_type = CloudType.Load;
		m_popCloudAsk.GetComponent<PopAutoLoader> ().m_load = delegate {
			// The flag is saved before the login and load run, so the load button stays hidden
			// even if they fail.
			PlayerPrefs.SetInt("IsClickedCloudLoad", 1);
			PlayerPrefs.Save();
			OnLoad ();
		};
	}

	public void OnLoad () {
		GameCenterController.Instance.LoginGameCenter(delegate(bool success) {
			if(success) {
				m_loadingLoad.SetActive (true);
				CGoogleplayGameServiceManager.LoadFromCloud (delegate(string data) {
					// Empty cloud data is ignored.
					m_loadingLoad.SetActive(false);
					if(data.CompareTo(string.Empty) != 0) {
						JSONObject json = new JSONObject (data);
						// Each key is applied only when it is present and not JSON null, so a
						// snapshot without a key leaves that local value untouched.
						if (json ["AchieveData"] != null && !json ["AchieveData"].IsNull) {
							Static.SetLoadAchieveData (json ["AchieveData"].str);
						}
						if (json ["StageData"] != null && !json ["StageData"].IsNull) {
							Static.SetLoadStageData (json ["StageData"].str);
						}
						if (json ["ThemeOpenData"] != null && !json ["ThemeOpenData"].IsNull) {
							Static.SetLoadThemeOpenData (json ["ThemeOpenData"].str);
						}
						if (json ["UserData"] != null && !json ["UserData"].IsNull) {
							Static.SetLoadUserData (json ["UserData"].str);
						}
						if (json ["UserItem"] != null && !json ["UserItem"].IsNull) {
							Static.SetLoadUserItem (json ["UserItem"].str);
						}
						if (json ["IsCanceledLoginGameCenter"] != null && !json ["IsCanceledLoginGameCenter"].IsNull) {
							// Numbers come back in the float field n and are cast to int, so 1.0
							// becomes 1.
							PlayerPrefs.SetInt ("IsCanceledLoginGameCenter", (int)json ["IsCanceledLoginGameCenter"].n);
						}
						if (json ["IsRatedPop"] != null && !json ["IsRatedPop"].IsNull) {
							PlayerPrefs.SetInt ("IsRatedPop", (int)json ["IsRatedPop"].n);
						}
						if (json ["IsShowReviewPop2"] != null && !json ["IsShowReviewPop2"].IsNull) {
							PlayerPrefs.SetInt ("IsShowReviewPop2", (int)json ["IsShowReviewPop2"].n);
						}
						if (json ["IsShowReviewPop1"] != null && !json ["IsShowReviewPop1"].IsNull) {
							PlayerPrefs.SetInt ("IsShowReviewPop1", (int)json ["IsShowReviewPop1"].n);
						}
						if (json ["IsShowInfinitePop"] != null && !json ["IsShowInfinitePop"].IsNull) {
							PlayerPrefs.SetInt ("IsShowInfinitePop", (int)json ["IsShowInfinitePop"].n);
						}
						if (json ["IsShowPvpPop"] != null && !json ["IsShowPvpPop"].IsNull) {
							PlayerPrefs.SetInt ("IsShowPvpPop", (int)json ["IsShowPvpPop"].n);
						}
						if (json ["IsDoneTutorial"] != null && !json ["IsDoneTutorial"].IsNull) {
							PlayerPrefs.SetInt ("IsDoneTutorial", (int)json ["IsDoneTutorial"].n);
						}
						// All sections are written back before the Main scene reloads on the
						// restored data.
						Static.SaveAchieveData ();
						Static.SaveStageData ();
						Static.SaveThemeOpenData ();
						Static.SaveUserData ();
						Static.SaveUserItem ();
                        SceneManager.LoadScene("Main");
					}
				}, delegate {
					m_loadingLoad.SetActive (false);
				});
			}
		});
	}
}
