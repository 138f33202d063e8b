/*
 * Runs the scene transition overlay. HideScene shows the panel, scales the text mask and
 * background image up to full size, fades the golf ball in, and then calls done. Start plays the
 * reverse: it fades the ball out, shrinks the mask to nothing and grows the background to 25 times
 * its size, then deactivates the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class LoadScenePanel : MonoBehaviour {

    public static LoadScenePanel Instance = null;

    public RawImage m_golfBallImg;
    public Image m_sceneChangeImg;

    public Text m_loadingText;
    public Text m_loadingTextMask;

    public float m_textScaleInTime = 1f;
    public Ease m_textScaleInEaseType = Ease.InExpo;
    public float m_textScaleOutTime = 1f;
    public Ease m_textScaleOutEaseType = Ease.InExpo;

    public float m_ballFadeInTime = 1f;
    public Ease m_ballFadeInEaseType = Ease.InExpo;
    public float m_ballFadeOutTime = 1f;
    public Ease m_ballFadeOutEaseType = Ease.InExpo;

    public float m_bgScaleInTime = 1.5f;
    public Ease m_bgScaleInEaseType = Ease.InExpo;
    public float m_bgScaleOutTime = 1.5f;
    public Ease m_bgScaleOutEaseType = Ease.InExpo;

    void Awake() {
        // Later copies destroy themselves, so Instance keeps pointing at the first panel created.
        if(Instance == null) {
            Instance = this;
        }
        else if(Instance != this) {
            Destroy(gameObject);
            return;
        }
    }

    void Start() {
        transform.localScale = new Vector3(1, 1, 1);

        m_golfBallImg.DOFade(0, m_ballFadeOutTime).SetEase(m_ballFadeOutEaseType);

        m_loadingTextMask.transform.DOScale(new Vector3(0, 0, 0), m_textScaleOutTime).SetEase(m_textScaleOutEaseType);
        m_sceneChangeImg.transform.DOScale(new Vector3(25, 25, 1), m_bgScaleOutTime).SetEase(m_bgScaleOutEaseType).OnComplete(delegate
        {
            gameObject.SetActive(false);
        });
    }

    public void HideScene(Action done) {
        gameObject.SetActive(true);
        m_loadingTextMask.transform.DOScale(new Vector3(1, 1, 1), m_textScaleInTime).SetEase(m_textScaleInEaseType);
        m_sceneChangeImg.transform.DOScale(new Vector3(1, 1, 1), m_bgScaleInTime).SetEase(m_bgScaleInEaseType);
        // This second tween only times the callback. It waits m_bgScaleInTime and then runs 0.3 s
        // more toward the same scale, so with the default times done fires after 1.8 s.
        m_sceneChangeImg.transform.DOScale(new Vector3(1, 1, 1), 0.3f).SetDelay(m_bgScaleInTime).OnComplete(delegate
        {
            done();
        });
        m_golfBallImg.DOFade(1, m_ballFadeInTime).SetEase(m_ballFadeInEaseType);
    }
}
