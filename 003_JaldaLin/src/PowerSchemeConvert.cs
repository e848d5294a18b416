/*
 * Converts power-scheme numbers to runtime hours and back. Unknown schemes give 12 hours, and
 * FromRuntime chooses by thresholds: 6 gives TallBrightDefault and 12 gives Wideflood_11_hr, so
 * round trips are inexact.
 */
namespace JaldaLin {
	public static class PowerSchemeConvert {
		public static float ToRuntime(int scheme) {
			switch ((PowerSchemes) scheme) {
				case PowerSchemes.TallBrightDefault:
					return 8;
				case PowerSchemes.Quick_5_Hr:
					return 5;
				case PowerSchemes.Wideflood_11_hr:
					return 11;
                default:
                    return 12;
			}
		}

		public static int FromRuntime(double runtime) {
			if (runtime <= 5) return (int) PowerSchemes.Quick_5_Hr;
			if (runtime <= 8) return (int) PowerSchemes.TallBrightDefault;
			return (int) PowerSchemes.Wideflood_11_hr;
		}
	}
}
