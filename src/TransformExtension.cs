using UnityEngine;

public static class TransformExtension
{
    /// <summary>
    /// A UI object's transform is its RectTransform; any other transform gives null.
    /// </summary>
    public static RectTransform rectTransform(this Transform transform)
    {
        return transform as RectTransform;
    }
}
