using UnityEngine;

/// <summary>
/// A sticky surface (on a "Sticky"-tagged collider): it holds the ball where it touches by
/// taking all its speed on every contact. Unlike a Sticky collider without this component,
/// which freezes the ball kinematic, the ball stays a moving body, so Ball's stop check ends the
/// shot.
/// </summary>
public class StickyArea : MonoBehaviour
{
    public bool Sticky(Rigidbody rb, Vector3 contactPoint)
    {
        rb.velocity = Vector3.zero;
        return true;
    }
}
