namespace Selmerel.Parsers.Atl;

/// <summary>
/// Defines character constants for different supported escape character sequences.
/// </summary>
public static class EscapeSequence
{
	/// <summary>
	/// Backslash escape sequence.
	/// </summary>
	public const char ForwardSlash = '\\';

	/// <summary>
	/// Return carriage character constant.
	/// </summary>
	public const char ReturnCarriage = 'r';

	/// <summary>
	/// New line character constant.
	/// </summary>
	public const char NewLine = 'n';

	/// <summary>
	/// Tab character constant.
	/// </summary>
	public const char Tab = 't';

	/// <summary>
	/// End of string escape sequence.
	/// </summary>
	public const char EndOfString = '0';

	/// <summary>
	/// Double quote character constant.
	/// </summary>
	public const char DoubleQuote = '"';

	/// <summary>
	/// Single quote character constant.
	/// </summary>
	public const char SingleQuote = '\'';

	/// <summary>
	/// Backspace character constant.
	/// </summary>
	public const char BackSpace = 'b';

	/// <summary>
	/// Open brace character constant.
	/// </summary>
	public const char OpenBrace = '{';
	
	/// <summary>
	/// Close brace character constant.
	/// </summary>
	public const char CloseBrace = '}';	
}
