/*
 * Runs once at startup: it sets the culture, lowers the screen resolution on large displays, sets
 * up push notifications and interstitial ads, signs in to Game Center unless that was cancelled,
 * and records the play start time. It then plays the Intro animation, loads the Main scene from
 * the animation's completion callback, and keeps the screen awake.
 */
using Assets.SimpleAndroidNotifications;
using DG.Tweening;
using Facebook.Unity;
using OneSignalPush;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

/// <summary>
/// Title UI manager.
/// </summary>
public class Intro : MonoBehaviour {
    public Animator m_animator;

    private void Start()
    {
        Static.ChangeCulture();

        if (Application.platform == RuntimePlatform.IPhonePlayer &&
            Screen.currentResolution.width > 1280) {
            // Scales the width down to 1280 and the height by the same rate: 2560x1440 gives a
            // rate of 0.5 and so 1280x720.
            float rate = 1280f / Screen.currentResolution.width;
            Screen.SetResolution((int)(Screen.currentResolution.width * rate), (int)(Screen.currentResolution.height * rate), true);
        } else if (SystemInfo.deviceModel.Contains("iPad") && Screen.currentResolution.height > 768) {
            // The iPad test uses the device model name and is reached only when the iPhone branch
            // did not match; it halves both sides.
            Screen.SetResolution(Screen.currentResolution.width / 2, Screen.currentResolution.height / 2, true);
        } else if (Application.platform == RuntimePlatform.Android && Screen.currentResolution.height > 750) {
            Screen.SetResolution(Screen.currentResolution.width / 2, Screen.currentResolution.height / 2, true);
        }

        NotificationManager.Cancel(2);
        // Set OneSignal
        OneSignal.StartInit(Define.OneSignalId, Define.GoogleProjId)
            .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.None)
            .Settings(new System.Collections.Generic.Dictionary<string, bool>() { { "kOSSettingsAutoPrompt", false } })
            .EndInit();

        InterstitialExitAds.Instance.Init();

        if (Static.IsCanceledLoginGameCenter() == 0) {
            GameCenterController.Instance.LoginGameCenter((success) => {
                if (success) {
                    // The IDs are cleared first and then refilled asynchronously when the
                    // achievements finish loading.
                    Static.s_achieveIds.Clear();
                    Social.LoadAchievements((IAchievement[] achievements) => {
                        for (int i = 0; i < achievements.Length; i++) {
                            Static.s_achieveIds.Add(achievements[i].id);
                        }
                    });
                }
            });
        }

        Static.s_playTime = Static.NowTime();

        m_animator.GetComponent<AnimatorCallback>().Play("Intro", () => {

            SceneManager.LoadScene("Main");
        });

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
}
