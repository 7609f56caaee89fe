using System;

/// <summary>
/// Server times are unix seconds (UTC).
/// </summary>
public static class Converter
{
	static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static DateTime ConvertDoubleToDateTime(double unixSeconds)
	{
		return UNIX_EPOCH.AddSeconds(unixSeconds);
	}

	/// <summary>
	/// The date is read as UTC whatever its Kind.
	/// </summary>
	public static double ConvertDateTimeToDouble(DateTime date)
	{
		return (date - UNIX_EPOCH).TotalSeconds;
	}
}
