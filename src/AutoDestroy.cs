using UnityEngine;

/// <summary>
/// Destroys its object after a random time between minTime and maxTime seconds. The times are
/// read in Start because callers set them right after AddComponent.
/// </summary>
public class AutoDestroy : MonoBehaviour
{
    public float minTime = 1f;
    public float maxTime = 1f;

    void Start()
    {
        Destroy(gameObject, Random.Range(minTime, maxTime));
    }
}
