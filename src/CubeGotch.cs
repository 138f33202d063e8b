/*
 * Switches the cube button between a remaining-count badge when Static.s_cubeCount is above 0 and
 * a price label otherwise; N0 groups the digits, for example 1234 as 1,234 in English.
 */
using UnityEngine;
using UnityEngine.UI;

public class CubeGotch : MonoBehaviour
{
    public GameObject m_price;
    public GameObject m_usage;
    public Text m_usageCount;

    public void SetImage()
    {
        m_usage.SetActive(false);
        m_price.SetActive(false);
        if (Static.s_cubeCount > 0)
        {
            m_usage.SetActive(true);
            m_usageCount.text = Static.s_cubeCount.ToString("N0");
        }
        else
        {
            m_price.SetActive(true);
        }
    }
}
