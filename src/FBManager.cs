using System;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Facebook sign-in and the stage scores shared with friends. Graph answers are handed on as
/// JSONObject: "/me" as {"id","name"}, "/app/scores" as {"data":[{"score","user":{"id","name"}}]}.
/// </summary>
public static class FBManager
{
	private static readonly List<string> s_readPermissions = new List<string> { "public_profile", "user_friends" };

	/// <summary>
	/// Restores a session kept by the SDK: onLoggedIn gets "/me" when signed in, otherwise
	/// onNotLoggedIn runs.
	/// </summary>
	public static void InitLogin(Action<JSONObject> onLoggedIn, Action onNotLoggedIn)
	{
		Init(delegate {
			if (FB.IsLoggedIn)
				Api("/me", HttpMethod.GET, null, onLoggedIn, onNotLoggedIn);
			else
				onNotLoggedIn();
		});
	}

	public static void Login(Action<JSONObject> onSuccess, Action onFail)
	{
		Init(delegate {
			FB.LogInWithReadPermissions(s_readPermissions, delegate(ILoginResult result) {
				if (FB.IsLoggedIn && string.IsNullOrEmpty(result.Error) && !result.Cancelled)
					Api("/me", HttpMethod.GET, null, onSuccess, onFail);
				else
					onFail();
			});
		});
	}

	public static void GetScoreWithFriends(Action<JSONObject> onSuccess, Action onFail)
	{
		Api("/app/scores", HttpMethod.GET, null, onSuccess, onFail);
	}

	/// <summary>Posts the player's score (the highest stage reached); the answer is not needed.</summary>
	public static void SetScore(int score)
	{
		Dictionary<string, string> form = new Dictionary<string, string> { { "score", score.ToString() } };
		Api("/me/scores", HttpMethod.POST, form, null, null);
	}

	private static void Init(Action onReady)
	{
		if (FB.IsInitialized)
			onReady();
		else
			FB.Init(delegate { onReady(); });
	}

	private static void Api(string query, HttpMethod method, Dictionary<string, string> form, Action<JSONObject> onSuccess, Action onFail)
	{
		FB.API(query, method, delegate(IGraphResult result) {
			if (string.IsNullOrEmpty(result.Error) && !string.IsNullOrEmpty(result.RawResult))
			{
				if (onSuccess != null)
					onSuccess(new JSONObject(result.RawResult));
			}
			else if (onFail != null)
			{
				onFail();
			}
		}, form);
	}
}
