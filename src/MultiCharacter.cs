/*
 * Dresses a character model from the indices saved in Static. It swaps body, body-part, head and
 * stick meshes from CharacterManager's lists, keeps the matching head and body colors for callers,
 * and moves the body, stick and head holders vertically.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class MultiCharacter : MonoBehaviour
{
    // body
    public MeshFilter m_stick = null;
    public MeshFilter m_head = null;
    public MeshFilter m_body = null;
    public List<MeshFilter> m_bodyParts = null;

    public List<Color> m_headColors = null;
    public List<Color> m_bodyColors = null;

    Color m_curHeadColor;
    Color m_curBodyColor;

    private float m_originHeadPosY = 0.57f;

    public static CharacterDummy Instance = null;

    // Use this for initialization
    void Start()
    {
        SetBodyMesh(Static.s_bodyIndex);
        SetHeadMesh(Static.s_headIndex);
        SetStickMesh(Static.s_stickIndex);

        // -100 means no saved height; otherwise the body and head move to it without the punch
        // effect.
        if (Static.s_curCharacterPosY != -100)
        {
            SetBodyPos(Static.s_curCharacterPosY);
            SetHeadPos(Static.s_curCharacterPosY, false);
        }
    }

    public void SetBodyMesh(int index)
    {
        if (m_body && CharacterManager.Instance != null)
        {
            if (CharacterManager.Instance.m_bodies != null && CharacterManager.Instance.m_bodies.Count > index)
            {
                m_body.mesh = CharacterManager.Instance.m_bodies[index];
            }

            if (CharacterManager.Instance.m_bodiesParts != null && CharacterManager.Instance.m_bodiesParts.Count > index)
            {
                // Body parts are matched by position, so the entry for this index needs at least
                // as many meshes as m_bodyParts has.
                for (int i = 0; i < m_bodyParts.Count; i++)
                {
                    m_bodyParts[i].mesh = CharacterManager.Instance.m_bodiesParts[index][i];
                }
            }
        }

        // An index past the color list keeps the previous color.
        if (m_bodyColors.Count > index)
        {
            m_curBodyColor = m_bodyColors[index];
        }
    }

    public void SetHeadMesh(int index)
    {
        if (m_head && CharacterManager.Instance != null && CharacterManager.Instance.m_heads != null && CharacterManager.Instance.m_heads.Count > index)
        {
            m_head.mesh = CharacterManager.Instance.m_heads[index];
        }

        if (m_headColors.Count > index)
        {
            m_curHeadColor = m_headColors[index];
        }
    }

    public void SetStickMesh(int index)
    {
        if (m_stick && CharacterManager.Instance != null && CharacterManager.Instance.m_sticks != null && CharacterManager.Instance.m_sticks.Count > index)
        {
            m_stick.mesh = CharacterManager.Instance.m_sticks[index];
        }
    }

    public void SetBodyPos(float posY)
    {
        if (m_body)
        {
            // Moves the parent holder and keeps its x and z.
            Vector3 pos = m_body.transform.parent.localPosition;
            m_body.transform.parent.localPosition = new Vector3(pos.x, posY, pos.z);
        }
    }

    public void SetStickPos(float posY)
    {
        if (m_stick)
        {
            Vector3 pos = m_stick.transform.parent.localPosition;
            m_stick.transform.parent.localPosition = new Vector3(pos.x, posY, pos.z);
        }
    }

    public void SetHeadPos(float posY, bool isPunch)
    {
        if (m_head)
        {
            // Completing any running tween first keeps punches from stacking on an old offset.
            m_head.transform.parent.DOKill(true);

            Vector3 pos = m_head.transform.parent.localPosition;
            // The height is an offset from 0.57, so posY 0.1 puts the head holder at 0.67.
            m_head.transform.parent.localPosition = new Vector3(pos.x, m_originHeadPosY + posY, pos.z);

            if (isPunch)
            {
                // After 0.1 seconds the head bounces up to 0.2 units and back over 0.2 seconds,
                // vibrating 10 times.
                m_head.transform.parent.DOPunchPosition(new Vector3(0f, 0.2f, 0f), 0.2f, 10, 1f).SetDelay(0.1f);
            }
        }
    }

    public Color GetBodyColor()
    {
        return m_curBodyColor;
    }

    public Color GetHeadColor()
    {
        return m_curHeadColor;
    }
}
