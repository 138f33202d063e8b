/// <summary>
/// Skills: None is 0 and the default, then BackSpin, MoreLine, WeakWind.
/// </summary>
public enum Skill {
	None,
	BackSpin,
	MoreLine,
	WeakWind
}
