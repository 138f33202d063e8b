// Stand-in for EasyTouch's Gesture and EasyTouchTrigger: no gesture recognition; the host or a test
// calls the game's gesture handlers with a Gesture, as EasyTouch would.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
	/// <summary>The gesture handed to a handler; the game's handlers read the mouse position instead.</summary>
	public class Gesture
	{
	}

	/// <summary>Marks an object whose gestures reach its handlers while enabled.</summary>
	public class EasyTouchTrigger : MonoBehaviour
	{
	}
}
