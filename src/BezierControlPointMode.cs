/// <summary>
/// Three control point modes: Free is 0, Aligned 1, Mirrored 2.
/// </summary>
public enum BezierControlPointMode {
	Free,
	Aligned,
	Mirrored
}
