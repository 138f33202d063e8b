using System;

/// <summary>
/// Plays m_animationName on the object's legacy Animation and calls back once it has stopped:
/// StageSwitch's play-and-wait, without a stage label.
/// </summary>
public class AnimationCallback : StageSwitch
{
    public string m_animationName;

    public void Play(Action onEnd)
    {
        OnPlayAnimation(m_animationName, onEnd);
    }
}
