using UnityEngine;

/// <summary>
/// A dialog of the stage scene: shown and hidden by activating its object, so showing it twice
/// is harmless.
/// </summary>
public class DialogUI : MonoBehaviour
{
    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
