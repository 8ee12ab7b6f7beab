using System;

namespace AssemblyCSharp
{
	public class RandomUtils
	{
		private static readonly Random random = new Random();

		/// <summary>
		/// A number from 0 to max - 1, from one generator shared by every caller.
		/// </summary>
		public static int Next(int max)
		{
			return random.Next(max);
		}
	}
}
