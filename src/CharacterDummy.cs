/*
 * Drives the character preview model: it swaps the stick, head, body and body-part meshes by index
 * from CharacterManager's loaded lists, and moves the body and head holders up or down. Instance
 * holds the first copy, and any later copy destroys itself. On Start it applies the saved
 * equipment indices from Static and, when Static.s_curCharacterPosY is not -100, the saved body
 * height. CharacterItem calls the setters when the player picks or previews an item.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Character dummy.
/// </summary>
public class CharacterDummy : MonoBehaviour {
    public MeshFilter m_stick = null;
    public MeshFilter m_head = null;
    public MeshFilter m_body = null;
    public List<MeshFilter> m_bodyParts = null;

    public static CharacterDummy Instance = null;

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

    public void SetBodyMesh(int index) {
        // An index equal to or past a list's Count leaves the current mesh in place.
        if (m_body && CharacterManager.Instance != null) {
            if (CharacterManager.Instance.m_bodies != null &&
                CharacterManager.Instance.m_bodies.Count > index) {
                m_body.mesh = CharacterManager.Instance.m_bodies[index];
            }
            if (CharacterManager.Instance.m_bodiesParts != null &&
                CharacterManager.Instance.m_bodiesParts.Count > index) {
                for (int i = 0; i < m_bodyParts.Count; i++) {
                    // Part slot i takes the i-th mesh of the model's part list, which may be null
                    // where CharacterManager found no mesh; that list must hold at least
                    // m_bodyParts.Count entries.
                    m_bodyParts[i].mesh = CharacterManager.Instance.m_bodiesParts[index][i];
                }
            }
        }
    }

    public void SetHeadMesh(int index) {
        if (m_head && CharacterManager.Instance != null &&
            CharacterManager.Instance.m_heads != null && 
            CharacterManager.Instance.m_heads.Count > index) {
            m_head.mesh = CharacterManager.Instance.m_heads[index];
        }
    }

    public void SetStickMesh(int index) {
        if (m_stick && CharacterManager.Instance != null &&
            CharacterManager.Instance.m_sticks != null && 
            CharacterManager.Instance.m_sticks.Count > index) {
            m_stick.mesh = CharacterManager.Instance.m_sticks[index];
        }
    }

    public void SetBodyPos(float posY) {
        if (m_body)
        {
            Vector3 pos = m_body.transform.parent.localPosition;
            // Moves the parent holder, not the mesh object, and keeps its x and z.
            m_body.transform.parent.localPosition = new Vector3(pos.x, posY, pos.z);
        }
    }

    public void SetStickPos(float posY) {
        if (m_stick)
        {
            Vector3 pos = m_stick.transform.parent.localPosition;
            m_stick.transform.parent.localPosition = new Vector3(pos.x, posY, pos.z);
        }
    }

    public void SetHeadPos(float posY, bool isPunch) {
        if (m_head)
        {
            // Finishing any running tween first means the position read below is not taken in the
            // middle of a punch.
            m_head.transform.parent.DOKill(true);
            Vector3 pos = m_head.transform.parent.localPosition;
            // The head sits a fixed offset above the body height: posY 0.1 gives a local y of 0.57
            // + 0.1 = 0.67.
            m_head.transform.parent.localPosition = new Vector3(pos.x, m_originHeadPosY + posY, pos.z);
            if (isPunch) {
                m_head.transform.parent.DOPunchPosition(new Vector3(0, 0.2f, 0), 0.2f, 10, 1).SetDelay(0.1f);
            }
        }
    }
}
