namespace JaldaLin {
	/// <summary>
	/// Values of the power scheme param (BoxCommandParam.POWER_SCHEME): 0 economy mode, the longest
	/// runtime; 1 normal power mode; 2 high light output, the shortest runtime.
	/// </summary>
	public enum PowerSchemes {
		Wideflood_11_hr = 0,
		TallBrightDefault = 1,
		Quick_5_Hr = 2,
	}
}
