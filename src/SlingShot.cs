/*
 * Lets the player aim and launch a ball held by a rigidbody, by dragging with mouse or touch, or
 * in the editor with the axis keys. While aiming, it draws a dotted trajectory preview from copies
 * of a prefab. StageManager events turn aiming on through ShotReady and prepare each new shot
 * through Init. Update reads input only while isReady is set and no shot has been fired. A
 * released drag calls Shot, which greys the preview and fires either through shotAnimation or
 * directly with ShootBall, an impulse of dir times multiplyPower. After a shot, R resets the
 * stage.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DG.Tweening;

public class SlingShot : MonoBehaviour
{
    /// <summary>
    /// Aim at zero drag offset and the keyboard starting aim; each shot overwrites it when
    /// isMemorisePower is set.
    /// </summary>
    public Vector3 defaultPower = new Vector3 (1, 1, 0);
    /// <summary>
    /// Each drag aim component is clamped to plus or minus these x and y values; zero turns
    /// clamping off, and keyboard aim is never clamped.
    /// </summary>
    public Vector3 LimitPower = new Vector3 (16f, 9f, 0f);
    public float multiplyPower = 8;
    public int steps = 20;
    /// <summary>
    /// Number of periodStep intervals skipped before the first preview dot, so the preview starts
    /// ahead of the ball.
    /// </summary>
    public int disapearSteps = 2;
    public float periodStep = 0.1f;
    /// <summary>
    /// Aim change per screen pixel of drag, further scaled by tmpSensitive.
    /// </summary>
    public float drawSensitive = 0.05f;
    /// <summary>
    /// World z given to every preview dot.
    /// </summary>
    public float lineDepth = 1;
    /// <summary>
    /// Color given to the dots of the preview of a fired or cancelled shot.
    /// </summary>
    public Color disableLine = Color.black;
    public ShotUI shotUI;
    public ShotAnimation shotAnimation;
    public Rigidbody rigidBody;
    public GameObject prefabLine;
    public bool isAutoDirection = true;
    public bool isIgnoreLineColor;
    public bool isMemorisePower;
    public System.Action InitCallback;
    public System.Action ShootCallback;
    /// <summary>
    /// Start sets this to 640 / Screen.height, so a drag of the same fraction of screen height
    /// gives the same aim change; e.g. at 1280 pixels high it is 0.5.
    /// </summary>
    private float tmpSensitive = 1f;

    /// <summary>
    /// Parent of the current preview dots; tmpLineObject keeps the previous shot's greyed preview
    /// until the next shot replaces it.
    /// </summary>
    private GameObject lineObject;
    private GameObject tmpLineObject;
    /// <summary>
    /// Dots of the current preview, built lazily by DrawLine; null means they are rebuilt on the
    /// next draw.
    /// </summary>
    private List<GameObject> linePrefabs;
    private Ball ballInfo;
    /// <summary>
    /// Current aim vector, used both for the preview and for the launch impulse.
    /// </summary>
    private Vector3 dir = Vector3.zero;
    /// <summary>
    /// Size of vertical gravity, read in Init for the preview formula.
    /// </summary>
    private float gravity = 1;
    /// <summary>
    /// The z = 0 plane, used to map screen points to the world under a perspective camera.
    /// </summary>
    private Plane plane;
    /// <summary>
    /// Launch origin for the preview, set to this object's position in Init and at each drag start.
    /// </summary>
    private Vector3 startPos;
    private Vector3 startPoint;
    private bool isReady = false;
	private bool isShoot = false;
	private bool isKeyboard = false;
	private bool isBeginDrag = false;

	void Awake ()
	{
		// Adding the handlers in Awake and removing them in OnDestroy keeps the static events from
		// calling a destroyed object.
		StageManager.startAction += ShotReady;
		StageManager.nextAction += Init;
	}

	void OnDestroy ()
	{
		StageManager.startAction -= ShotReady;
		StageManager.nextAction -= Init;
	}

    void Start ()
    {
        plane = new Plane(-Vector3.forward, Vector3.zero);
        tmpSensitive = 640f / Screen.height;

        // Init runs here and again on every nextAction event.
        Init();
    }

	public void ShotReady ()
	{
		isReady = true;
	}

    void Update ()
    {
        // Input is ignored while the stage is paused; without a StageManager there is no pause
        // check.
        if (StageManager.Instance != null) {
            if (StageManager.Instance.m_isPause) {
                return;
            }
        }

        if (isReady && !isShoot) {
            // Keyboard
            if (Application.isEditor) {
                if (!isKeyboard) {
                    // Keyboard aiming turns on at the first nonzero axis and stays on until
                    // Escape.
                    isKeyboard = Input.GetAxis ("Horizontal") != 0 || Input.GetAxis ("Vertical") != 0;
                    // Starts from defaultPower only when no aim exists yet.
                    if (isKeyboard && dir.Equals (Vector3.zero)) {
                        dir = defaultPower;
                    }
                }

                if (isKeyboard) {
                    // Each frame adds a tenth of the axis value, so the aim changes at a rate tied
                    // to frame rate, with no LimitPower clamp.
                    dir.x += Input.GetAxis ("Horizontal") * 0.1f;
                    dir.y += Input.GetAxis ("Vertical") * 0.1f;

                    DrawLine ();

                    if (Input.GetKeyDown (KeyCode.S) || Input.GetKeyDown (KeyCode.T)) {
                        Shot ();
                    } else if (Input.GetKeyDown (KeyCode.Escape)) {
                        CancelDrawLine ();
                        dir = defaultPower;
                        isKeyboard = false;
                    }
                }
            }

            // A press that starts over UI is ignored, but a drag already begun is still tracked
            // when the pointer passes over UI.
            if (!CheckTouchUI() || isBeginDrag) {
                // Start Drag
                if (Input.GetMouseButtonDown (0)) {
                    startPos = transform.position;
                    startPoint = Input.mousePosition;
                    isBeginDrag = true;

                    // The cancel panel grows after a 0.5 s delay; a quick release hides it first.
                    ShowCancelPanel();
                    
                    if (shotUI != null) {
                        shotUI.BeginEffect (startPoint);
                    }
                }

                // Cancel Drag
                if (Input.GetMouseButtonDown (1)) {
                    isBeginDrag = false;
                    CancelDrawLine ();

                    if (shotUI != null) {
                        if (Application.isEditor) {
                            shotUI.CancelEffect (GetConvertPosition (Input.mousePosition));
                        } else if (Input.touchCount > 1) {
                            shotUI.CancelEffect (GetConvertPosition (Input.touches [1].position));
                        }
                    }

                    HideCancelPanel();
                }

                // Cancel Panel
                if (CheckCancelTouchUI()) {
                    isBeginDrag = false;
                    CancelDrawLine ();

                    if (shotUI != null) {
                        shotUI.CancelEffect (GetConvertPosition (Input.mousePosition));
                    }
                }

                // Dragging
                if (isBeginDrag) {
                    if (Input.GetMouseButton (0)) {
                        // The drag sound starts only when the aim changed since the last frame and
                        // the sound is not already playing.
                        if (dir != defaultPower + (Input.mousePosition - startPoint) * drawSensitive * tmpSensitive) {
                            if (!GetComponent<AudioSource>().isPlaying) {
                                GetComponent<AudioSource>().Play();
                            }
                        }
                        // Aim is defaultPower plus the pixel drag offset scaled by drawSensitive
                        // and tmpSensitive; e.g. a 100-pixel drag right at 640 pixels high and
                        // 0.05 adds 5 to x, turning (1, 1, 0) into (6, 1, 0).
                        dir = defaultPower + (Input.mousePosition - startPoint) * drawSensitive * tmpSensitive;

                        // e.g. with LimitPower (16, 9, 0), an x of 20 becomes 16 and a y of -12
                        // becomes -9.
                        if (LimitPower != Vector3.zero) {
                            if (dir.x < -LimitPower.x) {
                                dir.x = -LimitPower.x;
                            } else if (dir.x > LimitPower.x) {
                                dir.x = LimitPower.x;
                            }

                            if (dir.y < -LimitPower.y) {
                                dir.y = -LimitPower.y;
                            } else if (dir.y > LimitPower.y) {
                                dir.y = LimitPower.y;
                            }
                        }

                        DrawLine();
                    }

                    // End Drag
                    if (Input.GetMouseButtonUp (0)) {
                        // A release within 10 pixels of the start on both axes counts as a tap and
                        // cancels instead of firing.
                        if (Mathf.Abs (startPoint.x - Input.mousePosition.x) <= 10) {
                            if (Mathf.Abs (startPoint.y - Input.mousePosition.y) <= 10) {
                                isBeginDrag = false;
                                CancelDrawLine ();

                                if (shotUI != null) {
                                    if (Application.isEditor) {
                                        shotUI.CancelEffect (GetConvertPosition (Input.mousePosition));
                                    } else if (Input.touchCount > 1) {
                                        shotUI.CancelEffect (GetConvertPosition (Input.touches [1].position));
                                    }
                                }

                                HideCancelPanel();

                                // Leaving Update here keeps the tap from reaching Shot.
                                return;
                            }
                        }

						HideCancelPanel();
                        Shot ();

                        isBeginDrag = false;
                        if (shotUI != null) {
                            shotUI.EndEffect(GetConvertPosition(Input.mousePosition));
                        }
                    }
                }
            }
        } else {
			// This branch runs before ShotReady or after a shot; R resets the stage.
			if (Input.GetKeyDown (KeyCode.R)) {
				ShotReset ();
			}
		}
    }

    private bool CheckTouchUI ()
    {
        // Raycasts all UI under the pointer through the current EventSystem; any hit counts as
        // touching UI.
        PointerEventData eventData = new PointerEventData (EventSystem.current);
        eventData.position = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);

        List<RaycastResult> list = new List<RaycastResult> ();
        EventSystem.current.RaycastAll (eventData, list);

        return list.Count > 0;
    }

    private bool CheckCancelTouchUI ()
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        List<RaycastResult> list = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, list);

        if (list.Count > 0) {
            // The first hit tagged CancelPanel is shrunk to zero size over 0.2 s with DOTween and
            // reported as a cancel.
            int index = list.FindIndex(x => x.gameObject.CompareTag("CancelPanel"));
            if (index >= 0) {
                list[index].gameObject.GetComponent<RectTransform>().DOSizeDelta(new Vector2(0, 0), 0.2f);
                return true;
            }
        }

        return false;
    }

    private void ShowCancelPanel ()
    {
        if (StageManager.Instance != null) {
            if (StageManager.Instance.ui.cancelPanel != null) {
                // Grows the panel to height 35 over 0.2 s after a 0.5 s delay.
                StageManager.Instance.ui.cancelPanel.DOSizeDelta(new Vector2(0, 35), 0.2f).SetDelay(0.5f);
            }
        }
    }

    private void HideCancelPanel()
    {
        if (StageManager.Instance != null)
        {
            if (StageManager.Instance.ui.cancelPanel != null)
            {
                // DOKill stops a pending grow from ShowCancelPanel, whose delay could otherwise
                // reopen the panel after this shrink.
                StageManager.Instance.ui.cancelPanel.DOKill();
                StageManager.Instance.ui.cancelPanel.DOSizeDelta(new Vector2(0, 0), 0.2f);
            }
        }
    }

    public void Init ()
    {
        startPos = transform.position;
        rigidBody.isKinematic = false;

        // 初期ボール配置
        rigidBody.transform.DOMove(startPos, 0).OnComplete (() => {
            rigidBody.gameObject.SetActive(true);
            rigidBody.isKinematic = true;
        });

        // 重力の補正
        Vector3 gv = Physics.gravity;
        // The preview uses only the size of the vertical gravity.
        gravity = Mathf.Abs(gv.y);
        Physics.gravity = gv;

        if (StageManager.Instance != null) {
            StageManager.Instance.SetWind(true);
        }

        // 弾道ラインの初期化
        lineObject = new GameObject("Shoot Line");
        lineObject.transform.SetParent(transform, false);

        // Clearing isShoot lets Update accept aiming again.
        isShoot = false;

        if (InitCallback != null) {
            InitCallback ();
        }
    }

    private void Shot ()
    {
        // The preview is greyed and kept rather than destroyed, so the fired path stays visible
        // until the next shot.
        DrawLineDisable ();

        if (shotAnimation != null) {
            // With a shotAnimation, the launch is left to it, passing whether the aim points left;
            // without one the ball fires at once.
            shotAnimation.PlayAnimation ((dir.x < 0));
        } else {
            ShootBall();
        }

        if (ShootCallback != null) {
            ShootCallback();
        }

        // Blocks further aiming until Init runs.
        isShoot = true;
    }

    public void ShootBall ()
	{
		if (ballInfo == null) {
			ballInfo = rigidBody.GetComponent<Ball> ();
		}
		if (ballInfo != null) {
			ballInfo.Fly ();
		}

        rigidBody.GetComponent<Ball>().isGameOver = false;
		rigidBody.isKinematic = false;
        // e.g. aim (1, 1, 0) with multiplyPower 8 gives an impulse of (8, 8, 0).
        rigidBody.AddForce(dir * multiplyPower, ForceMode.Impulse);

        if (isMemorisePower)
        {
            defaultPower = dir;
        }

        if (StageManager.Instance != null) {
            StageManager.Instance.ShowReplayButton();
        }
    }

    public void ShotReset ()
    {
        if (StageManager.Instance != null) {
            // With a StageManager, the reset goes through ResetStage, which calls GameOver only if
            // the stage is not already over.
            ResetStage ();
        } else {
            Init ();
        }
    }

    private void ResetStage ()
    {
		if (StageManager.Instance != null) {
			if (!StageManager.Instance.isGameOver) {
				StageManager.Instance.GameOver ();
			}
		}
    }

    private void DrawLine ()
    {
        if (prefabLine != null) {
            Vector3 pos = Vector3.zero;
            // Same velocity as the launch impulse, so the preview follows the aim.
            Vector3 speed = dir * multiplyPower;

            // Speed and angle use only x and y; z is ignored.
            float magnitude = Mathf.Sqrt(speed.x * speed.x + speed.y * speed.y);
            float angle = Mathf.Rad2Deg * Mathf.Atan2(speed.y, speed.x);
            float x = 0, y = 0;

            if (linePrefabs == null) {
                linePrefabs = new List<GameObject>();
                if (lineObject == null) {
                    lineObject = new GameObject("Shoot Line");
                    lineObject.transform.SetParent(transform, false);
                }
                // Builds steps + 5 dots whose alpha falls from 1 at the first dot to 0 at index
                // steps; e.g. with 20 steps, dot 10 has alpha 0.5.
                for (int i = 0; i < steps + 5; i++) {
                    GameObject line = Instantiate (prefabLine, transform.position, Quaternion.identity);
                    // Parenting keeps the dot's world position.
                    line.transform.SetParent (lineObject.transform, true);

                    SpriteRenderer spRender = line.GetComponent<SpriteRenderer> ();
                    if (spRender != null) {
                        Color temp = spRender.color;
                        temp.a = 1f - (float)i / steps;
                        spRender.color = temp;
                    }

                    linePrefabs.Add (line);
                }
            }

            int maxIndex = 0;
            // Tracks the highest dot so the camera can follow the top of the arc.
            float maxHeight = -100f;
            for (int i = 0; i < linePrefabs.Count; i++) {
                // 调整为与物体预测轨迹一致
                float time = periodStep * disapearSteps + i * periodStep; // Time that will pass till the next step

                x = magnitude * time * Mathf.Cos (angle * Mathf.Deg2Rad); // Position on the X axis at this time
                // Projectile position with gravity raised by 0.25; e.g. speed (8, 8) at 0.2 s with
                // gravity 9.81 gives x = 1.6 and y = 1.6 − 10.06 × 0.04 / 2 ≈ 1.40.
                y = magnitude * time * Mathf.Sin (angle * Mathf.Deg2Rad) - ((gravity + 0.25f) * time * time) / 2; // Position on the Y axis at this time

                if (startPos.y + y > maxHeight)
                {
                    maxHeight = startPos.y + y;
                    maxIndex = i;
                }

                // Every dot's z is fixed to lineDepth.
                pos = new Vector3 (startPos.x + x, startPos.y + y, lineDepth);
                linePrefabs [i].transform.position = pos; 
            }

            bool isFollow = true;
            if (StageManager.Instance != null)
            {
                isFollow = StageManager.Instance.GetFollowCamra();
            }

            if (isFollow && GameCamera.Instance != null)
            {
                // The camera follows the highest dot of the arc.
                GameCamera.Instance.Follow(linePrefabs[maxIndex].transform, 15f);
            }
        }
    }

    private void ClearLinePrefabList ()
    {
        // Marks the current dots as a past shot. Sprites move one sorting order back; other dots
        // move 0.01 farther in z. The list is then dropped, so DrawLine builds new dots.
        if (linePrefabs != null) {
            for (int i = 0; i < linePrefabs.Count; i++) {
                SpriteRenderer spRender = linePrefabs [i].GetComponent<SpriteRenderer> ();
                if (spRender != null) {
                    spRender.sortingOrder--;
                } else {
                    Vector3 pos = linePrefabs [i].transform.position;
                    pos.z += 0.01f;
                    linePrefabs [i].transform.position = pos;
                }

                SpriteRenderer rend = linePrefabs [i].GetComponent<SpriteRenderer> ();
                if (rend != null) {
                    if (!isIgnoreLineColor) {
                        // Copies each dot's alpha into the disableLine field itself, so the dot
                        // keeps its fade; with isIgnoreLineColor the field's alpha is used as is.
                        disableLine.a = rend.color.a;
                    }
                    rend.color = disableLine;
                }
            }
            linePrefabs.Clear ();
            linePrefabs = null;
        }
    }

    private void DrawLineDisable ()
    {
        // Keeps one previous preview: the older one is destroyed, the current one becomes
        // tmpLineObject, and lineObject is cleared so DrawLine makes a new parent.
        ClearLinePrefabList ();
        if (tmpLineObject != null) {
            Destroy (tmpLineObject);
        }
        tmpLineObject = lineObject;
        lineObject = null;
    }

    private void CancelDrawLine ()
    {
        // Cancelling discards the current preview entirely.
        ClearLinePrefabList ();
        Destroy (lineObject);
        lineObject = null;
    }

    private Vector3 GetConvertPosition (Vector3 position)
    {
        // An orthographic camera maps directly, using the position's z of 0 for mouse input. A
        // perspective camera casts a ray onto the z = 0 plane, and a miss returns Vector3.zero.
        if (Camera.main.orthographic) {
            return Camera.main.ScreenToWorldPoint (position);
        } else {
            Ray ray = Camera.main.ScreenPointToRay (position);
            float rayDistance;

            if (plane.Raycast (ray, out rayDistance)) {
                return ray.GetPoint (rayDistance);
            }
        }

        return Vector3.zero;
    }
}
