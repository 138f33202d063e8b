/*
 * Runs the stage map scene: it shows medals and a level arrow from saved progress, scrolls the
 * board along z with touch drags and flings, and moves a character along with it. Init runs from
 * Start. It marks stage and hard-stage nodes, records stage z positions, then tweens the map,
 * clouds and camera from an offset start to the selected stage. The drag handlers share position,
 * timing and speed fields for the length of one gesture. Every move goes through OnMoveCharacter,
 * so the character runs and faces the way the map scrolls. Other methods place friends' profile
 * pictures on stage nodes after a Facebook login, and switch scenes.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Facebook.Unity;
using UnityEngine.Networking;
using HedgehogTeam.EasyTouch;

public class MapController : MonoBehaviour {
	public Transform m_mapParent;
	public Transform m_hardMapParent;
    public Transform m_cloudParent;
	public Transform m_mapCharacter;
	public GameObject m_faceFrame;
    public GameObject m_multiSwitch;

	// 보드판 최상단과 최하단의 위치
	public float m_startPos;
	public float m_endPos;

    public float m_startCameraFieldOfView;
    public float m_endCameraFieldOfView;

    // 시작시 맵 위치값
    public float m_mapInitPos;
	public Transform m_ganpan;

	/// <summary>
	/// World z of each stage node whose name contains "Level", filled group by group in child order
	/// by Init; MoveMapToLevel indexes it, so Init must run first.
	/// </summary>
	private List<float> m_stagePosZ;
	private List<float> m_themePosZ;
	/// <summary>
	/// Face buttons that group several pictures on one stage; OnTouchStart calls OnMoveFace(false)
	/// on each of them.
	/// </summary>
	private List<FaceButton> m_faceButtons = new List<FaceButton> ();

	/// <summary>
	/// Scaled pointer position where the current one-direction stroke began; OnDrag resets it when
	/// the finger stops or turns back.
	/// </summary>
	private Vector2 m_downPos = new Vector2 ();
	private Vector2 m_upPos = new Vector2 ();
	private Vector2 m_dragPos = new Vector2 ();
	/// <summary>
	/// Scaled pointer position from the previous drag frame; the difference from it gives each
	/// frame's scroll amount.
	/// </summary>
	private Vector2 m_dragingPos = new Vector2 ();

	/// <summary>
	/// Stages per map group: level i lives at m_mapParent child (i / 10 + m_startIndex), grandchild
	/// (i % 10), so level 23 with m_startIndex 2 is child 4, grandchild 3.
	/// </summary>
	private int m_stageCount = 10;
	private float m_movePosZ;
	/// <summary>
	/// Screen-pixel to world-unit factor, 55 / Screen.height, so a drag across the full screen
	/// height scrolls 55 units on any resolution.
	/// </summary>
	private float m_distRatio = 1f;

	/// <summary>
	/// Time spent in the current stroke, added up in OnDrag; OnDragEnd divides the stroke distance
	/// by it to get a fling speed.
	/// </summary>
	private float m_startDeltaTime;
	/// <summary>
	/// The previous frame's y movement; its sign tells OnDrag when the finger has turned back.
	/// </summary>
	private float m_v1;

	/// <summary>
	/// Index of the first m_mapParent child that holds stages; the children before it are skipped
	/// in every index calculation.
	/// </summary>
	public int m_startIndex = 2;

	// 주의문구
	public PopCharacter m_popCharacter;
	public Text m_textGuidLine;
	public Text m_textHead;

	public static MapController Instance;
	private bool isMapMoving;

	private GameObject m_arrow;
	/// <summary>
	/// Number of drag frames in a row with no y movement; three or more cancel the fling in
	/// OnDragEnd.
	/// </summary>
	private int m_vZeroCount;

	/// <summary>
	/// Keeps the first instance as the static Instance and destroys the GameObject of any later
	/// duplicate.
	/// </summary>
	void Awake() { 
		if (Instance == null)
			Instance = this; 
		else if (Instance != this) {
			Destroy (this.gameObject);
		}
	}

	/// <summary>
	/// Scrolls to a level with the same 65-unit lead Init uses. The list index works back to index
	/// itself, e.g. 23 gives group 4 and stage 3, and so entry (4 - 2) * 10 + 3 = 23.
	/// </summary>
	public void MoveMapToLevel(int index, float duratrion) {
		int arrayIndex = (index / m_stageCount) + m_startIndex;
		int stageIndex = (index % m_stageCount);
		m_movePosZ = 65f - m_stagePosZ [((arrayIndex - m_startIndex) * m_stageCount) + stageIndex];

		// Clamp the target to the board range [m_endPos, m_startPos] so the view never stops past
		// either end.
		if (m_movePosZ > m_startPos) {
			m_movePosZ = m_startPos;
		}
		if (m_movePosZ < m_endPos) {
			m_movePosZ = m_endPos;
		}

		m_mapParent.DOMoveZ (m_movePosZ, duratrion).SetEase (Ease.OutExpo);
		if (m_cloudParent != null) {
			m_cloudParent.DOMoveZ (m_movePosZ, duratrion).SetEase (Ease.OutExpo);
		}
		// The character rests at local z = -target + 5, so a character above -target has to run
		// with direction 1, otherwise with -1.
		if (m_mapCharacter.localPosition.z > -m_movePosZ) {
			OnMoveCharacter (m_movePosZ, duratrion, 1);
		} else {
			OnMoveCharacter (m_movePosZ, duratrion, -1);
		}
	}

	void Start () {
		OnSetFacebookData ();
		HeadImage.Instance.SetImage (Static.s_headIndex);
		if (m_popCharacter != null) {
			m_popCharacter.SetHeadNameMain ();
			m_popCharacter.SetTotalLineTextMain ();
		}
		Init ();

		// The analytics calls are skipped when no instance of GoogleAnalyticsV4 exists.
		if(GoogleAnalyticsV4.getInstance()!=null)
		{
			GoogleAnalyticsV4.getInstance().LogEvent("Event", "Login", string.Empty, 0);
			GoogleAnalyticsV4.getInstance().LogScreen("Map Scene");
			GoogleAnalyticsV4.getInstance().DispatchHits();
		}

		int themeCount = 0;
		for (int i = 0; i < Static.s_themeOpenData.Count; i++) {
			if (Static.s_themeOpenData [i].GetIsOpen ()) {
				themeCount++;
			}
		}
		// The signboard sits 228 units further along per open theme; three open themes put it at z
		// 684.
		m_ganpan.localPosition = new Vector3 (0f, 0f, themeCount * 228f);
	}

	/// <summary>
	/// Shows a hard-stage medal for one theme in the same way Init does, then rebuilds the level
	/// arrow on the normal stage for s_highLevel.
	/// </summary>
	public void SetHardStageMedal (int themeIndex) {
		int medalIndex = Static.s_themeOpenData[themeIndex].GetMedalIndex();
		m_hardMapParent.GetChild (themeIndex).GetChild (0).gameObject.SetActive (true);
		// The medal mesh is chosen by medal index; for indices below 2 the medal's first child is
		// hidden as well.
		m_hardMapParent.GetChild (themeIndex).GetChild (0).GetComponent<MeshFilter> ().mesh = GameManager.Instance.m_medals [medalIndex];
		if (Static.s_themeOpenData[themeIndex].GetMedalIndex() < 2) {
			m_hardMapParent.GetChild(themeIndex).GetChild(0).GetChild(0).gameObject.SetActive(false);
		}

		if (m_arrow != null) {
			Destroy (m_arrow);
		}
		int arrayIndex = (Static.s_highLevel / m_stageCount) + m_startIndex;
		int stageIndex = (Static.s_highLevel % m_stageCount);

		if (m_arrow != null) {
			Destroy (m_arrow);
		}
		m_arrow = Instantiate (GameManager.Instance.m_levelArrowObject);
		m_arrow.transform.SetParent (m_mapParent.GetChild (arrayIndex).GetChild (stageIndex));
		m_arrow.transform.localPosition = new Vector3 (0f, 1.0f, 0f);
		m_arrow.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Sets up the scene in order: medals, stage positions, the target for the selected stage, the
	/// arrow, the popup, then the opening tweens for the map, clouds, character and camera.
	/// </summary>
	private void Init() {
		for(int i = 0; i < Static.s_mapData.Count; i++)
		{
			int arrayIndex = (i / m_stageCount) + m_startIndex;
			int stageIndex = (i % m_stageCount);
			// A medal index of -1 or below means no medal, and the medal node (child 1 of the
			// stage) is hidden.
			if (Static.s_mapData [i].GetMedalIndex () > -1) {
				int medalIndex = Static.s_mapData [i].GetMedalIndex ();
				m_mapParent.GetChild(arrayIndex).GetChild(stageIndex).GetChild(1).gameObject.SetActive(true);
				m_mapParent.GetChild(arrayIndex).GetChild(stageIndex).GetChild(1).GetComponent<MeshFilter> ().mesh = GameManager.Instance.m_medals [medalIndex];
				if (Static.s_mapData [i].GetMedalIndex () < 2) {
					m_mapParent.GetChild (arrayIndex).GetChild (stageIndex).GetChild (1).GetChild (0).gameObject.SetActive (false);
				}
			} else {
				m_mapParent.GetChild(arrayIndex).GetChild(stageIndex).GetChild(1).gameObject.SetActive(false);
			}
		}

		if (m_hardMapParent != null) {
			for (int i = 0; i < Static.s_themeOpenData.Count; i++) {
				// Themes beyond the number of hard-map children are skipped, so extra theme data
				// does not index past the children.
				if (m_hardMapParent.childCount > i) {
					if (Static.s_themeOpenData [i].GetMedalIndex () > -1) {
						int medalIndex = Static.s_themeOpenData [i].GetMedalIndex ();
						m_hardMapParent.GetChild (i).GetChild (0).gameObject.SetActive (true);
						m_hardMapParent.GetChild (i).GetChild (0).GetComponent<MeshFilter> ().mesh = GameManager.Instance.m_medals [medalIndex];
						if (Static.s_themeOpenData [i].GetMedalIndex () < 2) {
							m_hardMapParent.GetChild (i).GetChild (0).GetChild (0).gameObject.SetActive (false);
						}
					} else {
						m_hardMapParent.GetChild (i).GetChild (0).gameObject.SetActive (false);
					}
				}
			}
		}

		m_distRatio = 55f / Screen.height;
		// Positions are read here, before the map is moved below, so they are world z values at
		// the scene's authored layout.
		m_stagePosZ = new List<float> ();
		for (int array = m_startIndex; array < m_mapParent.childCount; array++) {
			for (int stage = 0; stage < m_mapParent.GetChild (array).childCount; stage++) {
				if (m_mapParent.GetChild (array).GetChild (stage).name.Contains ("Level")) {
					m_stagePosZ.Add (m_mapParent.GetChild (array).GetChild (stage).position.z);
				}
			}
		}

		// Clamps selectedStage to the last stage so the child lookup below stays in range.
		if (GameManager.Instance.selectedStage >= GameManager.Instance.stageCount) {
			GameManager.Instance.selectedStage = GameManager.Instance.stageCount - 1;
		}

		int selectedArrayIndex = (GameManager.Instance.selectedStage / m_stageCount) + m_startIndex;
		int selectedStageIndex = (GameManager.Instance.selectedStage % m_stageCount);

		// The map is placed so that the target stage ends up 65 units ahead along z.
		float startApproachDistance = 65f;
		m_movePosZ = startApproachDistance - m_mapParent.GetChild (selectedArrayIndex).GetChild (selectedStageIndex).position.z;

		if (GameManager.Instance.m_levelArrowObject != null && Static.s_highLevel < GameManager.Instance.stageCount) {
			// The arrow goes on a normal stage when s_highLevel is 0, is not a multiple of 20, or
			// is a multiple of 20 whose finished theme (s_highLevel / 20 - 1) is open. For
			// example, 40 with theme 1 open uses stage 40; if theme 1 is closed, the arrow goes on
			// hard-map child 1 instead.
			if (Static.s_highLevel == 0 || (Static.s_highLevel > 0 && ((Static.s_highLevel % 20 == 0 && Static.s_themeOpenData [(Static.s_highLevel / 20) - 1].GetIsOpen ()) || Static.s_highLevel % 20 != 0))) {
				
				int arrayIndex = (Static.s_highLevel / m_stageCount) + m_startIndex;
				int stageIndex = (Static.s_highLevel % m_stageCount);

				if (m_arrow != null) {
					Destroy (m_arrow);
				}
				m_arrow = Instantiate (GameManager.Instance.m_levelArrowObject);
				m_arrow.transform.SetParent (m_mapParent.GetChild (arrayIndex).GetChild (stageIndex));
				m_arrow.transform.localPosition = new Vector3 (0f, 1.0f, 0f);
				m_arrow.transform.localScale = Vector3.one;
			} else {
				if (m_hardMapParent.childCount > Static.s_highLevel / 20 - 1) {
					if (m_arrow != null) {
						Destroy (m_arrow);
					}
					m_arrow = Instantiate (GameManager.Instance.m_levelArrowObject);
					m_arrow.transform.SetParent (m_hardMapParent.GetChild (Static.s_highLevel / 20 - 1));
					m_arrow.transform.localPosition = new Vector3 (0f, 1.0f, 0f);
					m_arrow.transform.localScale = Vector3.one;
					// Here the camera target becomes the hard stage instead of the selected stage.
					m_movePosZ = startApproachDistance - m_hardMapParent.GetChild (Static.s_highLevel / 20 - 1).position.z;
				}
			}
		}

		if (Static.s_isOpenThemePop) {
			// The theme index comes from the selected stage: selectedStage 19 gives (19 + 1) / 20
			// - 1 = 0. The flag is then cleared so the popup shows once.
			TitleUI.Instance.m_popupThemeOpen.GetComponent<StagePopupUI> ().Show ((GameManager.Instance.selectedStage + 1) / 20 - 1, true);
			Static.s_isOpenThemePop = false;
		}
		if (m_movePosZ > m_startPos) {
			m_movePosZ = m_startPos;
		}
		if (m_movePosZ < m_endPos) {
			m_movePosZ = m_endPos;
		}

		// The map starts offset by m_mapInitPos and can overshoot the board by at most 5 units,
		// then tweens back to m_movePosZ, which gives a sweeping entrance.
		float setPosZ = m_movePosZ;
		if (m_mapInitPos > 0) {
			if (setPosZ + m_mapInitPos > m_startPos + 5f) {
				setPosZ = m_startPos + 5f;
			} else {
				setPosZ += m_mapInitPos;
			}
		} else {
			if (setPosZ + m_mapInitPos < m_endPos - 5f) {
				setPosZ = m_endPos - 5f;
			} else {
				setPosZ += m_mapInitPos;
			}
		}
		m_mapParent.position = new Vector3 (m_mapParent.transform.position.x, m_mapParent.transform.position.y, setPosZ);
		if (m_cloudParent != null) {
			m_cloudParent.position = new Vector3 (0, 1, setPosZ);
		}
		// The character starts 145 units past its resting spot (-m_movePosZ + 5), so it visibly
		// runs into place during the opening tween.
		m_mapCharacter.localPosition = new Vector3 (m_mapCharacter.localPosition.x, m_mapCharacter.localPosition.y, -m_movePosZ + 150f);

		Camera.main.fieldOfView = m_startCameraFieldOfView;
		m_mapParent.DOMoveZ (m_movePosZ, 3f).SetEase (Ease.OutExpo);
		if (m_cloudParent != null) {
			m_cloudParent.DOMoveZ (m_movePosZ, 9f).SetEase (Ease.OutExpo);
		}

		if (m_mapCharacter.localPosition.z > -m_movePosZ) {
			OnMoveCharacter (m_movePosZ, 3f, 1);
		} else {
			OnMoveCharacter (m_movePosZ, 3f, -1);
		}

		// Widens the field of view for screens that differ from 16:9. A 2:1 screen gives
		// standardSize 0.889 and an end FOV 11% wider; a 4:3 screen gives 0.75 and 25% wider.
		float designAspect = 16.0f / 9.0f;
		float deviceAspect = (float)Screen.width / Screen.height;
		float standardSize = 1.0f;
		if (designAspect < deviceAspect) { 
			standardSize = designAspect / deviceAspect;
		}
		else if (designAspect > deviceAspect) {  
			standardSize = deviceAspect / designAspect;
		}
		float defaultFieldOfView = m_endCameraFieldOfView;
		float cameraFieldOfView = defaultFieldOfView + m_endCameraFieldOfView * (1f - standardSize);
		Camera.main.DOFieldOfView (cameraFieldOfView, 3.0f).SetEase (Ease.OutExpo);
	}

	/// <summary>
	/// A touch stops all map, cloud and character tweens, pulls the map back inside the board plus
	/// 10 units of slack, and resets the still-frame count.
	/// </summary>
	public void OnTouchStart (Gesture g) {
		for (int i = 0; i < m_faceButtons.Count; i++) {
			m_faceButtons [i].OnMoveFace (false);
		}

		m_mapParent.DOKill ();
		if (m_cloudParent != null) {
			m_cloudParent.DOKill ();
		}
		m_mapCharacter.DOKill ();
		float curMapPosZ = m_mapParent.position.z;
		if (curMapPosZ > m_startPos + 10f) {
			curMapPosZ = m_startPos + 10f;
		}
		if (curMapPosZ < m_endPos - 10f) {
			curMapPosZ = m_endPos - 10f;
		}
		m_mapParent.position = new Vector3 (m_mapParent.transform.position.x, m_mapParent.transform.position.y, curMapPosZ);
		if (m_cloudParent != null) {
			m_cloudParent.DOMoveZ (curMapPosZ, 2f);
		}
		// The character's current facing, the sign of scale z, is kept as the direction.
		if (m_mapCharacter.localScale.z > 0) {
			OnMoveCharacter (curMapPosZ, 2f, 1);
		} else {
			OnMoveCharacter (curMapPosZ, 2f, -1);
		}
		m_vZeroCount = 0;
	}

	/// <summary>
	/// Starts a gesture: it records the scaled pointer position as both the stroke start and the
	/// last frame, and stops running tweens so dragging takes over.
	/// </summary>
	public void OnDragStart(Gesture g) {
		m_distRatio = 55f / Screen.height;
		m_downPos = Input.mousePosition * m_distRatio;
		m_dragingPos = Input.mousePosition * m_distRatio;
		m_startDeltaTime = Time.deltaTime;
		m_mapParent.DOKill ();
		if (m_cloudParent != null) {
			m_cloudParent.DOKill ();
		}
		m_mapCharacter.DOKill ();
	}

	public void OnDrag (Gesture g) {
		m_dragPos = Input.mousePosition * m_distRatio;
		// The map follows the finger's y movement since the last frame. On a 1080-pixel screen, a
		// 100-pixel move up adds about 5.1 to z.
		float curMapPosZ = m_mapParent.position.z - (m_dragingPos.y - m_dragPos.y);
		if (curMapPosZ > m_startPos + 10f) {
			curMapPosZ = m_startPos + 10f;
		}
		if (curMapPosZ < m_endPos - 10f) {
			curMapPosZ = m_endPos - 10f;
		}
		m_mapParent.position = new Vector3 (m_mapParent.transform.position.x, m_mapParent.transform.position.y, curMapPosZ);
		if (m_cloudParent != null) {
			m_cloudParent.DOMoveZ (curMapPosZ, 2f);
		}
		m_startDeltaTime += Time.deltaTime;

		// The stroke restarts when the finger is back at the stroke start or has turned back
		// against the previous frame's movement, so the fling speed only measures the last steady
		// push.
		if (m_dragPos.y - m_downPos.y == 0 || (m_dragPos.y - m_downPos.y) * m_v1 < 0) {
			m_downPos = m_dragPos;
			m_startDeltaTime = Time.deltaTime;
		}

		m_v1 = m_dragPos.y - m_dragingPos.y;
		if (m_v1 == 0) {
			m_vZeroCount++;
		}
		else{
			m_vZeroCount=0;
		}
		// When there is no movement this frame, the character's target is left as it was.
		if (m_v1 < 0) {
			OnMoveCharacter (curMapPosZ, 2f, -1);
		} else if (m_v1 > 0) {
			OnMoveCharacter (curMapPosZ, 2f, 1);
		}
		m_dragingPos = m_dragPos;
	}

	/// <summary>
	/// Turns the last stroke into a fling. vy = stroke distance / (stroke time / 5), capped at 750
	/// for upward speed only, and the travel is vy * 0.2. For example, 10 units in 0.5 s gives vy
	/// 100 and 20 units of travel.
	/// </summary>
	public void OnDragEnd(Gesture g) {
		float vy = 0f;
		m_upPos = Input.mousePosition * m_distRatio;
		if (m_startDeltaTime > 0) {
			vy = ((m_dragingPos.y - m_downPos.y) / (m_startDeltaTime/5f));
		}

		// Three or more still frames at the end mean the finger stopped, so there is no fling.
		if (m_vZeroCount >= 3) {
			vy = 0;
		}
		if (vy > 750f) {
			vy = 750f;
		}
		m_startDeltaTime = 0.2f;
		int dir = 1;
		// A speed of zero also gives direction -1.
		if (vy > 0) {
			dir = 1;
		}
		else {
			dir = -1;
		}
		float ypoint = vy * m_startDeltaTime;

		Vector3 p1 = m_mapParent.position;

		// A map already at or past either end springs back to that end instead of flinging.
		if (m_mapParent.position.z >= m_startPos) {
			m_mapParent.DOMoveZ (m_startPos, 2f).SetEase (Ease.OutExpo);
			if (m_cloudParent != null) {
				m_cloudParent.DOMoveZ (m_startPos, 4f).SetEase (Ease.OutExpo);
			}
			if (m_mapCharacter.localPosition.z > -m_startPos) {
				OnMoveCharacter (m_startPos, 2f, 1);
			} else {
				OnMoveCharacter (m_startPos, 2f, -1);
			}

		}
		if (m_mapParent.position.z <= m_endPos) {
			m_mapParent.DOMoveZ (m_endPos, 2f).SetEase (Ease.OutExpo);
			if (m_cloudParent != null) {
				m_cloudParent.DOMoveZ (m_endPos, 4f).SetEase (Ease.OutExpo);
			}
			if (m_mapCharacter.localPosition.z > -m_endPos) {
				OnMoveCharacter (m_endPos, 2f, 1);
			} else {
				OnMoveCharacter (m_endPos, 2f, -1);
			}
		}

		// Only a map strictly inside the board flings; the fling target is clamped to the board
		// ends.
		if (m_mapParent.position.z < m_startPos) {
			if (m_mapParent.position.z > m_endPos) {
				float moveZ = p1.z + ypoint;
				if (moveZ >= m_startPos) {
					moveZ = m_startPos;
				}
				else if (moveZ <= m_endPos) {
					moveZ = m_endPos;
				}
				m_mapParent.DOMoveZ (moveZ, 3f).SetEase (Ease.OutExpo);
				if (m_cloudParent != null) {
					m_cloudParent.DOMoveZ (moveZ, 6f).SetEase (Ease.OutExpo);
				}
				OnMoveCharacter (moveZ, 3f, dir);
			}
		}
	} 

	/// <summary>
	/// The character rests at local z = -moveZ + 5, where characterPosZ equals 5. It runs only when
	/// it is more than 0.05 away from that rest value, on either side.
	/// </summary>
	private void OnMoveCharacter(float moveZ, float duration, int direction) {
		Vector3 orgScale = m_mapCharacter.localScale;
		float characterPosZ = m_mapCharacter.localPosition.z + moveZ;
		// Faces the character the requested way at once; the tween callbacks below turn it forward
		// again on arrival.
		m_mapCharacter.localScale = new Vector3 (orgScale.x, orgScale.y, Mathf.Abs(orgScale.z) * direction);

		if (Mathf.Abs (characterPosZ - 5f) > 0.05f) {
			m_mapCharacter.GetComponent<CharacterAnimation> ().Run ();

			m_mapCharacter.DOKill ();
			// While running, the character faces negative scale below the target and positive
			// above it. Within 0.1 of the target it faces forward and goes idle, before the tween
			// ends.
			m_mapCharacter.DOLocalMoveZ(-moveZ + 5f, duration).OnUpdate(()=>{
				Vector3 v = m_mapCharacter.localPosition;
				if(v.z < -moveZ + 5f){
					if(m_mapCharacter.localPosition.z+0.1f > -moveZ + 5f){
						m_mapCharacter.localScale = new Vector3 (orgScale.x, orgScale.y, Mathf.Abs(orgScale.z));
						m_mapCharacter.GetComponent<CharacterAnimation>().Idle();
					}else{
						m_mapCharacter.localScale = new Vector3 (orgScale.x, orgScale.y, Mathf.Abs(orgScale.z) * -1f);
					}
				}else{
					if(m_mapCharacter.localPosition.z-0.1f <= -moveZ + 5f){
						m_mapCharacter.localScale = new Vector3 (orgScale.x, orgScale.y, Mathf.Abs(orgScale.z));
						m_mapCharacter.GetComponent<CharacterAnimation>().Idle();
					}else{
						m_mapCharacter.localScale = new Vector3 (orgScale.x, orgScale.y, Mathf.Abs(orgScale.z) * 1f);
					}
				}
			}).OnComplete (()=>{
				m_mapCharacter.localScale = new Vector3 (orgScale.x, orgScale.y, Mathf.Abs(orgScale.z));
				m_mapCharacter.GetComponent<CharacterAnimation>().Idle();
			});
		}
	}

	/// <summary>
	/// Plays the warning animation, then goes idle and faces the character forward again.
	/// </summary>
	public void OnShowWarningPicket() {
		m_mapCharacter.GetComponent<CharacterAnimation> ().Warning (()=>{
			m_mapCharacter.GetComponent<CharacterAnimation> ().Idle ();
			Vector3 orgScale = m_mapCharacter.localScale;
			m_mapCharacter.localScale = new Vector3 (orgScale.x, orgScale.y, Mathf.Abs(orgScale.z));
		});
	}

	/// <summary>
	/// Places friends' profile pictures on the stages they have reached. Each picture arrives in
	/// its own callback, so the per-stage counters are filled in the order the downloads finish.
	/// </summary>
	public void OnSetFacebookData() {
		m_faceButtons.Clear ();
		FBManager.InitLogin (node => {
			Static.s_facebookId = node["id"].str;

			List<int> stageFriendCount = new List<int>();
			List<List<FaceButton>> stageFriendFace = new List<List<FaceButton>>();
			// Per-stage count and list of placed faces, one entry for each stage.
			for (int i = 0; i < GameManager.Instance.stageCount; i++) {
				stageFriendCount.Add(0);
				stageFriendFace.Add(new List<FaceButton>());
			}
			if (TitleUI.Instance != null && TitleUI.Instance.m_facebookBtn) {
				TitleUI.Instance.m_facebookBtn.SetActive(false);
			}
			// Each score entry holds the user's level as "score"; entries that match the logged-in
			// id are marked as the user's own.
			FBManager.GetScoreWithFriends(rankNode => {
				for (int j = 0; j < rankNode["data"].Count; j++) {
					JSONObject friendData = rankNode ["data"] [j];
					bool isMe = false;
					int level = (int)friendData ["score"].n;
					if (Static.s_facebookId.CompareTo (friendData ["user"] ["id"].str) == 0) {
						isMe = true;
					}
					FB.API (Util.GetPictureURL (friendData ["user"] ["id"].str, 100, 100), HttpMethod.GET, (IGraphResult result) => {
						if (result.Error != null) {
						} else {
							if (level >= GameManager.Instance.stageCount) {
								level = GameManager.Instance.stageCount - 1;
							}
							// A stage shows at most three faces. A later entry that is the user
							// replaces the picture on the third face, so the user's face is still
							// shown.
							if (stageFriendCount[level] >= 3) {
								if (isMe) {
									Sprite sprite = Sprite.Create (result.Texture as Texture2D, new Rect (0, 0, result.Texture.width, result.Texture.height), Vector2.one * 0.5f, 100);
									stageFriendFace[level][2].transform.GetChild (0).GetComponent<SpriteRenderer> ().sprite = sprite;
									stageFriendFace [level] [2].m_isMe = true;
								}
							}
							if (stageFriendCount[level] < 3) {
								GameObject faceObj = Instantiate (m_faceFrame);
								int stageArrayIndex = (level / m_stageCount) + m_startIndex;
								int stageCellIndex = (level % m_stageCount);
								Transform stage = m_mapParent.GetChild (stageArrayIndex).GetChild (stageCellIndex);
								faceObj.transform.SetParent (stage);
								faceObj.transform.localPosition = new Vector3(11f, 2.5f, 0f);
								faceObj.transform.localScale = new Vector3(5f, 5f, 1f);

								Sprite sprite = Sprite.Create (result.Texture as Texture2D, new Rect (0, 0, result.Texture.width, result.Texture.height), Vector2.one * 0.5f, 100);
								faceObj.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = sprite;
								// Sorting order falls by 3 per level and rises by 1 per face
								// within the stage. With 100 stages, level 13's second face gets
								// 300 - 39 + 6 + 1 = 268.
								faceObj.GetComponent<SpriteRenderer>().sortingOrder = GameManager.Instance.stageCount * 3 - level * 3 + 6 + stageFriendCount[level];
								faceObj.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = GameManager.Instance.stageCount * 3 - level * 3 + 6 + stageFriendCount[level];
								stageFriendCount[level]++;
								faceObj.GetComponent<FaceButton> ().m_isMe = isMe;

								stageFriendFace [level].Add (faceObj.GetComponent<FaceButton> ());

								faceObj.GetComponent<EasyTouchTrigger> ().enabled = false;

								// Once a stage has two or more faces, the newest face turns
								// touchable, gathers the stage's faces as children and lays them
								// out. If one of them is the user's, its picture is swapped onto
								// the newest face.
								if (stageFriendCount[level] > 1) {
									for (int i = stageFriendFace [level].Count - 1; i >= 0; i--) {
										faceObj.GetComponent<EasyTouchTrigger> ().enabled = true;
										faceObj.GetComponent<BoxCollider> ().enabled = true;
										if (stageFriendFace[level][i].m_isMe) {
											Sprite childSprite = stageFriendFace[level][i].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;
											Sprite mainSprite = faceObj.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;
											stageFriendFace[level][i].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = mainSprite;
											faceObj.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = childSprite;
										}
										faceObj.GetComponent<FaceButton> ().m_children.Add (stageFriendFace [level] [i].transform);
										faceObj.GetComponent<FaceButton> ().SetChildPos ();

										m_faceButtons.Add (faceObj.GetComponent<FaceButton> ());
									}
								}

							}
						}
					});
				}
			}, () => {
			});
		}, () => {
			if (TitleUI.Instance != null && TitleUI.Instance.m_facebookBtn) {
				TitleUI.Instance.m_facebookBtn.SetActive(true);
				if(Static.s_isGetFacebookGold) {
					TitleUI.Instance.m_facebookGoldText.SetActive(false);
				}
			}
		});
	}

	public void OnFacebookLogin() {
		FBManager.Login(node => {
			if (TitleUI.Instance != null && TitleUI.Instance.m_facebookBtn) {
				TitleUI.Instance.m_facebookBtn.SetActive(false);
			}
			// The 1000-gold login reward is given once, guarded by s_isGetFacebookGold and saved
			// straight away; for example, 2500 becomes 3500 and is shown with group separators.
			if(!Static.s_isGetFacebookGold) {
				Static.s_goldCount += 1000;
				Static.s_isGetFacebookGold = true;
				TitleUI.Instance.m_textGold.text = Static.s_goldCount.ToString("N0");
				Static.SaveUserData();
			}
			Static.s_facebookId = node["id"].str;
			FBManager.GetScoreWithFriends(rankNode => {
				for (int j = 0; j < rankNode["data"].Count; j++) {
					JSONObject friendData = rankNode ["data"] [j];
					bool isMe = false;
					int level = (int)friendData ["score"].n;
					if (Static.s_facebookId.CompareTo (friendData ["user"] ["id"].str) == 0) {
						isMe = true;
					}
				}
				// The Main scene is reloaded after the score request succeeds.
				GameManager.MoveScene("Main");
			}, () => {
			});
		}, () => {
		});
	}

	public void OnGoToMultiScene(Button sender) {
		// Nothing happens if the Game Center login fails. On success the button is disabled to
		// block repeat taps, and the switch animation and scene change run whether or not the rank
		// load succeeds.
		GameCenterController.Instance.LoginGameCenter (delegate(bool success) {
			if (success == true) {
				sender.enabled = false;
				WebManager.Instance.LoadMyPvpRank (Social.localUser.id, delegate(int rank, int percent) {
					Static.s_myPvpRank = rank;
					Static.s_myPvpPercent = percent;

					m_multiSwitch.SetActive (true);
					m_multiSwitch.GetComponent<AnimatorCallback> ().Play ("Multi_UiResult", () => {
						GameManager.MoveScene("MultiScene");
					});
				}, delegate() {
					m_multiSwitch.SetActive (true);
					m_multiSwitch.GetComponent<AnimatorCallback> ().Play ("Multi_UiResult", () => {
						GameManager.MoveScene("MultiScene");
					});
				});
			}
		});
	}

	/// <summary>
	/// The Main scene is reloaded only when a Facebook session existed.
	/// </summary>
	public void OnFacebookLogOut() {
		if (FB.IsLoggedIn == true) {
			FB.LogOut ();
			GameManager.MoveScene("Main");
		}
	}

	/// <summary>
	/// Places faces from a fixed list of levels with pictures loaded from Resources. The first
	/// entry loads the file numbered with the list length, zero-padded to three digits, and the
	/// numbers count down from there.
	/// </summary>
	public void SetFakeFacebookPicture() {
		List<int> stageFriendCount = new List<int>();
		List<List<FaceButton>> stageFriendFace = new List<List<FaceButton>>();
		for (int i = 0; i < GameManager.Instance.stageCount; i++) {
			stageFriendCount.Add(0);
			stageFriendFace.Add(new List<FaceButton>());
		}

		// Level 13 appears three times, so it gets a full group of three faces; the stacking logic
		// matches OnSetFacebookData.
		int[] scores = new int[] {5, 13, 13, 13, 23, 37, 37, 41, 59, 77};
		for(int i = 0; i < scores.Length; i++) 
		{
			int level = scores [i];
			Sprite sprite = Resources.Load<Sprite> (string.Format ("TeSt Face Image/{0:000}", scores.Length - i));
			if (level >= GameManager.Instance.stageCount) {
				level = GameManager.Instance.stageCount - 1;
			}
			if (stageFriendCount [level] < 3) {
				GameObject faceObj = Instantiate (m_faceFrame);
				int stageArrayIndex = (level / m_stageCount) + m_startIndex;
				int stageCellIndex = (level % m_stageCount);
				Transform stage = m_mapParent.GetChild (stageArrayIndex).GetChild (stageCellIndex);
				faceObj.transform.SetParent (stage);
				faceObj.transform.localPosition = new Vector3 (11f, 2.5f, 0f);
				faceObj.transform.localScale = new Vector3 (5f, 5f, 1f);

				faceObj.transform.GetChild (0).GetComponent<SpriteRenderer> ().sprite = sprite;
				faceObj.GetComponent<SpriteRenderer>().sortingOrder = GameManager.Instance.stageCount * 3 - level * 3 + 6 + stageFriendCount[level];
				faceObj.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = GameManager.Instance.stageCount * 3 - level * 3 + 6 + stageFriendCount[level];
				stageFriendCount[level]++;

				stageFriendFace [level].Add (faceObj.GetComponent<FaceButton> ());

				faceObj.GetComponent<EasyTouchTrigger> ().enabled = false;

				if (stageFriendCount [level] > 1) {
					for (int j = stageFriendFace [level].Count - 1; j >= 0; j--) {
						faceObj.GetComponent<EasyTouchTrigger> ().enabled = true;
						faceObj.GetComponent<BoxCollider> ().enabled = true;
						if(stageFriendFace[level][j].m_isMe) {
							Sprite childSprite = stageFriendFace[level][j].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;
							Sprite mainSprite = faceObj.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;
							stageFriendFace[level][j].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = mainSprite;
							faceObj.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = childSprite;
						}
						faceObj.GetComponent<FaceButton> ().m_children.Add (stageFriendFace [level] [j].transform);
						faceObj.GetComponent<FaceButton> ().SetChildPos ();

						m_faceButtons.Add (faceObj.GetComponent<FaceButton> ());
					}
				}
			}
		}
	}
}
