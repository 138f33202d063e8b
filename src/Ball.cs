/*
 * Runs one ball through a shot. Start attaches a particle effect that matches the equipped stick.
 * InitBall clears the per-shot state each time StageManager.nextAction fires, and Fly turns the
 * trail and particles on. Each physics step, FixedUpdate ends the shot when the ball leaves the
 * view, or, once a contact has set isCheckState, when the ball stops or its stop timer reaches 10
 * seconds. Contact callbacks set and clear that flag and timer, handle Sticky surfaces and calm
 * the wind. Endings found in FixedUpdate reach GameOver after 0.2 seconds.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
	public Rigidbody rigidBody;
	public TrailRenderer trailRenderer;
	public float backSpinPower = 1.0f;
	public bool isFollowCamera = true;

	private ParticleSystem particleSystem;
	private Vector3 viewPort = Vector3.zero;

	public bool isParticleTrail = false;
	public bool isTimeLimit = false;
	public bool isTimeCheck = false;
	private bool isCheckState = false;
	private bool isUsedSkill = false;
	private bool isMoveLeft = false;
	public bool isGameOver = false;
	private float checkTime = 0;
	private float originEmissionRate = 0;
	//주머니 파티클 수 레벨당
	private float[] m_emissionCount1 = {3f, 4f, 5f, 6f, 7f, 8f, 9f, 10f, 11f, 12f};
	/// <summary>
	/// Both tables are indexed by stick level minus one, so levels 1 to 10 pick the ten entries.
	/// The first table serves stick 0 and the second serves every other stick.
	/// </summary>
	private float[] m_emissionCount2 = {14f, 18f, 22f, 26f, 30f, 34f, 38f, 42f, 46f, 50f};

	void Awake()
	{
		StageManager.nextAction += InitBall;
	}

	void OnDestroy()
	{
		StageManager.nextAction -= InitBall;
	}

	void Start()
	{
		if (rigidBody == null)
			rigidBody = gameObject.GetComponent<Rigidbody>();

		// The prefab name uses the stick index plus one in two digits, so s_stickIndex 2 loads
		// Par_ball_03.
		GameObject particleObject = Instantiate(Resources.Load(string.Format("Prefab/Par_Ball/Par_ball_{0:00}", Static.s_stickIndex + 1))) as GameObject;
		particleObject.transform.SetParent(this.transform);
		particleObject.transform.localScale = Vector3.one;
		particleObject.transform.localPosition = Vector3.zero;

		int stickIndex = Static.s_itemStick.FindIndex(x => x.m_index == Static.s_stickIndex);

		particleSystem = particleObject.GetComponent<ParticleSystem>();
		// An owned stick at level 3 gives 5 for stick 0, or 22 for any other stick. An owned stick
		// at level 0 leaves the rate at 0, and a stick that isn't owned keeps the prefab's own
		// rate.
		if(stickIndex >= 0)
		{
			if(Static.s_stickIndex == 0)
			{
				if (Static.s_itemStick[stickIndex].m_level > 0)
					originEmissionRate = m_emissionCount1[Static.s_itemStick[stickIndex].m_level - 1];
			}
			else
			{
				if (Static.s_itemStick[stickIndex].m_level > 0)
					originEmissionRate = m_emissionCount2[Static.s_itemStick[stickIndex].m_level - 1];
			}
		}
		else
			originEmissionRate = particleSystem.GetEmissionRate();

		InitBall();
	}

	private void InitBall()
	{
		isUsedSkill = false;
		isCheckState = false;
		isGameOver = false;
		isTimeCheck = false;
		checkTime = 0;

		// The trail and particles stay off from here until Fly is called.
		GetComponent<Collider>().enabled = true;
		if (trailRenderer != null)
			trailRenderer.enabled = false;
		if (particleSystem != null)
			particleSystem.SetEmissionRate(0);
	}

	public void SetGameOver(bool gameOver)
	{
		isGameOver = gameOver;
	}

	public void Fly()
	{
		if (trailRenderer != null)
			trailRenderer.enabled = true;
		if (particleSystem != null)
			particleSystem.SetEmissionRate(originEmissionRate);
	}

	void FixedUpdate()
	{
		if (!isGameOver)
		{
			bool isOutOfView = false;
			viewPort = Camera.main.WorldToViewportPoint(transform.position);
			if (!rigidBody.isKinematic)
			{
				// Only sideways exits and the bottom edge count; leaving through the top does not.
				// A bottom exit ends the shot only when the camera has settled back (IsFollow is
				// false), or when no GameCamera exists.
				if (viewPort.x > 1 || viewPort.x < 0 || viewPort.y < 0)
				{
					isOutOfView = true;
					if (viewPort.y < 0 && GameCamera.Instance != null)
					{
						if (!GameCamera.Instance.IsFollow())
						{
							// isGameOver is set first so that no later step queues GameOver again.
							isGameOver = true;
							Invoke("GameOver", 0.2f);
						}
					}
					else
					{
						isGameOver = true;
						Invoke("GameOver", 0.2f);
					}
				}
			}

			// The last in-view horizontal direction is kept for BackSpin, which pushes the other
			// way: a ball last moving left gets a rightward impulse of backSpinPower.
			if (!isOutOfView && rigidBody != null)
				isMoveLeft = rigidBody.velocity.x < 0;

			if (!isOutOfView && isCheckState)
			{
				// 멈출 때 시간 체크
				if (isTimeLimit)
				{
					Vector3 velocity = rigidBody.velocity;
					// With a time limit, a ball crawling at 0.05 or less starts the timer, and its
					// velocity is divided by 1.1 each step, so it reaches the 0.002 stop threshold
					// sooner.
					if (velocity.magnitude <= 0.05f)
					{
						isTimeCheck = true;
						rigidBody.velocity /= 1.1f;
					}
				}

				if (isTimeCheck)
					checkTime += Time.fixedDeltaTime;

				if (rigidBody.velocity.magnitude <= 0.002f || checkTime >= 10f)
				{
					// A selected BackSpin skill gives one second chance. The first stop calls
					// BackSpin, which sets isUsedSkill, so the next stop ends the shot.
					if (isUsedSkill || StageManager.Instance.usedSkill != Skill.BackSpin)
					{
						rigidBody.velocity = Vector3.zero;
						isGameOver = true;
						Invoke("GameOver", 0.2f);
					}
					else
						BackSpin(isMoveLeft);
				}
			}

			if (isFollowCamera && !rigidBody.isKinematic && GameCamera.Instance != null)
				GameCamera.Instance.Follow(transform);
		}
	}

	void OnTriggerEnter(Collider col)
	{
		// Entering a Hole stops all FixedUpdate work, including camera follow, without queuing
		// GameOver here.
		if (col.tag.Equals("Hole"))
			isGameOver = true;
		isCheckState = true;

		if (trailRenderer != null)
			trailRenderer.enabled = false;
		if (particleSystem != null)
			particleSystem.SetEmissionRate(0);
		if (StageManager.Instance != null)
			StageManager.Instance.WindZero();
	}

	void OnTriggerExit(Collider col)
	{
		isCheckState = false;
		isTimeCheck = false;
		checkTime = 0;
	}

	void OnCollisionEnter(Collision col)
	{
		foreach (ContactPoint contact in col.contacts)
		{
			if (contact.otherCollider.tag.Equals("Sticky"))
			{
				// When the struck object has no StickyArea, the ball is frozen in place by making
				// it kinematic.
				StickyArea sticky = col.gameObject.GetComponent<StickyArea>();
				if (sticky != null)
					sticky.Sticky(rigidBody, contact.point);
				else
				{
					rigidBody.isKinematic = true;
					isCheckState = true;
				}
			}
		}

		// Particles stop at the first contact unless isParticleTrail keeps them running until the
		// ball nearly stops.
		if (!isParticleTrail && particleSystem != null)
			particleSystem.SetEmissionRate(0);
		if (StageManager.Instance != null)
			StageManager.Instance.WindZero();
	}

	void OnCollisionStay(Collision col)
	{
		foreach (ContactPoint contact in col.contacts)
		{
			if (contact.otherCollider.tag.Equals("Sticky"))
			{
				StickyArea sticky = col.gameObject.GetComponent<StickyArea>();
				if (sticky != null)
				{
					if (sticky.Sticky(rigidBody, contact.point))
					{
						if(!rigidBody.isKinematic)
							isCheckState = true;
					}
				}
				else
				{
					rigidBody.isKinematic = true;
					isCheckState = true;
				}
			} 
			else
				isCheckState = true;
		}

		// Once the ball nearly stops, the trail hides, and particles kept alive by isParticleTrail
		// stop as well.
		if (rigidBody.velocity.magnitude <= 0.01f)
		{
			if (trailRenderer != null && trailRenderer.enabled)
				trailRenderer.enabled = false;
			if (isParticleTrail && particleSystem != null && particleSystem.GetEmissionRate() > 0)
				particleSystem.SetEmissionRate(0);
		}
		if (StageManager.Instance != null)
			StageManager.Instance.WindZero();
	}

	/// <summary>
	/// Leaving contact restarts the stop timer and lets StageManager bring the wind back.
	/// </summary>
	void OnCollisionExit(Collision col)
	{
		isCheckState = false;
		isTimeCheck = false;
		checkTime = 0;
		if (StageManager.Instance != null)
			StageManager.Instance.SetWind(false);
	}

	private void BackSpin(bool isRight = false)
	{
		float power = 0f;

		if (isRight)
			power = backSpinPower;
		else
			power = -backSpinPower;

		if (rigidBody != null)
			rigidBody.AddForce(Vector3.right * power, ForceMode.Impulse);

		isUsedSkill = true;
		isCheckState = false;
		isTimeCheck = false;
		checkTime = 0;
	}

	private void GameOver()
	{
		if (trailRenderer != null)
			trailRenderer.enabled = false;
		if (particleSystem != null)
			particleSystem.SetEmissionRate(0);
		// StageManager's flag limits the sound and its GameOver to a single run, even if several
		// paths queued this call.
		if (StageManager.Instance != null && !StageManager.Instance.isGameOver)
		{
			GetComponent<AudioSource> ().Play ();
			StageManager.Instance.GameOver();
		}
	}

	public void SetFollowCamera(bool isFollow)
	{
		isFollowCamera = isFollow;
	}
}
