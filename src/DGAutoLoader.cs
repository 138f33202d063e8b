using UnityEngine;

/// <summary>
/// Makes its popup content, a copy of m_prefab, as its child the first time it is activated, and
/// keeps it: the content's own Start runs later in that frame and binds its listeners once.
/// </summary>
public class DGAutoLoader : MonoBehaviour
{
    public GameObject m_prefab;

    private Transform m_content;

    void OnEnable()
    {
        if (m_content == null)
        {
            m_content = DGPopup.Create<Transform>(m_prefab, transform, false);
        }
    }
}
