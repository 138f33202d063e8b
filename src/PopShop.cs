/*
 * Shop popup that plays its opening animation on request and can hide every object in m_adsImages.
 */
using UnityEngine;

public class PopShop : MonoBehaviour {
    public GameObject [] m_adsImages;

    public void Show() {
        GetComponent<Animator>().Play("POP_on");
    }

    public void DisableAdsImage() {
        for (int idx = 0; idx < m_adsImages.Length; idx++) {
            m_adsImages[idx].SetActive(false);
        }
    }
}
