/*
 * Plays a named clip on the object's Animation component and then invokes a callback from the
 * caller once playback stops; the two text fields are public references for other code to fill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class InfiniteSwitch : MonoBehaviour {
    public Text m_textInfiniteCount;
    public Text m_textBest;

    public Animation m_animation;
    private Action m_endAnimAction;
    
    public void OnPlayAnimation(string animationName, Action endAnimation) {
        // Stored before the coroutine starts so CheckEndAnimation can call it when playback ends.
        m_endAnimAction = endAnimation;

        m_animation = GetComponent<Animation>();
        m_animation.Play(animationName);
        StartCoroutine("CheckEndAnimation");
    }

    IEnumerator CheckEndAnimation() {
        // Polls once per frame until the clip stops, then runs the stored callback.
        while (m_animation.isPlaying) {
            yield return null;
        }

        m_endAnimAction();
    }
}
