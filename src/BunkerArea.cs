using UnityEngine;

/// <summary>
/// 벙커 영역 설정 클래스
/// 기존, 새로운 방식의 벙커를 처리.
/// </summary>
public class BunkerArea : MonoBehaviour
{
	public GameObject particlePrefab = null; // 벙커 파티클 (prefab)
	public float multiplyVelocity = 0.5f; // 벙커에서의 감소 계수
	private bool isParticleSpawned = false;
	private GameObject collisiionObject = null;
	// 벙커 파티클 생성 옵션
	// 충돌시 한번만 파티클을 생성 하는 지 여부.
	public bool isParticleOnce = true;

	void Awake()
	{
		StageManager.nextAction += Init;
	}

	void OnDestroy()
	{
		StageManager.nextAction -= Init;
	}

	void Init()
	{
		isParticleSpawned = false;
		collisiionObject = null;
	}

    /// <summary>
    /// 물리 충돌 작용중
    /// </summary>
    /// <param name="c"></param>
	void OnCollisionEnter(Collision c) {
		for (int i = 0; i < c.contacts.Length; i++) {
			// Only the first contact point spawns dust, and only once until Init or an exit
			// re-arms it.
			if (!isParticleSpawned && particlePrefab != null) {
				collisiionObject = c.gameObject;
				Instantiate( particlePrefab, c.contacts[i].point, Quaternion.identity);
				isParticleSpawned = true;
			}
		}
	}

	void OnCollisionStay(Collision c)
	{
		Vector3 velocity = c.rigidbody.velocity;
		// Downward or slow upward motion (y at most 0.5) is stopped dead, so the ball stays in the
		// sand; only a real bounce keeps half its speed by default.
		if (velocity.y <= 0.5)
			velocity = Vector3.zero;
		else
		{
			velocity *= multiplyVelocity;
		}

		c.rigidbody.velocity = velocity;
	}

	void OnCollisionExit(Collision c)
	{
		// With isParticleOnce off, leaving the bunker re-arms the dust for the next landing.
		if (!isParticleOnce)
		{
			if (isParticleSpawned && c.gameObject == collisiionObject)
			{
				isParticleSpawned = false;
			}
		}
	}
}
