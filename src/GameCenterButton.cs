/*
 * Plays the Gamecenter_on or Gamecenter_off animator state for a true or false state, doing
 * nothing without an animator.
 */
using UnityEngine;

public class GameCenterButton : MonoBehaviour
{
    public Animator animator;

    //--------------------------------------------------
    public void ChangeState(bool state)
    {
        if(animator == null)
        {
            return;
        }

        if(state)
        {
            animator.Play("Gamecenter_on");
        }
        else
        {
            animator.Play("Gamecenter_off");
        }
    }

}
