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
		string data = PlayerPrefs.GetString("MultiUserData", string.Empty);
		if (data.Length > 0) {
			s_myData = FromJson(new JSONObject(data));
		} else {
			s_myData = new PlayerData();
			s_myData.Init();
		}
		s_myData.m_headIndex = Static.s_headIndex;
	}

	public static void SaveUserData() {
		PlayerPrefs.SetString("MultiUserData", ToJson(s_myData).Print(false));
		PlayerPrefs.Save();
	}

	/// <summary>A profile as saved here and as sent to the opponent (OPPROFILE).</summary>
	public static JSONObject ToJson(PlayerData data) {
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("id", data.m_id);
		json.AddField("flag", data.m_flag);
		json.AddField("head", data.m_headIndex);
		json.AddField("win", data.m_win);
		json.AddField("lose", data.m_lose);
		json.AddField("rank", data.m_pvpRank);
		json.AddField("percent", data.m_pvpPercent);
		return json;
	}

	public static PlayerData FromJson(JSONObject json) {
		PlayerData data = new PlayerData();
		data.m_id = json["id"].str;
		data.m_flag = json["flag"].str;
		data.m_headIndex = (int)json["head"].n;
		data.m_win = (int)json["win"].n;
		data.m_lose = (int)json["lose"].n;
		data.m_pvpRank = (int)json["rank"].n;
		data.m_pvpPercent = (int)json["percent"].n;
		return data;
	}
}
