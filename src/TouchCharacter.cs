using UnityEngine;
using DG.Tweening;

/// <summary>
/// Rotates the character around Y by dragging horizontally.
/// </summary>
public class TouchCharacter : MonoBehaviour
{
	public Transform m_character;
	public Camera m_camera;

	Vector3 m_dragPos;

	public void OnMouseDown() {
		m_dragPos = Input.mousePosition;
		// The idle Tween is paused during the drag so it doesn't fight the manual rotation.
		m_character.GetComponent<Tween> ().enabled = false;
	}

	public void OnMouseDrag() {
		// A zero-duration relative rotate: one pixel of horizontal drag gives one degree of turn;
		// dragging right turns it negatively.
		m_character.transform.DOLocalRotate (new Vector3 (0, m_dragPos.x - Input.mousePosition.x, 0), 0).SetRelative(true).SetEase(Ease.Linear);
		m_dragPos = Input.mousePosition;
	}

	public void OnMouseUp() {
		m_character.GetComponent<Tween> ().enabled = true;
	}
}
