/*
 * Quit-confirmation popup: yes ends the process, no hides the parent object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PopAndroidBack : MonoBehaviour
{
    void Start() 
    { 
        
    }
    
    public void ExitYes()
    {
        // Must run before Kill, since nothing after Kill executes.
        Static.SetNotificationForBall();
        System.Diagnostics.Process.GetCurrentProcess().Kill();
    }

    public void ExitNo()
    {
        this.transform.parent.gameObject.SetActive(false);
    }

    public void OnDestroy()
    {

    }
}
