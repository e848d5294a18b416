namespace JaldaLin
{
	/// <summary>
	/// JaldaLin main tab index constants 
	/// </summary>
	public static class SelmerelTabIndex
	{
		/// <summary>
		/// Lights index
		/// </summary>
		public const int Lights = 0;
		/// <summary>
		/// Targets index
		/// </summary>
		public const int Targets = 1;
		/// <summary>
		/// Programs index
		/// </summary>
		public const int Programs = 2;
		/// <summary>
		/// Editor(space) index
		/// </summary>
		public const int Editor = 3;
		/// <summary>
		/// Master brightness index
		/// </summary>
		public const int Brightness = 4;
		/// <summary>
		/// Highest index, Beyond tabs but App needs to remember here 
		/// </summary>
		public const int MaxIndex = 4;
	}
}
