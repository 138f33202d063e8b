/*
 * Fades the CanvasGroup on this object to fully opaque or fully transparent over m_duration
 * seconds with a DOTween tween; the object must have a CanvasGroup.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Canvas alpha script.
/// </summary>
public class CanvasAlphaScript : MonoBehaviour {
    public float m_duration = 0.3f;

    public void SetVisible(bool isVisible) {
        if (isVisible) {
            GetComponent<CanvasGroup>().DOFade(1f, m_duration);
        }
        else {
            GetComponent<CanvasGroup>().DOFade(0f, m_duration);
        }
    }
}
