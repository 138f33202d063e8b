/*
 * Starts or restarts a target Tween when this object's collider is hit, ignoring further hits
 * until the tween's duration plus 0.1 s has passed.
 */
using UnityEngine;

public class TweenCollider : MonoBehaviour
{
	public Tween tweenTarget;

	private bool isTween;

	public void OnCollisionEnter (Collision col)
	{
		if (!isTween && tweenTarget != null) {
			if (!tweenTarget.IsComplete()) {
				tweenTarget.TweenStart ();
			} else {
				tweenTarget.TweenReset();
			}
			isTween = true;
			Invoke("TweenCancel", tweenTarget.time + 0.1f);
		}
	}

	public void TweenCancel ()
	{
		isTween = false;
	}
}
