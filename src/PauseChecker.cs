/*
 * Opens the pause popup when the app goes to the background, or when OnPause is called directly,
 * but only while a stage is unpaused and no popup or scene switcher is visible.
 */
using UnityEngine;

public class PauseChecker : MonoBehaviour {
    public GameObject m_pausePop;
    void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) {
            OnPause();
        }
    }

    public void OnPause() {
        if (!m_pausePop.activeSelf && StageManager.Instance != null && StageManager.Instance.m_isPause == false && !StageManager.Instance.ui.stageSceneSwitcher.gameObject.activeSelf && !StageManager.Instance.ui.sceneSwitcher.gameObject.activeSelf) {
            StageManager.Instance.OnPause();
            // The popup animator sits on the pause popup's parent object, not on the popup itself.
            m_pausePop.transform.parent.GetComponent<Animator>().Play("POP_on");
        }
    }
}
