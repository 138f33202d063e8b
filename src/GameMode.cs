/// <summary>
/// Values of GameManager.gameMode. Plain int constants, since the callers compare them with that
/// int field.
/// </summary>
public static class GameMode {
	public const int NORMAL = 0;
	public const int HARD = 1;
	public const int INFINITE = 2;
}
