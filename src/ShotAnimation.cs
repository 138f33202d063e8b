using UnityEngine;

/// <summary>
/// The character's swing in a stage. It faces the aim, plays "Shot" on its Animator and,
/// at the moment of impact (m_impactTime seconds in), launches the ball through SlingShot.
/// </summary>
public class ShotAnimation : MonoBehaviour
{
    public SlingShot slingShot;
    public float m_impactTime = 0.3f;

    public void PlayAnimation(bool isLeft)
    {
        Vector3 scale = transform.localScale;
        scale.x = Mathf.Abs(scale.x) * (isLeft ? -1f : 1f);
        transform.localScale = scale;

        GetComponent<Animator>().Play("Shot", -1, 0f);
        Invoke("Impact", m_impactTime);
    }

    void Impact()
    {
        slingShot.ShootBall();
    }
}
