/// <summary>
/// Five wind settings: WIND_LIMIT_3 is 0 and NO_WIND is 4.
/// </summary>
public enum WindLimit {
	WIND_LIMIT_3,
	WIND_LIMIT_2,
	WIND_LIMIT_1,
	WIND_FIXED,
	NO_WIND
}
