using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A friend's face on a map stage. When a stage holds several faces, the newest one keeps them
/// all in m_children (itself included, as MapController adds it): they stack on it, and a tap
/// (its EasyTouchTrigger) spreads them out beside it until the next touch on the map.
/// </summary>
public class FaceButton : MonoBehaviour
{
    public bool m_isMe;
    public List<Transform> m_children = new List<Transform>();
    public Vector3 m_spreadOffset = new Vector3(0f, 5f, 0f);

    public void SetChildPos()
    {
        OnMoveFace(false);
    }

    public void OnMoveFace(bool isSpread)
    {
        int index = 0;
        foreach (Transform child in m_children)
        {
            if (child != transform)
            {
                ++index;
                child.localPosition = transform.localPosition + (isSpread ? m_spreadOffset * index : Vector3.zero);
            }
        }
    }
}
