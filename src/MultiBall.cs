/*
 * Drives one launched ball in a match. It attaches the particle effect for the chosen stick and
 * level, and turns the trail and emission on in Fly. Physics callbacks arm a settle check that
 * FixedUpdate runs every physics step; play ends when the ball nearly stops or ten seconds of
 * near-stillness pass, and leaving a surface or using BackSpin disarms the check. Critical-line
 * triggers scale m_power, and while play continues and the body is not kinematic the camera
 * follows the ball.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class MultiBall : MonoBehaviour
{
    /// <summary>
    /// Size of the sideways impulse BackSpin applies; the direction chosen there sets its sign.
    /// </summary>
    public float backSpinPower = 1f;
    private bool isFollowCamera = true;
    private Vector3 viewPort = Vector3.zero;
    /// <summary>
    /// Taken from this object in Start when left unassigned in the Inspector.
    /// </summary>
    public Rigidbody rigidBody = null;
    public TrailRenderer trailRenderer = null;
    ParticleSystem particleSystem = null;
    ParticleSystem childParticleSystem = null;
    /// <summary>
    /// When true, first contact with a surface leaves emission running; it is cut only once the
    /// ball nearly stops while touching something.
    /// </summary>
    public bool isParticleTrail = false;

    /// <summary>
    /// When true, FixedUpdate damps a ball moving at 0.05 or less and starts a ten-second timeout.
    /// </summary>
    public bool isTimeLimit = false;
    public bool isTimeCheck = false;
    /// <summary>
    /// Armed when the ball touches a surface or a plain trigger; while set, FixedUpdate tests
    /// whether play should end.
    /// </summary>
    bool isCheckState = false;
    bool isUsedSkill = false;

    private bool isMoveLeft = false;
    private bool isGameOver = false;

    /// <summary>
    /// Seconds counted while isTimeCheck holds; at 10 play ends even if the ball still creeps.
    /// </summary>
    private float checkTime = 0f;

    /// <summary>
    /// Doubled on the first CriticalLine and multiplied by 1.5 on the first CriticalLine2, so
    /// passing both turns 1 into 3.
    /// </summary>
    public float m_power = 1f;
    public float m_originPower = 1f;
    bool m_isCritical = false;
    bool m_isCritical2 = false;

    /// <summary>
    /// Emission rate per level for stick 0, from 3 at level 1 to 12 at level 10; a positive level
    /// is read as level - 1, so it must be 1 to 10.
    /// </summary>
    float[] m_emissionCount1 = { 3f, 4f, 5f, 6f, 7f, 8f, 9f, 10f, 11f, 12f };
    /// <summary>
    /// The same lookup for every other stick index, from 14 at level 1 up to 50 at level 10.
    /// </summary>
    float[] m_emissionCount2 = { 14f, 18f, 22f, 26f, 30f, 34f, 38f, 42f, 46f, 50f };

    /// <summary>
    /// The rate Fly restores; InitBall zeroes the live rate, so this keeps the value to return to.
    /// </summary>
    float originEmissionRate = 0f;

    GameObject m_parBall = null;
    void Awake()
    {
    }

    void OnDestroy()
    {
    }

    // Use this for initialization
    void Start()
    {
        if (rigidBody == null)
        {
            rigidBody = gameObject.GetComponent<Rigidbody>();
        }

        // Starts with the current stick's effect at level 1, so stick 0 emits 3 and any other
        // stick 14.
        InitBallPar(Static.s_stickIndex, 1);
    }

    public void InitBallPar(int index, int level)
    {
        // Clears earlier effects, including any child effect SetParticle placed under them, before
        // the new one is added.
        if (transform.childCount > 0)
        {
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }

        // The prefab name uses a two-digit, one-based number: index 0 loads Par_ball_01 and index
        // 9 loads Par_ball_10.
        GameObject particleObject = Instantiate(Resources.Load(string.Format("Prefab/Par_Ball/Par_ball_{0:00}", index + 1))) as GameObject;
        particleObject.transform.SetParent(transform);
        particleObject.transform.localScale = Vector3.one;
        particleObject.transform.localPosition = Vector3.zero;

        particleSystem = particleObject.GetComponent<ParticleSystem>();

        // Level 0 keeps the prefab's own rate; a positive level replaces it from the tables above.
        originEmissionRate = particleSystem.GetEmissionRate();

        if (index == 0)
        {
            if (level > 0)
            {
                originEmissionRate = m_emissionCount1[level - 1];
            }
        }
        else
        {
            if (level > 0)
            {
                originEmissionRate = m_emissionCount2[level - 1];
            }
        }

        // Runs after the rate is saved, because InitBall sets live emission to zero until Fly.
        InitBall();
    }

    // Init
    void InitBall()
    {
        // Resets the per-shot flags and timer and hides the trail and particles, so a ball placed
        // for a new shot shows nothing until Fly.
        isUsedSkill = false;
        isCheckState = false;
        isGameOver = false;
        isTimeCheck = false;
        checkTime = 0f;

        if (trailRenderer != null)
        {
            trailRenderer.enabled = false;
        }

        if (particleSystem != null)
        {
            particleSystem.SetEmissionRate(0f);
        }
    }

    //  Fly
    public void Fly()
    {
        // Shows the trail and restores the saved emission rate at launch.
        if (trailRenderer != null)
        {
            trailRenderer.enabled = true;
        }

        if (particleSystem != null)
        {
            particleSystem.SetEmissionRate(originEmissionRate);
        }
    }

    void FixedUpdate()
    {
        // Once play has ended, the ball neither runs the settle check nor moves the camera.
        if (isGameOver == true)
        {
            return;
        }

        viewPort = Camera.main.WorldToViewportPoint(transform.position);

        if (rigidBody != null)
        {
            isMoveLeft = rigidBody.velocity.x < 0f;
        }

        if (isCheckState)
        {
            // With a time limit, a ball at 0.05 or slower starts the timer and is slowed by a
            // factor of 1.1 each step; with nothing else acting, 0.05 drops below 0.002 after 34
            // steps.
            if (isTimeLimit)
            {
                Vector3 velocity = rigidBody.velocity;
                if (velocity.magnitude <= 0.05f)
                {
                    isTimeCheck = true;
                    rigidBody.velocity /= 1.1f;
                }
            }

            if (isTimeCheck)
            {
                checkTime += Time.fixedDeltaTime;
            }

            // Play ends at speed 0.002 or less, or after ten seconds on the timer. The ball is
            // stopped, isGameOver blocks later updates, and GameOver hides the trail 0.2 seconds
            // later.
            if (rigidBody.velocity.magnitude <= 0.002f || checkTime >= 10f)
            {
                rigidBody.velocity = Vector3.zero;
                isGameOver = true;
                Invoke("GameOver", 0.2f);
            }
        }

        // A kinematic ball, such as one frozen on a sticky surface, is not followed.
        if (isFollowCamera == true && rigidBody.isKinematic == false)
        {
            if (GameCamera.Instance != null)
            {
                GameCamera.Instance.Follow(transform, 0f);
            }
        }
    }

    public void SetParticle(string prefabName)
    {
        // Parents the extra effect under the main particle system, so InitBallPar must have run,
        // with no InitParticle call since. The new system becomes the child whose emission is cut
        // along with the main one.
        GameObject particleObject = Instantiate(Resources.Load(prefabName)) as GameObject;
        particleObject.transform.SetParent(particleSystem.transform);
        particleObject.transform.localScale = Vector3.one;
        particleObject.transform.localPosition = Vector3.zero;

        childParticleSystem = particleObject.GetComponent<ParticleSystem>();
    }

    public void SetPowerParticle()
    {
        // Needs the main particle system set, just as SetParticle does.
        m_parBall = Instantiate(Resources.Load("Prefab/Par_Ball/Par_ball_Critical Item")) as GameObject;
        m_parBall.transform.SetParent(particleSystem.transform);
        m_parBall.transform.localScale = Vector3.one;
        m_parBall.transform.localPosition = Vector3.zero;
    }

    public void UnSetPowerParticle()
    {
        if (m_parBall != null)
        {
            Destroy(m_parBall);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // A hole ends play at once without the delayed GameOver call, and the checks below still
        // run.
        if (col.tag.Equals("Hole"))
        {
            isGameOver = true;
        }

        // The left, right and bottom boundary colliders end play, and the trail is hidden one
        // second later.
        if (col.name.CompareTo("Collider_right") == 0 || col.name.CompareTo("Collider_left") == 0
            || col.name.CompareTo("Collider_bottom") == 0)
        {
            isGameOver = true;
            Invoke("GameOver", 1f);
            return;
        }

        if (col.CompareTag("CriticalLine"))
        {
            // The bonus applies once per ball, since this class never clears the flag.
            if (m_isCritical == false)
            {
                m_power *= 2f;
                m_isCritical = true;

                SetParticle("Prefab/Par_Ball/Par_ball_Critical");

                // Switching the line's first child off and on restarts whatever it runs when
                // enabled.
                col.GetComponent<Transform>().GetChild(0).gameObject.SetActive(false);
                col.GetComponent<Transform>().GetChild(0).gameObject.SetActive(true);
            }

            return;
        }

        if (col.CompareTag("CriticalLine2"))
        {
            if (m_isCritical2 == false)
            {
                m_power *= 1.5f;
                m_isCritical2 = true;

                col.GetComponent<Transform>().GetChild(0).gameObject.SetActive(false);
                col.GetComponent<Transform>().GetChild(0).gameObject.SetActive(true);
            }

            return;
        }

        if (col.CompareTag("MultiPlayer"))
        {
            return;
        }

        // Any other trigger arms the settle check and stops the trail and emission.
        isCheckState = true;

        if (trailRenderer != null)
        {
            trailRenderer.enabled = false;
        }

        if (particleSystem != null)
        {
            particleSystem.SetEmissionRate(0f);

            if (childParticleSystem != null)
            {
                childParticleSystem.SetEmissionRate(0f);
            }
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.CompareTag("CriticalLine"))
        {
            return;
        }

        if (col.CompareTag("CriticalLine2"))
        {
            return;
        }

        if (col.CompareTag("MultiPlayer"))
        {
            return;
        }

        if (col.GetComponent<Collider>().name.CompareTo("Collider_right") == 0 || col.GetComponent<Collider>().name.CompareTo("Collider_left") == 0
            || col.GetComponent<Collider>().name.CompareTo("Collider_bottom") == 0)
        {
            return;
        }

        // Leaving a trigger other than critical lines, players or boundaries disarms the settle
        // check and resets the timer.
        isCheckState = false;

        isTimeCheck = false;
        checkTime = 0f;
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.collider.CompareTag("CriticalLine"))
        {
            return;
        }

        if (col.collider.CompareTag("MultiPlayer"))
        {
            return;
        }

        if (col.collider.name.CompareTo("Collider_right") == 0 || col.collider.name.CompareTo("Collider_left") == 0
            || col.collider.name.CompareTo("Collider_bottom") == 0)
        {
            return;
        }

        // For each contact whose collider is tagged Sticky, a StickyArea on the hit object handles
        // the sticking. Without one, the ball is frozen as kinematic and the settle check is
        // armed.
        foreach (ContactPoint contact in col.contacts)
        {
            if (contact.otherCollider.tag.Equals("Sticky"))
            {
                StickyArea sticky = col.gameObject.GetComponent<StickyArea>();

                if (sticky != null)
                {
                    sticky.Sticky(rigidBody, contact.point);
                }
                else
                {
                    rigidBody.isKinematic = true;
                    isCheckState = true;
                }
            }
        }

        // Outside particle-trail mode, the first contact with a surface cuts emission.
        if (isParticleTrail == false && particleSystem != null)
        {
            particleSystem.SetEmissionRate(0f);

            if (childParticleSystem != null)
            {
                childParticleSystem.SetEmissionRate(0f);
            }
        }
    }

    void OnCollisionStay(Collision col)
    {
        if (col.collider.CompareTag("CriticalLine"))
        {
            return;
        }

        if (col.collider.CompareTag("MultiPlayer"))
        {
            return;
        }

        if (col.collider.name.CompareTo("Collider_right") == 0 || col.collider.name.CompareTo("Collider_left") == 0
            || col.collider.name.CompareTo("Collider_bottom") == 0)
        {
            return;
        }

        // While touching, a non-sticky contact arms the settle check. A StickyArea contact arms it
        // only if Sticky returns true and physics still moves the body.
        foreach (ContactPoint contact in col.contacts)
        {
            if (contact.otherCollider.tag.Equals("Sticky"))
            {
                StickyArea sticky = col.gameObject.GetComponent<StickyArea>();

                if (sticky != null)
                {
                    if (sticky.Sticky(rigidBody, contact.point) == true )
                    {
                        if (rigidBody.isKinematic == false)
                        {
                            isCheckState = true;
                        }
                    }
                }
                else
                {
                    rigidBody.isKinematic = true;
                    isCheckState = true;
                }
            }
            else
            {
                isCheckState = true;
            }
        }

        // Below speed 0.01 the trail is hidden, and in particle-trail mode emission is cut.
        if (rigidBody.velocity.magnitude <= 0.01f)
        {
            if (trailRenderer != null && trailRenderer.enabled)
            {
                trailRenderer.enabled = false;
            }

            if (isParticleTrail && particleSystem != null)
            {
                if (particleSystem.GetEmissionRate() > 0f)
                {
                    particleSystem.SetEmissionRate(0f);

                    if (childParticleSystem != null)
                    {
                        childParticleSystem.SetEmissionRate(0f);
                    }
                }
            }
        }
    }

    void OnCollisionExit(Collision col)
    {
        if (col.collider.CompareTag("CriticalLine"))
        {
            return;
        }

        if (col.collider.CompareTag("MultiPlayer"))
        {
            return;
        }

        if (col.collider.name.CompareTo("Collider_right") == 0 || col.collider.name.CompareTo("Collider_left") == 0
            || col.collider.name.CompareTo("Collider_bottom") == 0)
        {
            return;
        }


        // Leaving a surface disarms the check and timer, so the ball is judged only while in
        // contact.
        isCheckState = false;

        isTimeCheck = false;
        checkTime = 0f;
    }

    /// <summary>
    /// Pushes the ball along x with an impulse of +backSpinPower when isRight and -backSpinPower
    /// otherwise, which is 1 or -1 with the default. It marks the skill used and disarms the settle
    /// check.
    /// </summary>
    void BackSpin(bool isRight = false)
    {
        float power = 0f;

        if (isRight == true)
        {
            power = backSpinPower;
        }
        else
        {
            power = -backSpinPower;
        }

        if (rigidBody != null)
        {
            rigidBody.AddForce(Vector3.right * power, ForceMode.Impulse);
        }

        isUsedSkill = true;
        isCheckState = false;

        isTimeCheck = false;
        checkTime = 0f;
    }

    /// <summary>
    /// Runs through Invoke after the delays above and only hides the trail.
    /// </summary>
    void GameOver()
    {
        if (trailRenderer != null)
        {
            trailRenderer.enabled = false;
        }
    }

    /// <summary>
    /// Drops both particle references without destroying the effects. Later emission updates skip
    /// null references, but the parenting methods need InitBallPar to set them again.
    /// </summary>
    public void InitParticle()
    {
        particleSystem = null;
        childParticleSystem = null;
    }

    public bool IsGameOver()
    {
        return isGameOver;
    }

    /// <summary>
    /// isGameOver is the only gate on FixedUpdate, so this resumes or stops its work.
    /// </summary>
    public void SetGameOver(bool value)
    {
        isGameOver = value;
    }

    public void SetFollowCamera(bool isFollow)
    {
        isFollowCamera = isFollow;
    }
}
