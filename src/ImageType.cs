/// <summary>
/// Two image targets: UIImage is 0 and Sprite2D is 1.
/// </summary>
public enum ImageType {
	UIImage,
	Sprite2D
}
