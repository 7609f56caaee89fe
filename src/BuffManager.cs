/// <summary>
/// Kinds of buff, and the buff a "buff" table row describes.
/// </summary>
public class BuffManager
{
	/// <summary>
	/// Values are the type numbers of the buff CSV.
	/// </summary>
	public enum BuffType
	{
		COMBO_BUFF = 1,
		MAGNET = 2,
	}

	public class Buff
	{
		public readonly BuffType TYPE;
		/// <summary>
		/// The row's parameters in order: three ints, then two strings. For a combo buff args[1] is its combo buff id.
		/// </summary>
		public readonly object[] args;

		public Buff(BuffType type, int paramA, int paramB, int paramC, string str1, string str2)
		{
			TYPE = type;
			args = new object[] { paramA, paramB, paramC, str1, str2 };
		}
	}
}
