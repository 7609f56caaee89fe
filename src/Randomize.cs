using System.Collections.Generic;

public static class Randomize<T>
{
	/// <summary>
	/// Returns a shuffled copy (Fisher-Yates); the source list is left as it is.
	/// </summary>
	public static List<T> Shuffle(List<T> source)
	{
		List<T> result = new List<T>(source);
		for (int i = result.Count - 1; i > 0; --i)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T temp = result[i];
			result[i] = result[j];
			result[j] = temp;
		}
		return result;
	}
}
