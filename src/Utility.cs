/// <summary>
/// Passes the key to Localization.instance.GetText and returns its result.
/// </summary>
public static class Utility {

	public static string GetTextLocalize (string key) {
		return Localization.instance.GetText(key);
	}
}
