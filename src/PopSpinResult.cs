/*
 * Reward popup for a spin. SetPopData stores the gold, cube and ball counts and shows only the
 * rewards above zero. OnGetResult adds them to the player's totals, moves the life refill time
 * back for the balls, and saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopSpinResult : MonoBehaviour
{
	public GameObject m_gold;
	public GameObject m_cube;
	public GameObject m_ball;
	public Text m_textGold;
	public Text m_textCube;
	public Text m_textBall;
	public Button m_btnOK;

	private int m_goldCount = 0;
	private int m_cubeCount = 0;
	private int m_ballCount = 0;

	public void SetPopData (int gold, int cube, int ball) 
	{
		if (gold <= 0) {
			m_gold.SetActive (false);
		} else {
			m_gold.SetActive (true);
		}
		if (cube <= 0) {
			m_cube.SetActive (false);
		} else {
			m_cube.SetActive (true);
		}
		if (ball <= 0) {
			m_ball.SetActive (false);
		} else {
			m_ball.SetActive (true);
		}
		m_goldCount = gold;
		m_cubeCount = cube;
		m_ballCount = ball;
		m_textGold.text = gold.ToString ("N0");
		m_textCube.text = cube.ToString ("N0");
		m_textBall.text = ball.ToString ("N0");
		// The button is re-enabled on every show, and OnGetResult disables it, so each show can be
		// claimed only once.
		m_btnOK.enabled = true;
		gameObject.SetActive (true);
	}

	public void OnGetResult() {
		m_btnOK.enabled = false;
		long time = Static.s_lifeTime - Static.NowTime ();
		float fillTime = Static.s_fillTime * 60;
		// Time left divided by the fill period in seconds, rounded up. For example, 250 s left
		// with s_fillTime 2 (120 s) gives ceil(2.08) = 3. A time already passed gives a negative
		// value, which is clamped to 0.
		int missingLives = Mathf.CeilToInt (time / fillTime);
		if (missingLives < 0) {
			missingLives = 0;
		}
		if(missingLives > 0) {
			int minus = m_ballCount;
			// If balls won exceed missing lives, the timer is moved back by the missing lives only;
			// 3 missing and 5 won moves it by 3 fill periods.
			if(missingLives - m_ballCount < 0) {
				minus = missingLives;
			}
			Static.s_lifeTime -= (int)(fillTime * minus);
		}
		// All won balls are added to the life count, even those beyond the missing count.
		Static.s_lifeCount += m_ballCount;
		Static.s_goldCount += m_goldCount;
		TitleUI.Instance.SetGoldText ();
		Static.s_cubeCount += m_cubeCount;
		TitleUI.Instance.SetGotchaBtn ();
		Static.SaveUserData ();
	}
}
