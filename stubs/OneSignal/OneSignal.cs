// Stand-in for the OneSignal push SDK: no push service here, so it records what the game asked (init settings, subscription, registration, the ids callback) for a test to read.
using System.Collections.Generic;
using OneSignalPush;

public class OneSignal
{
	public enum OSInFocusDisplayOption
	{
		None,
		InAppAlert,
		Notification
	}

	public enum LOG_LEVEL
	{
		NONE,
		FATAL,
		ERROR,
		WARN,
		INFO,
		DEBUG,
		VERBOSE
	}

	public delegate void IdsAvailableCallback(string playerID, string pushToken);

	/// <summary>The init that EndInit finished, null before one.</summary>
	public static UnityBuilder Initialized;
	/// <summary>The last subscription asked for, null if none was.</summary>
	public static bool? Subscription;
	public static bool RegisteredForPush;
	/// <summary>Callbacks waiting for ids; with no push service they are never called.</summary>
	public static readonly List<IdsAvailableCallback> IdsAvailableCallbacks = new List<IdsAvailableCallback>();

	public static UnityBuilder StartInit(string appID, string googleProjectNumber)
	{
		return new UnityBuilder { appID = appID, googleProjectNumber = googleProjectNumber };
	}

	public static void SetSubscription(bool enable)
	{
		Subscription = enable;
	}

	public static void IdsAvailable(IdsAvailableCallback callback)
	{
		IdsAvailableCallbacks.Add(callback);
	}

	public static void RegisterForPushNotifications()
	{
		RegisteredForPush = true;
	}
}

namespace OneSignalPush
{
	/// <summary>Collects the init settings; EndInit makes them current.</summary>
	public class UnityBuilder
	{
		public string appID;
		public string googleProjectNumber;
		public OneSignal.OSInFocusDisplayOption displayOption = OneSignal.OSInFocusDisplayOption.InAppAlert;
		public Dictionary<string, bool> iOSSettings;

		public UnityBuilder InFocusDisplaying(OneSignal.OSInFocusDisplayOption display)
		{
			displayOption = display;
			return this;
		}

		public UnityBuilder Settings(Dictionary<string, bool> settings)
		{
			iOSSettings = settings;
			return this;
		}

		public void EndInit()
		{
			OneSignal.Initialized = this;
		}
	}
}
