using System;

namespace AssemblyCSharp
{
	public class TimeUtil
	{
		/// <summary>
		/// The system clock in milliseconds; units and enemies time their idle changes and the
		/// end of a turn with it.
		/// </summary>
		public static long CurrentTimeMilliseconds()
		{
			return DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
		}
	}
}
