using UnityEngine;

// Skill 객체 정보
[System.Serializable]
public class SkillInfo
{
	public Skill type;				// 스킬 타입
	public float limitTime;			// 제한시간
	public float rentTime;			// 대여시간

	public SkillInfo()
	{
		type = Skill.None;
		limitTime = 0;
		rentTime = 0;
	}

	/// <summary>
	/// This is always true, so a skill in range is always selected.
	/// </summary>
	public bool IsAvailable()
	{
		return true;
	}
}
