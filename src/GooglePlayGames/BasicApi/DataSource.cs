/*
 * Two read sources; ReadCacheOrNetwork is 0 and so the default.
 */
namespace GooglePlayGames.BasicApi
{
	public enum DataSource {
		ReadCacheOrNetwork,
		ReadNetworkOnly
	}
}
