/*
 * Xorshift-style generator with four static ints of state, seeded lazily from UnityEngine.Random
 * on first use.
 */
using UnityEngine;

public static class RandomClass
{
	private static bool hasSetRandSeed = false;
	private static int Randx;
	private static int Randy;
	private static int Randz;
	private static int Randw;

	public static int GetARandomNumber()
	{
		if (!hasSetRandSeed)
		{
			// Only three of the four state words are seeded; Randw keeps its default of 0 until
			// the shifts feed values into it.
			Randx = UnityEngine.Random.Range(1, int.MaxValue);
			Randy = UnityEngine.Random.Range(1, int.MaxValue);
			Randz = UnityEngine.Random.Range(1, int.MaxValue);

			hasSetRandSeed = true;
		}

		int temp;

		temp = Randx ^ (Randx << 11);

		Randx = Randy;
		Randy = Randz;
		Randz = Randw;

		Randw = Randw ^ (Randw >> 19) ^ (temp ^ (temp >> 8));
		return Randw;
	}

	/// <summary>
	/// Maps into [min, max) with unsigned modulo. max must be greater than min; equal values divide
	/// by zero.
	/// </summary>
	public static int GetARandomNumber(int min, int max)
	{
		return min + (int)((uint)GetARandomNumber() % (uint)(max - min));
	}

}
