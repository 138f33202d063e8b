/*
 * Reacts to the app pausing or resuming: on resume it may show an interstitial ad and cancels
 * notification 2, and on pause it schedules the ball notification.
 */
using UnityEngine;

public class InitAds : MonoBehaviour {
	void OnApplicationPause(bool pauseStatus) {
		if (!pauseStatus)
		{
            // resume
            if(!Static.s_isNoAds) {
                if(!Static.s_isShownAds) {
                    // The ad appears only when Static.NowTime minus s_playTime is greater than 10.
                    if(Static.NowTime()-Static.s_playTime > 10) {
                        InterstitialExitAds.Instance.Show();
                    }
                } else {
                    // When s_isShownAds is already set, this resume shows no ad and clears the
                    // flag, so a later resume can show one again.
                    Static.s_isShownAds = false;
                }
            }

			Assets.SimpleAndroidNotifications.NotificationManager.Cancel(2);
        } else {
            // pause
            Static.SetNotificationForBall();
        }
    }
		
}
