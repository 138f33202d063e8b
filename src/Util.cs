/// <summary>
/// Facebook Graph helpers.
/// </summary>
public static class Util
{
	/// <summary>Graph path of a user's profile picture at the given size, for FB.API.</summary>
	public static string GetPictureURL(string facebookId, int width, int height)
	{
		return string.Format("/{0}/picture?width={1}&height={2}", facebookId, width, height);
	}
}
