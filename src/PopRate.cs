/*
 * Rating popup whose buttons hide it and then run actions from the caller; the rate button opens
 * Define._rateUrl before its action.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PopRate : MonoBehaviour {
    public Button m_btnRate;
    public Button m_btnClose;

    public void SetButtonEvent(Action rate, Action close) {
        // Clearing listeners first stops repeated setup from firing an action more than once per
        // click.
        m_btnRate.onClick.RemoveAllListeners();
        m_btnClose.onClick.RemoveAllListeners();

        m_btnRate.onClick.AddListener(()=> {
            gameObject.SetActive(false);
            Application.OpenURL(Define._rateUrl);
            rate();
        });

        m_btnClose.onClick.AddListener(()=> {
            gameObject.SetActive(false);
            close();
        });
    }
}
