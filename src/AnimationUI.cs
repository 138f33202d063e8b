using UnityEngine;
using DG.Tweening;

/// <summary>
/// One ball icon of BallCounter: it pops in on Show and shrinks away on Hide, then is deactivated
/// at its full size so a later plain activation shows it again.
/// </summary>
public class AnimationUI : DialogUI
{
    public float m_duration = 0.3f;

    public override void Show()
    {
        base.Show();
        transform.DOKill();
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, m_duration);
    }

    public override void Hide()
    {
        transform.DOKill();
        transform.DOScale(Vector3.zero, m_duration).OnComplete(() =>
        {
            base.Hide();
            transform.localScale = Vector3.one;
        });
    }
}
