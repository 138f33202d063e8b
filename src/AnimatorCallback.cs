using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a state of the object's Animator and calls back on the first frame after it has ended.
/// </summary>
public class AnimatorCallback : MonoBehaviour
{
    public void Play(string stateName, Action onEnd)
    {
        Animator animator = GetComponent<Animator>();
        animator.Play(stateName);
        StartCoroutine(WaitEnd(animator, stateName, onEnd));
    }

    IEnumerator WaitEnd(Animator animator, string stateName, Action onEnd)
    {
        while (animator.IsPlaying(stateName))
        {
            yield return null;
        }

        onEnd();
    }
}
