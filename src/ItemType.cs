/// <summary>
/// Three item kinds: Coin 0, Cube 1, Ball 2; this order differs from ListType.
/// </summary>
public enum ItemType {
	Coin,
	Cube,
	Ball
}
