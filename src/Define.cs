/// <summary>
/// App identifiers and store texts. Like HoleInOne, these are placeholders: the strings must be
/// replaced with the values configured for the game's store entry and services.
/// </summary>
public static class Define {
	public const string BundleId = "com.example.golf";
	public const string OneSignalId = "ONESIGNAL_APP_ID_PLACEHOLDER";
	public const string GoogleProjId = "GOOGLE_PROJECT_NUMBER_PLACEHOLDER";
	public const string _rateUrl = "market://details?id=" + BundleId;
	public const string _shareText = "SHARE_TEXT_PLACEHOLDER";
}
