/*
 * Mirrors the character onto the stage model: it does the same mesh swaps by index from
 * CharacterManager and the same body and head height placement. It has its own Instance, where the
 * first copy wins and later copies destroy themselves. Start applies Static's saved indices and,
 * unless s_curCharacterPosY is -100, the saved height. CharacterItem updates it alongside
 * CharacterDummy for both committed and previewed items.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Character stage dummy.
/// </summary>
public class CharacterStageDummy : MonoBehaviour {
    public MeshFilter m_stick = null;
    public MeshFilter m_head = null;
    public MeshFilter m_body = null;
    public List<MeshFilter> m_bodyParts = null;

    public static CharacterStageDummy Instance = null;

    private float m_originHeadPosY = 0.57f;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

	private void Start()
	{
        SetBodyMesh(Static.s_bodyIndex);
        SetHeadMesh(Static.s_headIndex);
        SetStickMesh(Static.s_stickIndex);

        if (Static.s_curCharacterPosY != -100)
        {
            SetBodyPos(Static.s_curCharacterPosY);
            SetHeadPos(Static.s_curCharacterPosY, false);
        }
	}

	public void SetBodyMesh(int index)
	{
        if (m_body)
        {
            // Reads CharacterManager.Instance's lists directly, so they must exist; an index equal
            // to or past Count leaves the mesh unchanged.
            if (CharacterManager.Instance.m_bodies.Count > index)
            {
                m_body.mesh = CharacterManager.Instance.m_bodies[index];
            }
            
            if (CharacterManager.Instance.m_bodiesParts.Count > index)
            {
                for (int i = 0; i < m_bodyParts.Count; i++)
                {
                    // Part slot i takes the model's i-th part mesh, which may be null; the model's
                    // list needs at least m_bodyParts.Count entries.
                    m_bodyParts[i].mesh = CharacterManager.Instance.m_bodiesParts[index][i];
                }
            }
        }
	}

	public void SetHeadMesh(int index)
	{
        if (m_head && CharacterManager.Instance.m_heads.Count > index)
        {
            m_head.mesh = CharacterManager.Instance.m_heads[index];
        }
	}

	public void SetStickMesh(int index)
	{
        if (m_stick && CharacterManager.Instance.m_sticks.Count > index)
        {
            m_stick.mesh = CharacterManager.Instance.m_sticks[index];
        }
	}

	public void SetBodyPos(float posY)
	{
        if (m_body)
        {
            Vector3 pos = m_body.transform.parent.localPosition;
            // Moves the parent holder and keeps its x and z.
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
            Vector3 pos = m_head.transform.parent.localPosition;
            // Head height is m_originHeadPosY plus posY, for example 0.57 + 0.1 = 0.67.
            m_head.transform.parent.localPosition = new Vector3(pos.x, m_originHeadPosY + posY, pos.z);
            // Running tweens on the holder are completed after the new position is written, and
            // then the punch is started with a 0.1 s delay if isPunch is set.
            m_head.transform.parent.DOKill(true);
            if (isPunch)
            {
                m_head.transform.parent.DOPunchPosition(new Vector3(0, 0.2f, 0), 0.2f, 10, 1).SetDelay(0.1f);
            }
        }
    }
}
