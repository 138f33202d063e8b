/*
 * Plays legacy Animation clips on a character: a random idle loop that repeats itself, and
 * one-shot run, stop and warning clips that interrupt it. Coroutines are started and stopped by
 * name, so a one-shot can cancel the idle loop and any earlier one-shot. Each clip is registered
 * on the Animation component the first time it is used. A warning carries a callback, which fires
 * when the next one-shot coroutine finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Character animation.
/// </summary>
public class CharacterAnimation : MonoBehaviour {
    public Animation animation;
    public AnimationClip[] idleClip;
    public AnimationClip runClip;
    public AnimationClip stopClip;
    public AnimationClip warningClip;

    private bool isPlayAnimation = false;

    private System.Action m_endAction;

    public void Idle() {
        if (idleClip.Length > 0) {
            // Random.Range with ints excludes the upper bound, so any index from 0 to Length-1 can
            // come up; an empty array ends the idle loop.
            int index = Random.Range(0, idleClip.Length);
            PlayIdleAnimation(idleClip[index]);
        }
    }

    public void Run() {
        PlayAnimation(runClip);
    }

    public void Stop() {
        PlayAnimation(stopClip);
    }

    public void Warning(System.Action action) {
        m_endAction = action;
        PlayAnimation(warningClip);
    }

    public void PlayIdleAnimation(AnimationClip clip) {
        if (animation != null && clip != null) {
            StartCoroutine("PlayIdleAnimationAsync", clip);
        }
    }

    public IEnumerator PlayIdleAnimationAsync(AnimationClip clip) {
        if (animation != null && clip != null) {
            if (animation.GetClip(clip.name) == null) {
                animation.AddClip(clip, clip.name);
            }
            animation.Play(clip.name);
            while (animation.isPlaying) {
                yield return null;
            }
        }

        // Calling Idle after the clip ends picks a new random clip, which keeps idling going until
        // PlayAnimation stops this coroutine.
        Idle();
    }

    public void PlayAnimation(AnimationClip clip) {
        if (animation != null && clip != null) {
            if (isPlayAnimation) {
                // If Run or Stop interrupts a warning here, m_endAction stays set and fires when
                // the interrupting clip ends.
                StopCoroutine("PlayAnimationAsync");
            }

            StopCoroutine("PlayIdleAnimationAsync");
            StartCoroutine("PlayAnimationAsync", clip);
        }
    }

    public IEnumerator PlayAnimationAsync(AnimationClip clip) {
        if (animation != null && clip != null) {
            isPlayAnimation = true;
            if (animation.GetClip(clip.name) == null) {
                animation.AddClip(clip, clip.name);
            }
            animation.Stop();
            animation.Play(clip.name);
            while (animation.isPlaying) {
                yield return null;
            }
        }
        isPlayAnimation = false;

        // m_endAction runs once: later Run or Stop clips do not invoke it again.
        if (m_endAction != null)
        {
            m_endAction();
            m_endAction = null;
        }
    }
}
