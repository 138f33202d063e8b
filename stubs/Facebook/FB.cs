// Stand-in for the Facebook SDK (Facebook.Unity.FB): signs in one local user and answers the Graph calls the game makes from what this program posted; there are no friends beyond that user.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST
	}

	public static class FB
	{
		public const string LocalUserId = "100000000000001";

		/// <summary>The score posted to "/me/scores", null before one.</summary>
		private static long? s_score;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		public static void Init(InitDelegate onInitComplete)
		{
			IsInitialized = true;
			onInitComplete();
		}

		/// <summary>
		/// Permissions are ignored and no login dialog appears: once Init has run, login succeeds
		/// at once as the local user, where the SDK asks the player to sign in.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			FBResult result;
			if (!IsInitialized)
			{
				result = new FBResult { Error = "FB.Init has not been called" };
			}
			else
			{
				IsLoggedIn = true;
				result = new FBResult { RawResult = new JsonObject { ["user_id"] = LocalUserId }.ToJsonString() };
			}
			callback(result);
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
		}

		/// <summary>
		/// The callback must be non-null here, unlike the SDK, where it is optional; the answer
		/// comes from local state, before API returns, rather than from a network Graph request.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
		{
			callback(Graph(query, method, formData));
		}

		private static FBResult Graph(string query, HttpMethod method, IDictionary<string, string> formData)
		{
			if (!IsLoggedIn)
				return new FBResult { Error = "An active access token must be used to query information about the current user." };

			string[] parts = query.Split('?');
			string path = parts[0].Trim('/');
			Dictionary<string, string> args = new Dictionary<string, string>();
			if (parts.Length > 1)
			{
				foreach (string pair in parts[1].Split('&'))
				{
					string[] kv = pair.Split('=');
					args[kv[0]] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : string.Empty;
				}
			}

			if (path == "me" && method == HttpMethod.GET)
				return new FBResult { RawResult = Me().ToJsonString() };

			if (path == "me/scores" && method == HttpMethod.POST)
			{
				s_score = long.Parse(formData["score"]);
				return new FBResult { RawResult = new JsonObject { ["success"] = true }.ToJsonString() };
			}

			if (path == "app/scores" && method == HttpMethod.GET)
			{
				JsonArray data = new JsonArray();
				if (s_score != null)
					data.Add(new JsonObject { ["score"] = s_score.Value, ["user"] = Me() });
				return new FBResult { RawResult = new JsonObject { ["data"] = data }.ToJsonString() };
			}

			if (path.EndsWith("/picture") && method == HttpMethod.GET)
			{
				if (path != LocalUserId + "/picture")
					return new FBResult { Error = "(#803) Some of the aliases you requested do not exist: " + path.Split('/')[0] };
				return new FBResult { RawResult = string.Empty, Texture = new Texture2D(int.Parse(args["width"]), int.Parse(args["height"]), TextureFormat.ARGB32, false) };
			}

			return new FBResult { Error = string.Format("Unsupported {0} request: {1}", method, query) };
		}

		private static JsonObject Me()
		{
			return new JsonObject { ["id"] = LocalUserId, ["name"] = "Local Player" };
		}

		public static class Canvas
		{
			/// <summary>No payment provider here: every payment answers not paid.</summary>
			public static void Pay(string product, string action, int quantity, FacebookDelegate<IPayResult> callback)
			{
				callback(new FBResult { Error = "Payment not completed", Cancelled = true });
			}
		}
	}
}
