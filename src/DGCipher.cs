using System;
using System.Text;

/// <summary>
/// Light save-data obfuscation: the UTF-8 bytes are XORed with a fixed key and written as Base64,
/// so the result is plain text that PlayerPrefs can hold.
/// </summary>
public static class DGCipher {
	static readonly byte[] s_key = Encoding.UTF8.GetBytes("DGCipherXorKey");

	public static string EncryptXOR(string text) {
		return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(text)));
	}

	/// <summary>
	/// Text that is not Base64 gives an empty string instead of an exception, so the callers'
	/// int.Parse/long.Parse rejects it inside their own try blocks.
	/// </summary>
	public static string DecryptXOR(string text) {
		byte[] bytes = new byte[text.Length];
		int length;
		if (!Convert.TryFromBase64String(text, bytes, out length))
			return string.Empty;
		return Encoding.UTF8.GetString(Xor(bytes.AsSpan(0, length).ToArray()));
	}

	static byte[] Xor(byte[] bytes) {
		for (int i = 0; i < bytes.Length; i++)
			bytes[i] ^= s_key[i % s_key.Length];
		return bytes;
	}
}
