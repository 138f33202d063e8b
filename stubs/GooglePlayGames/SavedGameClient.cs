// Stand-in for Play Games saved games: each save is a file under Application.persistentDataPath/SavedGames, open only to a signed-in player (Social.localUser).
using System;
using System.IO;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus
	{
		Success,
		AuthenticationError,
		InternalError
	}

	public static class SavedGameClient
	{
		static string PathOf(string filename)
		{
			return Path.Combine(Application.persistentDataPath, "SavedGames", filename);
		}

		public static void CommitUpdate(string filename, byte[] data, Action<SavedGameRequestStatus> callback)
		{
			if (!Social.localUser.authenticated)
			{
				callback(SavedGameRequestStatus.AuthenticationError);
				return;
			}
			try
			{
				string path = PathOf(filename);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllBytes(path, data);
			}
			catch (IOException)
			{
				callback(SavedGameRequestStatus.InternalError);
				return;
			}
			callback(SavedGameRequestStatus.Success);
		}

		/// <summary>A save never written reads as empty data, as a newly opened saved game does.</summary>
		public static void ReadBinaryData(string filename, Action<SavedGameRequestStatus, byte[]> callback)
		{
			if (!Social.localUser.authenticated)
			{
				callback(SavedGameRequestStatus.AuthenticationError, null);
				return;
			}
			byte[] data;
			try
			{
				string path = PathOf(filename);
				data = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
			}
			catch (IOException)
			{
				callback(SavedGameRequestStatus.InternalError, null);
				return;
			}
			callback(SavedGameRequestStatus.Success, data);
		}
	}
}
