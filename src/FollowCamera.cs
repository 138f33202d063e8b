/*
 * Keeps this object at the main camera's x and y while holding its own starting z.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour
{
	private Camera targetCamera;
	private Vector3 position;
	private float objectDepth;
	private bool isFollow = true;

	void Start()
	{
		targetCamera = Camera.main;
		position = transform.position;
		objectDepth = position.z;

		if (StageManager.Instance != null)
			isFollow = StageManager.Instance.GetFollowCamra();
	}

	void Update()
	{
		if (isFollow && targetCamera != null)
		{
			position = targetCamera.transform.position;
			position.z = objectDepth;
			transform.position = position;

			// The flag is re-read only while following, so once StageManager returns false the
			// object stays put.
			if (StageManager.Instance != null)
				isFollow = StageManager.Instance.GetFollowCamra();
		}
	}
}
