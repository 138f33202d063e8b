/*
 * Spawns begin, end and cancel effect prefabs under this object at a world position, converted
 * into canvas coordinates for UI effects. All three share CloneObject, which skips a missing
 * prefab.
 */
using UnityEngine;

public class ShotUI : MonoBehaviour
{
    public GameObject beginObject;
    public GameObject endObject;
    public GameObject cancelObject;
    public RectTransform canvas;

    //--------------------------------------------------
    public void BeginEffect(Vector3 position)
    {
        CloneObject(beginObject, position);
    }

    //--------------------------------------------------
    public void EndEffect(Vector3 position)
    {
        CloneObject(endObject, position);
    }

    //--------------------------------------------------
    public void CancelEffect(Vector3 position)
    {
        CloneObject(cancelObject, position);
    }

    //--------------------------------------------------
    void CloneObject(GameObject prefab, Vector3 position)
    {
        if (prefab != null)
        {
            GameObject clone = Object.Instantiate(prefab);
            // For RectTransform clones the scale is reset to one after parenting; other clones
            // take the raw world position as their local position.
            clone.transform.SetParent(transform);
            RectTransform rect = clone.GetComponent<RectTransform>();
            if (rect != null)
            {
                rect.localScale = Vector3.one;
                rect.anchoredPosition = ConvertPosition(position);
            }
            else
            {
                clone.transform.localPosition = position;
            }
        }
    }

    //--------------------------------------------------
    Vector2 ConvertPosition(Vector3 position)
    {
        // Viewport values run 0 to 1, are scaled by canvas size and shifted by the pivot: on a
        // 1080 by 1920 canvas with pivot 0.5, viewport (0.5, 0.5) gives (540, 960) minus (540,
        // 960), the centre (0, 0). Without a canvas the 0 to 1 values return unchanged.
        Vector2 viewportPosition = Camera.main.WorldToViewportPoint(position);
        if (canvas != null)
        {
            viewportPosition.x *= canvas.sizeDelta.x;
            viewportPosition.y *= canvas.sizeDelta.y;

            viewportPosition.x -= canvas.sizeDelta.x * canvas.pivot.x;
            viewportPosition.y -= canvas.sizeDelta.y * canvas.pivot.y;
        }

        return viewportPosition;
    }
}
