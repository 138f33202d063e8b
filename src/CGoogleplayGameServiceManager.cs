using System;
using System.Text;
using GooglePlayGames.BasicApi.SavedGame;

/// <summary>
/// Cloud save of the whole progress as one text in a Play Games saved game. The caller signs in
/// first (GameCenterController).
/// </summary>
public static class CGoogleplayGameServiceManager
{
	private const string SaveName = "CloudSave";

	public static void SaveToCloud(string data, Action onSuccess, Action onFail)
	{
		SavedGameClient.CommitUpdate(SaveName, Encoding.UTF8.GetBytes(data), delegate(SavedGameRequestStatus status) {
			if (status == SavedGameRequestStatus.Success)
				onSuccess();
			else
				onFail();
		});
	}

	/// <summary>Hands over the saved text, or an empty string when nothing was saved yet.</summary>
	public static void LoadFromCloud(Action<string> onSuccess, Action onFail)
	{
		SavedGameClient.ReadBinaryData(SaveName, delegate(SavedGameRequestStatus status, byte[] data) {
			if (status == SavedGameRequestStatus.Success)
				onSuccess(Encoding.UTF8.GetString(data));
			else
				onFail();
		});
	}
}
