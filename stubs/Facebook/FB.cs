// Stand-in for the Facebook SDK (Facebook.Unity.FB): signs in one local user and answers the Graph calls the game makes from what this program posted; there are no friends beyond that user.
using System;
using System.Collections.Generic;
using System.Linq;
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
		public const string LocalUserName = "Local Player";

		/// <summary>Scores posted to "/me/scores", by user id.</summary>
		private static readonly Dictionary<string, long> s_scores = new Dictionary<string, long>();

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		public static void Init(InitDelegate onInitComplete)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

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
			if (callback != null)
				callback(result);
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
		{
			FBResult result = Graph(query, method, formData);
			if (callback != null)
				callback(result);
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
				return new FBResult { RawResult = User(LocalUserId).ToJsonString() };

			if (path == "me/scores" && method == HttpMethod.POST)
			{
				string score;
				long value;
				if (formData == null || !formData.TryGetValue("score", out score) || !long.TryParse(score, out value))
					return new FBResult { Error = "(#100) The parameter score is required" };
				s_scores[LocalUserId] = value;
				return new FBResult { RawResult = new JsonObject { ["success"] = true }.ToJsonString() };
			}

			if (path == "app/scores" && method == HttpMethod.GET)
			{
				JsonArray data = new JsonArray();
				foreach (KeyValuePair<string, long> entry in s_scores.OrderByDescending(e => e.Value))
					data.Add(new JsonObject { ["score"] = entry.Value, ["user"] = User(entry.Key) });
				return new FBResult { RawResult = new JsonObject { ["data"] = data }.ToJsonString() };
			}

			if (path.EndsWith("/picture") && method == HttpMethod.GET)
			{
				if (path != LocalUserId + "/picture")
					return new FBResult { Error = "(#803) Some of the aliases you requested do not exist: " + path.Split('/')[0] };
				int width, height;
				if (!args.ContainsKey("width") || !int.TryParse(args["width"], out width))
					width = 50;
				if (!args.ContainsKey("height") || !int.TryParse(args["height"], out height))
					height = 50;
				return new FBResult { RawResult = string.Empty, Texture = new Texture2D(width, height, TextureFormat.ARGB32, false) };
			}

			return new FBResult { Error = string.Format("Unsupported {0} request: {1}", method, query) };
		}

		private static JsonObject User(string id)
		{
			return new JsonObject { ["id"] = id, ["name"] = id == LocalUserId ? LocalUserName : id };
		}

		public static class Canvas
		{
			/// <summary>No payment provider here: every payment answers not paid.</summary>
			public static void Pay(string product, string action, int quantity, FacebookDelegate<IPayResult> callback)
			{
				if (callback != null)
					callback(new FBResult { Error = "Payment not completed", Cancelled = true });
			}
		}
	}
}
