/*
 * Chooses whether reads may use cached data or only the network.
 */
namespace GooglePlayGames.BasicApi
{
	public enum DataSource
	{
		ReadCacheOrNetwork,
		ReadNetworkOnly
	}
}
