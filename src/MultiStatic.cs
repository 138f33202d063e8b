using UnityEngine;

/// <summary>
/// PvP state: the player's own profile, which the PvP scene shows and sends to the opponent, kept
/// in PlayerPrefs "MultiUserData" as JSON, and whether a shot waits for the opponent's reply.
/// </summary>
public static class MultiStatic {
	public static bool s_isWaitingMessage;
	public static PlayerData s_myData;

	/// <summary>
	/// The head is always the one equipped now; the rest comes from the save, or from
	/// PlayerData.Init when there is none.
	/// </summary>
	public static void LoadUserData() {
		s_myData = new PlayerData();
		s_myData.Init();
		string data = PlayerPrefs.GetString("MultiUserData", string.Empty);
		if (data.Length > 0) {
			JSONObject json = new JSONObject(data);
			s_myData.m_id = json["id"].str;
			s_myData.m_flag = json["flag"].str;
			s_myData.m_win = (int)json["win"].n;
			s_myData.m_lose = (int)json["lose"].n;
			s_myData.m_pvpRank = (int)json["rank"].n;
			s_myData.m_pvpPercent = (int)json["percent"].n;
		}
		s_myData.m_headIndex = Static.s_headIndex;
	}

	public static void SaveUserData() {
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("id", s_myData.m_id);
		json.AddField("flag", s_myData.m_flag);
		json.AddField("win", s_myData.m_win);
		json.AddField("lose", s_myData.m_lose);
		json.AddField("rank", s_myData.m_pvpRank);
		json.AddField("percent", s_myData.m_pvpPercent);
		PlayerPrefs.SetString("MultiUserData", json.Print(false));
		PlayerPrefs.Save();
	}
}
