namespace Selmerel.Parser;

/// <summary>
/// Intellisense expected token of an ATL command, with its token description.
/// </summary>
public interface IAtlIntellisenseTokenWithDescription : IExpectedTokenWithDescription
{
}
