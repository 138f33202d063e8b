/*
 * Declares platform hooks. IClientImpl builds a platform configuration and a token client, and
 * fetches player stats through a native API client pointer with a status callback. TokenClient
 * gives email both synchronously and by callback, plus access and ID tokens. ReportProgress is a
 * progress-with-callback shape.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
	interface IClientImpl {

		PlatformConfiguration CreatePlatformConfiguration();
		TokenClient CreateTokenClient(string playerId, bool reset);
		void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats> callback);

	}

	delegate void ReportProgress(string id, double progress, Action<bool> callback);

	interface TokenClient {

		string GetEmail();
		void GetEmail(Action<CommonStatusCodes, string> callback);
		string GetAccessToken();
		void GetIdToken(string serverClientId, Action<string> idTokenCallback);
		void SetRationale(string rationale);

	}
}
