using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The swing, hit and fall of a PvP character, played on the Animator beside it. The swing
/// launches the ball through PlayerController.ShootBall when the club meets it (m_impactTime
/// after the swing starts). Once the ball is shot the look-at part (the head) turns toward it.
/// </summary>
public class MultiShotAnimation : MonoBehaviour
{
    public PlayerController m_player;
    public Transform m_lookAt;
    public float m_impactTime = 0.3f;

    public Transform ball;

    Animator m_animator;
    bool m_isShot;
    bool m_isDying;

    void Awake()
    {
        m_animator = GetComponent<Animator>();
    }

    void LateUpdate()
    {
        if (m_isShot && ball != null && m_lookAt != null)
        {
            m_lookAt.LookAt(ball.position);
        }
    }

    public void SetIsShot(bool value)
    {
        m_isShot = value;
    }

    /// <summary>Back to the idle pose, the head resting at the body's height. A fall in progress plays out.</summary>
    public void InitAnimation(float bodyPosY)
    {
        if (m_isDying)
            return;

        m_player.character.SetHeadPos(bodyPosY, false);
        m_animator.Play("Idle", -1, 0f);
    }

    /// <summary>The swing toward the left (isLeft) or the right; the ball leaves at impact.</summary>
    public void PlayAnimation(bool isLeft, float bodyPosY)
    {
        m_player.character.SetHeadPos(bodyPosY, false);
        m_animator.Play(isLeft ? "Shot_Left" : "Shot_Right", -1, 0f);
        Invoke("Impact", m_impactTime);
    }

    void Impact()
    {
        m_player.ShootBall();
    }

    /// <summary>The hit: the head is punched.</summary>
    public void PlayDamageAnimation(float bodyPosY)
    {
        m_player.character.SetHeadPos(bodyPosY, true);
        m_animator.Play("Damage", -1, 0f);
    }

    /// <summary>The fall; onEnd runs when it has played out.</summary>
    public void PlayDieAnimation(Action onEnd)
    {
        m_isDying = true;
        m_animator.Play("Die", -1, 0f);
        StartCoroutine(WaitDie(onEnd));
    }

    IEnumerator WaitDie(Action onEnd)
    {
        while (m_animator.IsPlaying("Die"))
        {
            yield return null;
        }

        m_isDying = false;
        onEnd();
    }
}
