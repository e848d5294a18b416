namespace Selmerel.Parsers.Atl;

/// <summary>
/// Defines the possible status of an ATL script.
/// </summary>
public enum AtlScriptStatus
{
	/// <summary>
	/// Identifies the initial status of an Atl script.
	/// </summary>
	Initial,

	/// <summary>
	/// Identifies the status of an Atl script as 'Parsed'
	/// </summary>
	Parsed,

	/// <summary>
	/// Identifies the status of an Atl script as 'TypeChecked'
	/// </summary>
	TypeChecked
}
