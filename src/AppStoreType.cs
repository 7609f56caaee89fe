public static class AppStoreType
{
	/// <summary>
	/// Values are the ids the billing plug-in reports (getAppStoreTypeId).
	/// </summary>
	public enum Type
	{
		GOOGLE_PLAY = 2,
	}

	/// <summary>
	/// The store id written in the shop product CSV, e.g. "GOOGLE_PLAY".
	/// </summary>
	public static string GetAppStoreTypeString(Type type)
	{
		return type.ToString();
	}
}
