// Stand-in for the Google Play Games plugin types that its own files in src name (IClientImpl): declared only, since no game code reaches them.
namespace GooglePlayGames.Native.PInvoke
{
	public class PlatformConfiguration
	{
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes
	{
	}

	public class PlayerStats
	{
	}
}
