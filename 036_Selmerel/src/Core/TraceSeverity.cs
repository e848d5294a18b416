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
		Verbose = 4,
		Debug = 5,
		Standard = 6,
		Message = 7,
		Low = 8,
		MajorLevel1 = 10,
		Suggestion = 11,
		Normal = 12,
		Notice = 13,
		Quiet = 14,
		None = 15,
		Metadata = 16,
		Undefined = 18,
		Success = 19,
		Regular = 20,
		Detail = 22,
		Ignore = 23,
		ItemCompleted = 26,
		Negative = 27,
		Unknown = 28
	}
}
