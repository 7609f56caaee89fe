/*
 * Formats ints with comma thousand separators, whatever the device's culture settings are.
 */
using System.Globalization;

public static class CommonGuiUtil
{
	/// <summary>
	/// 1234567 -> "1,234,567"
	/// </summary>
	public static string AddCommaToNumber(int number)
	{
		return number.ToString("#,##0", CultureInfo.InvariantCulture);
	}
}
