/*
 * Popup with two buttons whose actions come from the caller; each click hides the popup first and
 * then runs its action.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PopProfessional : MonoBehaviour {
    public Button m_btnInfinite;
    public Button m_btnClose;

    public void SetButtonEvent(Action play, Action close) {
        // Clearing old listeners first means repeated SetButtonEvent calls replace the actions
        // instead of adding them on top, so one click never runs several actions.
        m_btnInfinite.onClick.RemoveAllListeners();
        m_btnClose.onClick.RemoveAllListeners();

        m_btnInfinite.onClick.AddListener(() => {
            gameObject.SetActive(false);
            play();
        });

        m_btnClose.onClick.AddListener(() => {
            gameObject.SetActive(false);
            close();
        });
    }

    /// <summary>
    /// Goes back to the main scene and then to the title, but only if both managers exist.
    /// </summary>
    void OnPlayInfinite() {
        if (StageManager.Instance != null) {
            StageManager.Instance.GoToMain(() => {
                if (GameManager.Instance != null) {
                    GameManager.Instance.MoveTitle();
                }
            });
        }
    }
}
