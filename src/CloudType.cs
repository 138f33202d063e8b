/// <summary>
/// Two cloud operation kinds: Save is 0 and Load is 1.
/// </summary>
public enum CloudType {
	Save,
	Load
}
