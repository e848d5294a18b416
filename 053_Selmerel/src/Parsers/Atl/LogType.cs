using Selmerel.Core;

namespace Selmerel.Parsers.Atl;

/// <summary>
/// LogType that will be logged in validation result.
/// </summary>
public enum LogType
{
	/// <summary>
	/// Indicates that Error should be shown after validating records.
	/// </summary>
	[EnumDescription("Errors")]
	Error,

	/// <summary>
	/// Declared second, so All has value 1 and Warning 2; moving it renumbers every member after
	/// it.
	/// </summary>
	[EnumDescription("All")]
	All,

	/// <summary>
	/// Indicates that Warning should be shown after validating records.
	/// </summary>
	[EnumDescription("Warnings")]
	Warning,

	/// <summary>
	/// Indicates that Error and Warning should be shown after validating records.
	/// </summary>
	[EnumDescription("Errors And Warnings")]
	ErrorAndWarning
}
