/*
 * Moves the camera upward to keep a followed target in view, and eases it back to its start
 * position when no target is set. Ball calls Follow every physics step and reads IsFollow to
 * decide whether a fall below the screen ends the shot. ZoomInClearEffect runs a slow-motion zoom
 * on a point and pauses the Update tracking until the camera has returned.
 */
using UnityEngine;
using DG.Tweening;

public class GameCamera : MonoBehaviour
{
	public static GameCamera Instance;

	// 카메라 속도
	public float cameraSpeed = 2f;
	public float topBoarder = 15f;

	private Transform followTarget;
	private Vector3 originPosition;
	private Vector3 changePosition;
	private Vector3 viewPort;
	// 최대 카메라 pos
	private float topPosition;

	private float limitFollow = 0;
	private bool isFollow = false;

	private bool m_isLastHole = false;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		originPosition = transform.position;
		float zPos = -transform.position.z;
		// This is the world y of the view's top edge, at a depth of minus the camera's start z.
		topPosition = Camera.main.ViewportToWorldPoint(Vector3.up + Vector3.forward * zPos).y;
	}

	void Update()
	{
		if (!m_isLastHole)
		{
			if (followTarget != null)
			{
				changePosition = transform.position;
				// The camera rises by however far target y plus topBoarder passes the top edge:
				// with topPosition 20 and topBoarder 15, a target at y 8 lifts it by 3. A nonzero
				// limitFollow caps the lift at limitFollow plus topBoarder, and 0 means there is
				// no cap.
				if (followTarget.position.y + topBoarder - topPosition > 0)
				{
					if (followTarget.position.y - topPosition <= limitFollow)
						changePosition.y = originPosition.y + (followTarget.position.y + topBoarder - topPosition);
					else if (limitFollow != 0)
						changePosition.y = originPosition.y + (limitFollow + topBoarder);
					else
						changePosition.y = originPosition.y + (followTarget.position.y + topBoarder - topPosition);
				}
				else
					changePosition.y = originPosition.y;

				transform.position = Vector3.Lerp(transform.position, changePosition, Time.deltaTime * cameraSpeed);
			}
			else
				transform.position = Vector3.Lerp(transform.position, originPosition, Time.deltaTime * cameraSpeed);

			// IsFollow reports this flag: it is true while the camera sits more than 0.05 from its
			// start height.
			if (Mathf.Abs(transform.position.y - originPosition.y) > 0.05f)
				isFollow = true;
			else
				isFollow = false;
		}
	}

    /// <summary>
    /// 공을 충돌 되면 따라다닌다.
    /// </summary>
    /// <param name="target"></param>
    /// <param name="limit"></param>
	public void Follow(Transform target, float limit = 0f)
	{
		followTarget = target;
		limitFollow = limit;
	}

	public bool IsFollow()
	{
		return isFollow;
	}

    public void ZoomInClearEffect(Vector2 pos)
    {
        float duration = 0.7f;

        // The time scale drops to 0.2 over 0.35 seconds, and m_isLastHole halts Update so that
        // only the tweens move the camera.
        DOTween.To(v => Time.timeScale = v, 1f, 0.2f, duration / 2f);

        m_isLastHole = true;

        float originfov = GetComponent<Camera>().fieldOfView;
        Vector3 originPosition = transform.position;
        float calcPosX = pos.x;



        float targetAspect = 16f / 9f;
        float windowAspect = (float)Screen.width / Screen.height;
        float scaleheight = 1f;

        if (targetAspect < windowAspect)
            scaleheight = targetAspect / windowAspect;
        else if (targetAspect > windowAspect)
            scaleheight = windowAspect / targetAspect;

        float zoomFov = 35f + 35f * (1f - scaleheight);

        // Target x is clamped to 8 times FOV over 45, and y (lifted by 3) to 8 times 45 over FOV,
        // so at FOV 45 both lie within -8 to 8.
        float calcMaxPosX = 8f * (originfov / 45f);
        if (calcPosX > calcMaxPosX)
            calcPosX = calcMaxPosX;
        else if (calcPosX < -calcMaxPosX)
            calcPosX = -calcMaxPosX;

        float calcMaxPosY = 8f * (45f / originfov);
        float calcPosY = pos.y + 3f;
        if (calcPosY < -calcMaxPosY)
            calcPosY = -calcMaxPosY;
        else if (calcPosY > calcMaxPosY)
            calcPosY = calcMaxPosY;

        transform.DOMove(new Vector3(calcPosX, calcPosY, originPosition.z), duration).SetEase(Ease.InOutQuart);
        GetComponent<Camera>().DOFieldOfView(zoomFov, duration).SetEase(Ease.InOutQuart).OnComplete(() => {
            DOTween.To(v => Time.timeScale = v, 0.2f, 1f, 0.3f);
        });
        // After the 0.7 second zoom, the camera returns to its current start point and FOV over
        // 0.5 seconds, and only then does Update resume.
        transform.DOMove(originPosition, 0.5f).SetDelay(duration).SetEase(Ease.Linear);
        GetComponent<Camera>().DOFieldOfView(originfov, 0.5f).SetDelay(duration).SetEase(Ease.Linear).OnComplete(() => {
            m_isLastHole = false;
        });
    }
}
