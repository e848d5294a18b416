namespace JaldaLin
{
	/// <summary>
	/// Constant until all underlying code is converted to C#
	/// </summary>
	public static class AckRssi
	{
		/// <summary>
		/// RSSI is sent by observer before bridge adds it 
		/// </summary>
		public const int BridgetObserverTime_125 = 125;
		/// <summary>
		/// RSSI is not available 
		/// </summary>
		public const int Timeout_127 = 127;
	}

	/// <summary>
	/// 0 app, 1 tool, 2 player
	/// </summary>
	public enum AppMode
	{
		/// <summary>
		/// Full app
		/// </summary>
		App = 0,
		/// <summary>
		/// Tools Mode 
		/// </summary>
		Tool = 1,
		/// <summary>
		/// Player Mode
		/// </summary>
		Player = 2
	}
}
