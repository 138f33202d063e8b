/// <summary>
/// Holds fifteen achievement identifiers and one leaderboard identifier as public string constants,
/// in no sorted order, so code can pass a named constant instead of a literal. Because they are
/// const, the compiler copies each value into every caller at build time, so a change here reaches
/// other assemblies only after they are rebuilt. Nothing in this class validates or looks up the
/// values; callers use them exactly as given.
/// </summary>
public static class HoleInOne {

	public const string achievement_clear_281300_stage = "ACHIEVEMENT_ID_281300_PLACEHOLDER";
	public const string achievement_clear_221240_stage = "ACHIEVEMENT_ID_221240_PLACEHOLDER";
	public const string achievement_clear_141160_stage = "ACHIEVEMENT_ID_141160_PLACEHOLDER";
	public const string leaderboard_infinite_mode = "LEADERBOARD_ID_INFINITE_MODE_PLACEHOLDER";
	public const string achievement_clear_81100_stage = "ACHIEVEMENT_ID_81100_PLACEHOLDER";
	public const string achievement_clear_161180_stage = "ACHIEVEMENT_ID_161180_PLACEHOLDER";
	public const string achievement_clear_201220_stage = "ACHIEVEMENT_ID_201220_PLACEHOLDER";
	public const string achievement_clear_4160_stage = "ACHIEVEMENT_ID_4160_PLACEHOLDER";
	public const string achievement_clear_261280_stage = "ACHIEVEMENT_ID_261280_PLACEHOLDER";
	public const string achievement_clear_1__20_stage = "ACHIEVEMENT_ID_1_20_PLACEHOLDER";
	public const string achievement_clear_2140_stage = "ACHIEVEMENT_ID_2140_PLACEHOLDER";
	public const string achievement_clear_6180_stage = "ACHIEVEMENT_ID_6180_PLACEHOLDER";
	public const string achievement_clear_101120_stage = "ACHIEVEMENT_ID_101120_PLACEHOLDER";
	public const string achievement_clear_181200_stage = "ACHIEVEMENT_ID_181200_PLACEHOLDER";
	public const string achievement_clear_121140_stage = "ACHIEVEMENT_ID_121140_PLACEHOLDER";
	public const string achievement_clear_241260_stage = "ACHIEVEMENT_ID_241260_PLACEHOLDER";

}
