using UnityEngine;

/// <summary>
/// Makes its popup content, a copy of m_prefab, as its child each time it is activated, and drops
/// it when deactivated: the content's own Start runs later in that frame, after the opener has set
/// what this opening is for.
/// </summary>
public class DGAutoLoader : MonoBehaviour
{
    public GameObject m_prefab;

    private Transform m_content;

    void OnEnable()
    {
        m_content = DGPopup.Create<Transform>(m_prefab, transform, false);
    }

    void OnDisable()
    {
        Destroy(m_content.gameObject);
    }
}
