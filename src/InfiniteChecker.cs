/*
 * Deactivates this GameObject on Start when a StageManager instance exists and reports an infinite
 * stage.
 */
using UnityEngine;

public class InfiniteChecker : MonoBehaviour
{
    private void Start()
    {
        if (StageManager.Instance != null && StageManager.Instance.isInfinite)
        {
            gameObject.SetActive(false);
        }
    }
}
