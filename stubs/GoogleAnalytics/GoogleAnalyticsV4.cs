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

/// <summary>Stand-in for the plugin's item hit: holds the values a caller sets.</summary>
public class ItemHitBuilder
{
	public string transactionID;
	public string name;
	public string SKU;
	public string category;
	public double price;
	public long quantity;
	public string currencyCode;

	public ItemHitBuilder SetTransactionID(string value) { transactionID = value; return this; }
	public ItemHitBuilder SetName(string value) { name = value; return this; }
	public ItemHitBuilder SetSKU(string value) { SKU = value; return this; }
	public ItemHitBuilder SetCategory(string value) { category = value; return this; }
	public ItemHitBuilder SetPrice(double value) { price = value; return this; }
	public ItemHitBuilder SetQuantity(long value) { quantity = value; return this; }
	public ItemHitBuilder SetCurrencyCode(string value) { currencyCode = value; return this; }
}
