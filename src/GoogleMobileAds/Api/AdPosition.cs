/*
 * Seven preset ad placements, numbered 0 (Top) to 6 (Center).
 */
namespace GoogleMobileAds.Api
{
	public enum AdPosition {
		Top,
		Bottom,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
		Center
	}
}
