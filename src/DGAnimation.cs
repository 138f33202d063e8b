using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Number animations for UI labels.
/// </summary>
public class DGAnimation : DGSingleton<DGAnimation>
{
    /// <summary>
    /// Counts the label from one number to the other over the duration, each step printed with
    /// format (e.g. "N0"); it ends showing exactly the target.
    /// </summary>
    public void AnimateNumberUGUI(Text text, int from, int to, float duration, string format)
    {
        text.text = from.ToString(format);
        DOTween.To(v => text.text = ((int)v).ToString(format), from, to, duration);
    }
}
