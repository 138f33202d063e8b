/*
 * Stores two public points, p0 and p1, with no behavior.
 */
using UnityEngine;

public class Line : MonoBehaviour
{
    public Vector3 p0, p1;
}
