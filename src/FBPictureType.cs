/// <summary>
/// Three picture size choices: Normal is 0, Large 1, Square 2.
/// </summary>
public enum FBPictureType {
	Normal,
	Large,
	Square
}
