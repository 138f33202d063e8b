/// <summary>
/// List kinds: Ball 0, Gold 1, Cube 2; this order differs from ItemType.
/// </summary>
public enum ListType {
	Ball,
	Gold,
	Cube
}
