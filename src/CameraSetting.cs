/*
 * Widens the main camera's field of view on screens whose aspect differs from 16:9, whether wider
 * or narrower.
 */
using UnityEngine;

public class CameraSetting : MonoBehaviour
{
	private float originFOV = 20f;

	void Awake()
	{
		originFOV = Camera.main.fieldOfView;

		FixedResolution ();
	}

	public void FixedResolution()
	{
		float targetAspect = 16f / 9f;
		float windowAspect = (float)Screen.width / Screen.height;
		float scaleheight = 1f;

		if (targetAspect < windowAspect)
			scaleheight = targetAspect / windowAspect;
		else if (targetAspect > windowAspect)
			scaleheight = windowAspect / targetAspect;

		// A 4:3 window gives scaleheight 0.75, so a FOV of 40 becomes 50.
		Camera.main.fieldOfView = originFOV + originFOV * (1f - scaleheight);
	}
}
