using System.Collections.Generic;

/// <summary>
///	Seeded dice: a list of numbers made from a seed, the same on every machine, walked by index.
/// </summary>
public static class KJDice
{
	/// <summary>
	///	The next number of the list to use; it wraps round at the end.
	/// </summary>
	public static int index;

	private static List<float> list = new List<float>();

	/// <summary>
	///	Fill the list with count numbers from 0 up to 1 made from the seed.
	/// </summary>
	public static void SetListForSeed(int seed, int count = 100)
	{
		list = new List<float>(count);
		uint state = (uint)seed;

		// A generator of its own (a 32 bit mix), so the list does not hang on the platform's.
		for (int i = 0; i < count; i++)
		{
			state += 0x9E3779B9;
			uint z = state;
			z = (z ^ (z >> 16)) * 0x85EBCA6B;
			z = (z ^ (z >> 13)) * 0xC2B2AE35;
			z ^= z >> 16;
			list.Add((z >> 8) / 16777216f);
		}
	}

	private static float Next()
	{
		float value = list[index % list.Count];
		index++;
		return value;
	}

	/// <summary>
	///	True with the given chance.
	/// </summary>
	public static bool SeededRoll(float chance = 0.5f)
	{
		return Next() < chance;
	}

	/// <summary>
	///	An int from min up to but not including max.
	/// </summary>
	public static int SeededRange(int min, int max)
	{
		return min + (int)(Next() * (max - min));
	}

	/// <summary>
	///	A member of the list, taken out of it when remove is true.
	/// </summary>
	public static T SeededRandomMemberOf<T>(IList<T> members, bool remove = true)
	{
		int i = SeededRange(0, members.Count);
		T member = members[i];

		if (remove)
			members.RemoveAt(i);

		return member;
	}
}
