/*
 * Enables the Animator and plays the named state unless the shared intro flag is already set.
 * Playing IntroOFF sets that flag, so later starts skip playing.
 */
using UnityEngine;

public class PlayAnimation : MonoBehaviour {
    public string m_animationName;
	// Use this for initialization
	void Start () {
        if (Static.s_isPlayedIntro)
            return;

        if (m_animationName.CompareTo("IntroOFF") == 0)
            Static.s_isPlayedIntro = true;
        
        GetComponent<Animator>().enabled = true;
        GetComponent<Animator>().Play(m_animationName);
	}
}
