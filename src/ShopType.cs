/// <summary>
/// Shop kinds: None is 0 and the default, then Gold, Ball, Cube.
/// </summary>
public enum ShopType {
	None,
	Gold,
	Ball,
	Cube
}
