/// <summary>
/// Callback contract for match lifecycle, incoming player data, connection changes and
/// authentication status.
/// </summary>
public interface IDGGameCenter {

	void MatchWasCancelled();
	void MatchDidFailed();
	void MatchReady();
	void ReceiveData(string data, string playerID);
	void PlayerStateChanged(string playerID, bool isConnected);
	void AuthenticationChanged(bool authenticated);

}
