public static class UrlRedirector
{
	/// <summary>
	/// Prefixes "http://" to an address without a scheme; "https://..." or "file://..." stay as given.
	/// </summary>
	public static string AddHttp(string address)
	{
		if (address.Contains("://"))
		{
			return address;
		}
		return "http://" + address;
	}
}
