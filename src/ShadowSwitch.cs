using UnityEngine;

/// <summary>
/// Applies the saved shadow setting to the stage's light, through StageManager's own switch.
/// </summary>
public class ShadowSwitch : MonoBehaviour
{
    public void OnSwitch()
    {
        if (StageManager.Instance != null)
        {
            StageManager.Instance.ShadowSwitch(Static.s_isShadow);
        }
    }
}
