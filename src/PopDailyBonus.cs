/*
 * Daily bonus popup handler: closes by hiding its parent, plays animator states by name, and adds
 * cube or gold bonuses to static totals, refreshing the title screen if present, then saving.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopDailyBonus : MonoBehaviour {
    public void OnClose() {
        // With no parent, closing does nothing.
        if (transform.parent != null) {
            transform.parent.gameObject.SetActive(false);
        }
    }

    public void PlayAnimator(string name) {
        if (GetComponent<Animator>() != null) {
            GetComponent<Animator>().Play(name);
        }
    }

    public void GiveCubeBonus(int count) {
        Static.s_cubeCount = Static.s_cubeCount + count;
        if (TitleUI.Instance != null) {
            TitleUI.Instance.SetGotchaBtn();
        }
        Static.SaveUserData();
    }

    public void GiveCoinBonus(int count) {
        Static.s_goldCount = Static.s_goldCount + count;
        if (TitleUI.Instance != null) {
            TitleUI.Instance.SetGoldText();
        }
        Static.SaveUserData();
    }
}
