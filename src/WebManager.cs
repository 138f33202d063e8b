using System;
using UnityEngine;

/// <summary>
/// Requests to the game's own web server. Its address is the environment variable
/// GAME_SERVER_URL (e.g. "http://127.0.0.1:8080"); with none set the game is offline and every
/// request fails at once.
/// PvP rank: GET {GAME_SERVER_URL}/pvp/rank?userId={id} answers {"rank": n, "percent": n}.
/// </summary>
public class WebManager : DGSingleton<WebManager>
{
	public const string ServerUrlSetting = "GAME_SERVER_URL";

	public void LoadMyPvpRank(string userId, Action<int, int> onSuccess, Action onFail)
	{
		string server = Environment.GetEnvironmentVariable(ServerUrlSetting);
		if (string.IsNullOrEmpty(server))
		{
			onFail();
			return;
		}

		string url = string.Format("{0}/pvp/rank?userId={1}", server.TrimEnd('/'), Uri.EscapeDataString(userId ?? string.Empty));
		DGWWW.Instance.GET(url, delegate(WWW www) {
			JSONObject json = www != null ? new JSONObject(www.text) : null;
			if (json == null || json["rank"] == null || json["percent"] == null)
				onFail();
			else
				onSuccess((int)json["rank"].n, (int)json["percent"].n);
		});
	}
}
