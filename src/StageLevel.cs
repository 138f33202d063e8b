/// <summary>
/// Three stage levels: LEVEL_1 is 0 and LEVEL_3 is 2.
/// </summary>
public enum StageLevel {
	LEVEL_1,
	LEVEL_2,
	LEVEL_3
}
