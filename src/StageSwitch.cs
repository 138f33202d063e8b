/*
 * Plays a named clip on the object's Animation component and calls the caller's callback once it
 * stops. The stage number text and challenge object are references for other code to set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class StageSwitch : MonoBehaviour {
	public Text m_textStageNum;
	public GameObject m_textChallenge;
	
	public Animation m_animation;
    private Action m_endAnimAction;

	public void OnPlayAnimation(string animationName, Action endAnimation) {
        m_endAnimAction = endAnimation;

		m_animation = GetComponent<Animation>();
		m_animation.Play(animationName);
		StartCoroutine("CheckEndAnimation");
	}

	IEnumerator CheckEndAnimation() {
		// Checks once per frame; if the clip is not playing at the start, the callback runs at
		// once inside StartCoroutine.
		while (m_animation.isPlaying) {
			yield return null;
		}

        m_endAnimAction();
	}
}
