using UnityEngine;

/// <summary>
/// Sector data.
/// </summary>
[System.Serializable]
public class SectorData {
    /// <summary>
    /// Pairs an item type with its value kept as a string.
    /// </summary>
    public ItemType m_item;
    public string m_value;
}
