/// <summary>
/// The themes the user owns, kept in the user data by theme id.
/// </summary>
public class ThemeStatus : JsonObjectWrapper
{
	public ThemeStatus(JsonEncryptor datas) : base(datas)
	{ }

	public bool IsOwned(int themeId)
	{
		return datas.ContainsKey(themeId.ToString());
	}

	public void Own(int themeId)
	{
		datas.Set(themeId.ToString(), true);
	}
}
