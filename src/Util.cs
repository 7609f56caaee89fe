/// <summary>
/// Generic helper class; Swap exchanges two variables by way of a temporary copy of the first.
/// </summary>
public static class Util
{
	public static void Swap<T>(ref T a, ref T b)
	{
		T temp = a;
		a = b;
		b = temp;
	}
}
