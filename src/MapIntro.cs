using UnityEngine;

public class MapIntro : MonoBehaviour
{
    public AnimatorCallback m_intro;

    // Start is called before the first frame update
    void Start()
    {
        // The flag is static, so the intro plays only on the first Start per process, even if this
        // scene loads again.
        if(!Static.s_isDoneIntro)
        {
            Static.s_isDoneIntro = true;

            m_intro.Play("IntroOFF", () =>
            {

            });
        }
    }
}
