/*
 * Pause popup that keeps its sound and shadow toggles in step with the Static flags and saves
 * every change. It also leaves the stage for the title or restarts it, and both paths restore time
 * scale before moving on.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopPause : MonoBehaviour {
    public Toggle m_toggleSound;
    public Toggle m_toggleShadow;
    public ShadowSwitch m_shadowSwitch;

	// Use this for initialization
	void Start () {
		// Copies the saved flags onto the toggles so the popup opens showing the current settings.
		if(Static.s_isSound) {
			m_toggleSound.isOn = true;
		} else {
			m_toggleSound.isOn = false;
		}
		
        if(Static.s_isShadow) {
            m_toggleShadow.isOn = true;
        } else {
            m_toggleShadow.isOn = false;
        }
	}
	
	public void OnSetSound(bool isOn) {
		Static.s_isSound = isOn;
		if(Static.s_isSound) {
			// Muting goes through the global listener volume, so a volume of 0 silences all audio.
			AudioListener.volume = 1;
		} else {
			AudioListener.volume = 0;
		}

		Static.SaveUserData();
	}

    public void OnSetShadow(bool isOn) {
        Static.s_isShadow = isOn;
        // Saved before the switch is applied, so the choice persists even if the scene changes.
        Static.SaveUserData();

        m_shadowSwitch.OnSwitch();
    }
	
	public void MoveTitle() {
        if(!Static.s_isNoAds) {
            InterstitialExitAds.Instance.Show();
        }
		if(StageManager.Instance != null) {
			// Sets the pause flag, hides the popup and resets time scale before GoToMain. The
			// title move runs only in its callback, and only if GameManager exists.
			StageManager.Instance.m_isPause = true;
			gameObject.SetActive(false);
			OnClosePause();
            StageManager.Instance.GoToMain(()=> {
                if(GameManager.Instance!=null) {
                    GameManager.Instance.MoveTitle();
                }
            });
		}
	}
	
	public void Restart() {
        if(!Static.s_isNoAds) {
            Static.s_playCount++;
            // Each restart counts only while ads are enabled, and every fifth count shows an
            // interstitial, for example counts 5, 10 and 15.
            if(Static.s_playCount % 5 == 0) {
                InterstitialExitAds.Instance.Show();
            }
        }

		if(StageManager.Instance != null) {
			StageManager.Instance.m_isPause = true;
			gameObject.SetActive(false);
			OnClosePause();
			StageManager.Instance.Restart();
		}
	}
	
	public void OnClosePause() {
		// Restores normal time scale, and is called before leaving or restarting the stage.
		Time.timeScale = 1;
    }
}
