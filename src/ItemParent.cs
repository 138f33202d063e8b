/*
 * Holds a PopMainShop and a PopShop reference as public fields, which Unity serializes.
 */
using UnityEngine;

public class ItemParent : MonoBehaviour {

    public PopMainShop m_mainShop;
    public PopShop m_gameShop;

}
