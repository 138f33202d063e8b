using System;
using System.Text;

/// <summary>
/// Text helpers; text and bytes are UTF-8.
/// </summary>
public static class DGMisc {
	public static string ByteToString(byte[] bytes) {
		return Encoding.UTF8.GetString(bytes);
	}

	public static string EncodeBase64(string text) {
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
	}
}
