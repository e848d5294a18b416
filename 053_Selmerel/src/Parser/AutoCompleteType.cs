namespace Selmerel.Parser;

/// <summary>
/// Describes the autocomplete type.
/// </summary>
public enum AutoCompleteType
{
	/// <summary>
	/// Should not show any completions.
	/// </summary>
	None,

	/// <summary>
	/// Should show context completions.
	/// </summary>
	Context,

	/// <summary>
	/// Should show member completions.
	/// </summary>
	Member,

	/// <summary>
	/// Should show expression completions.
	/// </summary>
	Expression,

	/// <summary>
	/// Should show function parameter completions.
	/// </summary>
	FunctionParameter,

	/// <summary>
	/// Should show expected tokens completions
	/// </summary>
	ExpectedTokens,

	/// <summary>
	/// Should show expected products completions
	/// </summary>
	ParserProduct
}
