/*
 * Drives a Tween on this object from the slingshot's events: a shot calls Do and an init calls
 * Redo. doType picks which event plays the tween, and isStopToReset picks pause or reset for the
 * other. Start subscribes only if StageManager and a SlingShot on its shooter exist, and OnDestroy
 * unsubscribes.
 */
using UnityEngine;

public class TweenAfterShot : MonoBehaviour
{
    public Tween tween;
    public DoType doType = DoType.StopAfterShot;
    public bool isStopToReset;

    SlingShot shooter;

    void Start()
    {
        // Falls back to a Tween on the same object when none is assigned.
        if (tween == null)
        {
            tween = GetComponent<Tween>();
        }

        if (StageManager.Instance != null)
        {
            shooter = StageManager.Instance.shooter.GetComponent<SlingShot>();

            if (shooter != null)
            {
                shooter.InitCallback += Redo;
                shooter.ShootCallback += Do;
            }
        }
    }

    /// <summary>
    /// Unsubscribing keeps the shooter from calling into a destroyed component.
    /// </summary>
    void OnDestroy()
    {
        if (shooter != null)
        {
            shooter.InitCallback -= Redo;
            shooter.ShootCallback -= Do;
        }
    }

    /// <summary>
    /// StopAfterShot pauses the tween on a shot, or resets it when isStopToReset; PlayAfterShot
    /// starts it.
    /// </summary>
    void Do()
    {
        if (tween != null)
        {
            if (doType == DoType.StopAfterShot)
            {
                if (isStopToReset == false)
                {
                    tween.TweenPause();
                }
                else //isStopToReset==true
                {
                    tween.TweenReset(true);
                }
            }
            else //doType==DoType.PlayAfterShot
            {
                tween.TweenStart();
            }
        }
    }

    /// <summary>
    /// Mirror of Do: for example, PlayAfterShot with isStopToReset resets the tween each time the
    /// shooter re-inits.
    /// </summary>
    void Redo()
    {
        if (tween != null)
        {
            if (doType == DoType.StopAfterShot)
            {
                tween.TweenStart();
            }
            else //doType==DoType.PlayAfterShot
            {
                if (isStopToReset == false)
                {
                    tween.TweenPause();
                }
                else //isStopToReset==true
                {
                    tween.TweenReset(true);
                }
            }
        }
    }

    public enum DoType
    {
        StopAfterShot,
        PlayAfterShot
    };
}
