/*
 * Maps strobe values between log and linear scales: lin = round(124·log10(log+1)) capped at 248,
 * so 99 gives 248.
 */
using System;

namespace JaldaLin {
	public static class LogStrobeHelper {
		public static int LogToLin(int log) {
			int lin = (int)Math.Round(Math.Log10(log + 1d) * 124);

			if (lin > 248)
				lin = 248;

			return lin;
		}

		public static int LinToLog(int lin) {
			return (int)Math.Round(Math.Pow(10, 2d * lin / 248d) - 1);
		}
	}
}
