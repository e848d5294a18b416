namespace Selmerel.Parser;

/// <summary>
/// Represents an expected product.
/// </summary>
public interface IExpectedProduct : IExpectedToken
{
	/// <summary>
	/// The product type.
	/// </summary>
	ParserProductType ProductType { get; }
}
