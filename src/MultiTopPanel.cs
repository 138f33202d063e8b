using UnityEngine;

/// <summary>
/// The top bar of the PvP scene. m_wind holds one icon per wind value, the calm centre at
/// Length/2 (index Length/2 + wind shows wind -3..3 with 7 icons); PlayerController.Init shows
/// the current one.
/// </summary>
public class MultiTopPanel : MonoBehaviour
{
    public static MultiTopPanel Instance;

    public GameObject[] m_wind;

    void Awake()
    {
        Instance = this;
    }
}
