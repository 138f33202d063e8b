// Stand-in for the OneSignal push SDK: no push service here, so it records the subscription the game asks for, for a test to read; init and registration go nowhere.
using System.Collections.Generic;
using OneSignalPush;

public class OneSignal
{
	public enum OSInFocusDisplayOption
	{
		None
	}

	public enum LOG_LEVEL
	{
	}

	public delegate void IdsAvailableCallback(string playerID, string pushToken);

	/// <summary>The last subscription asked for, null if none was.</summary>
	public static bool? Subscription;

	public static UnityBuilder StartInit(string appID, string googleProjectNumber)
	{
		return new UnityBuilder();
	}

	public static void SetSubscription(bool enable)
	{
		Subscription = enable;
	}

	/// <summary>With no push service there are never ids, so the callback is not called.</summary>
	public static void IdsAvailable(IdsAvailableCallback callback)
	{
	}

	public static void RegisterForPushNotifications()
	{
	}
}

namespace OneSignalPush
{
	public class UnityBuilder
	{
		public UnityBuilder InFocusDisplaying(OneSignal.OSInFocusDisplayOption display)
		{
			return this;
		}

		public UnityBuilder Settings(Dictionary<string, bool> settings)
		{
			return this;
		}

		public void EndInit()
		{
		}
	}
}
