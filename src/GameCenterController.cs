using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Sign-in and the endless-mode leaderboard through Social (Play Games on Android, Game Center on
/// iOS). A declined or failed sign-in is remembered in PlayerPrefs "IsCanceledLoginGameCenter", so
/// the title stops signing in on its own (Intro).
/// </summary>
public class GameCenterController : DGSingleton<GameCenterController>
{
	public void LoginGameCenter(Action<bool> callback)
	{
		if (Social.localUser.authenticated)
		{
			callback(true);
			return;
		}

		Social.localUser.Authenticate(delegate(bool success) {
			PlayerPrefs.SetInt("IsCanceledLoginGameCenter", success ? 0 : 1);
			PlayerPrefs.Save();
			callback(success);
		});
	}

	/// <summary>Submits the endless-mode best; nothing is sent while signed out.</summary>
	public void SetLeaderBoardScore(int score)
	{
		if (!Social.localUser.authenticated)
			return;
		Social.ReportScore(score, HoleInOne.leaderboard_infinite_mode, delegate(bool success) {
			if (!success)
				Debug.Log("Endless score was not reported");
		});
	}

	/// <summary>
	/// Replaces the rank rows under ui.m_ranksParent with one row (a copy of rankRowPrefab) per
	/// loaded score, best first, and fills ui.m_myRank with the signed-in player's own score.
	/// </summary>
	public void GetLeaderInfiniteBoardScores(ContinueUI ui, GameObject rankRowPrefab, Action onDone, Action onFail)
	{
		if (!Social.localUser.authenticated)
		{
			onFail();
			return;
		}

		Social.LoadScores(HoleInOne.leaderboard_infinite_mode, delegate(IScore[] scores) {
			// The dialog may be gone by the time the scores arrive.
			if (ui == null)
				return;
			if (scores == null)
			{
				onFail();
				return;
			}

			List<IScore> sorted = new List<IScore>(scores);
			sorted.Sort((a, b) => a.rank.CompareTo(b.rank));

			for (int i = ui.m_ranksParent.childCount - 1; i >= 0; i--)
				Destroy(ui.m_ranksParent.GetChild(i).gameObject);

			foreach (IScore score in sorted)
			{
				GameObject row = Instantiate(rankRowPrefab);
				row.transform.SetParent(ui.m_ranksParent);
				row.transform.localScale = Vector3.one;
				SetRankRow(row.GetComponent<RankList>(), score, sorted.Count);

				if (ui.m_myRank != null && score.userID == Social.localUser.id)
					SetRankRow(ui.m_myRank, score, sorted.Count);
			}

			onDone();
		});
	}

	/// <summary>
	/// Percent is the share of loaded players at or above this rank, rounded up, e.g. rank 3 of
	/// 40 is 8%.
	/// </summary>
	private void SetRankRow(RankList row, IScore score, int playerCount)
	{
		int percent = (score.rank * 100 + playerCount - 1) / playerCount;

		if (row.m_rank != null)
			row.m_rank.text = score.rank.ToString();
		if (row.m_score != null)
			row.m_score.text = score.value.ToString("N0");
		if (row.m_name != null)
			row.m_name.text = score.userID == Social.localUser.id ? Social.localUser.userName : score.userID;
		if (row.m_rate != null)
			row.m_rate.text = string.Format("{0}%", percent);
		if (row.m_grade != null && GradeImages.Instance.m_images != null)
			GradeImages.Instance.SetImage(row.m_grade, score.rank, percent);
	}
}
