namespace Selmerel.Parser;

/// <summary>
/// Represents an expected token with a token description..
/// </summary>
public interface IExpectedTokenWithDescription : IExpectedToken
{
	/// <summary>
	/// The ATL token description.
	/// </summary>
	AtlTokenDescription TokenDescription { get; }
}
