namespace Selmerel.Core
{
	/// <summary>
	/// Severity of traceable events
	/// </summary>
	public enum TraceSeverity
    {
		/// <summary>
		/// Information message without highlight in the UI.
		/// </summary>
		Info = 0,

		/// <summary>
		/// Information message with highlight in the UI.
		/// </summary>
		HighlightedInfo = 1,

		/// <summary>
		/// Warning message.
		/// </summary>
		Warning = 2,

		/// <summary>
		/// Error message.
		/// </summary>
		Error = 3,
	}
}
