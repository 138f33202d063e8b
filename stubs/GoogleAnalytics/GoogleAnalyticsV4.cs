// Stand-in for the Google Analytics v4 Unity plugin: there is no analytics service here, so getInstance() is null and nothing is ever logged.
public class GoogleAnalyticsV4
{
	private GoogleAnalyticsV4()
	{
	}

	public static GoogleAnalyticsV4 getInstance()
	{
		return null;
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
	}

	public void LogScreen(string title)
	{
	}

	public void LogItem(ItemHitBuilder builder)
	{
	}

	public void DispatchHits()
	{
	}
}

/// <summary>Stand-in for the plugin's item hit: takes the values a caller sets; with no analytics nothing reads them.</summary>
public class ItemHitBuilder
{
	public ItemHitBuilder SetTransactionID(string value) { return this; }
	public ItemHitBuilder SetName(string value) { return this; }
	public ItemHitBuilder SetSKU(string value) { return this; }
	public ItemHitBuilder SetCategory(string value) { return this; }
	public ItemHitBuilder SetPrice(double value) { return this; }
	public ItemHitBuilder SetQuantity(long value) { return this; }
	public ItemHitBuilder SetCurrencyCode(string value) { return this; }
}
