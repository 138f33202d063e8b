using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// The root of a stage prefab (loaded from StageInfo.prefabName): places the shooter, starts the
/// round and reports the ball in the holes. The prefab is built so:
/// - a direct child named "Tee": where the shooter stands;
/// - a direct child named "StageNumber": where the 3D stage number shows;
/// - one or more direct children tagged "Hole", each with a trigger Collider: the cups, in the
///   order of the stage's flags (and of StageUI.holeMarks);
/// - in Unity a kinematic Rigidbody on the root, so that the holes' trigger messages reach this
///   script: OnTriggerEnter(the ball's collider) is delivered to the root.
/// A ball in a hole marks its flag. While holes remain, the ball comes back for the next one;
/// the last hole clears the stage, and the camera zooms in on it before the clear screen shows.
/// </summary>
public class HoleManager : MonoBehaviour
{
    // How long GameCamera.ZoomInClearEffect runs (0.7 s in, 0.5 s back).
    public float m_clearDelay = 1.2f;

    private Transform m_tee;
    private Transform m_stageNumber;
    private List<Transform> m_holes = new List<Transform>();
    private List<Transform> m_holesIn = new List<Transform>();
    private RectTransform[] m_holeMarks;

    void Awake()
    {
        foreach (Transform child in transform)
        {
            if (child.name == "Tee")
                m_tee = child;
            else if (child.name == "StageNumber")
                m_stageNumber = child;
            else if (child.CompareTag("Hole"))
                m_holes.Add(child);
        }

        StageManager.clearAction += OnClear;
    }

    void OnDestroy()
    {
        StageManager.clearAction -= OnClear;
    }

    void Start()
    {
        StageManager.Instance.GameStart();
    }

    /// <summary>
    /// The wind itself is applied by StageManager.SetWind. Each hole mark in use is put over its
    /// hole on the screen; the others are hidden.
    /// </summary>
    public void SetShooter(bool isInfinite, Transform shooter, float wind, RectTransform[] holeMarks)
    {
        shooter.position = m_tee.position;

        m_holeMarks = holeMarks;
        for (int i = 0; holeMarks != null && i < holeMarks.Length; ++i)
        {
            if (holeMarks[i] != null)
            {
                holeMarks[i].gameObject.SetActive(i < m_holes.Count);
                if (i < m_holes.Count)
                {
                    holeMarks[i].position = Camera.main.WorldToScreenPoint(m_holes[i].position);
                }
            }
        }
    }

    public void PlayHoleAnimation()
    {
        for (int i = 0; m_holeMarks != null && i < m_holeMarks.Length && i < m_holes.Count; ++i)
        {
            if (m_holeMarks[i] != null)
            {
                m_holeMarks[i].DOPunchScale(new Vector3(0.5f, 0.5f, 0.5f), 0.5f, 10);
            }
        }
    }

    public Vector3 GetStageNumberPosition()
    {
        return m_stageNumber.position;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Ball>() == null)
        {
            return;
        }

        // The ball is in the nearest hole it has not yet been in.
        Transform hole = null;
        foreach (Transform h in m_holes)
        {
            if (!m_holesIn.Contains(h) && (hole == null || Vector3.Distance(h.position, other.transform.position) < Vector3.Distance(hole.position, other.transform.position)))
            {
                hole = h;
            }
        }
        if (hole == null)
        {
            return;
        }

        m_holesIn.Add(hole);
        StageManager.Instance.CheckFlag(m_holesIn.Count);
        if (m_holesIn.Count < m_holes.Count)
        {
            StageManager.Instance.Next();
        }
        else
        {
            StageManager.Instance.Result();
        }
    }

    /// <summary>
    /// StageManager.Result hands over its Clear: it runs once the camera has zoomed in on the last
    /// hole and come back.
    /// </summary>
    void OnClear(Action clear)
    {
        if (GameCamera.Instance != null)
        {
            GameCamera.Instance.ZoomInClearEffect(m_holesIn[m_holesIn.Count - 1].position);
        }
        DOVirtual.DelayedCall(m_clearDelay, () => clear(), false);
    }
}
