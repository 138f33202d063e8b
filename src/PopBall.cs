/*
 * Component whose Start and Update do nothing.
 */
using UnityEngine;

public class PopBall : MonoBehaviour
{
    void Start() 
    { 
    }

    void Update() 
    {
        
    }
}
