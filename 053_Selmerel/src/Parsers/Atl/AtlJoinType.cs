using Selmerel.Core;

namespace Selmerel.Parsers.Atl;

/// <summary>
/// Defines the different join types.
/// </summary>
public enum AtlJoinType
{
	/// <summary>
	/// Identifies the Inner join type. 
	/// </summary>
	Inner,

	/// <summary>
	/// Identifies the Outer join type 
	/// </summary>
	[EnumDescription("Full Outer")]
	FullOuter,

	/// <summary>
	/// Identifies the Left Outer join type. 
	/// </summary>
	[EnumDescription("Left Outer")]
	LeftOuter,

	/// <summary>
	/// Identifies the Right Outer join type. 
	/// </summary>
	[EnumDescription("Right Outer")]
	RightOuter
}
