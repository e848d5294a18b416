namespace Selmerel.Parser;

/// <summary>
/// Describes the language error type.
/// </summary>
public enum LangErrorType
{
	/// <summary>
	/// No error.
	/// </summary>
	None,

	/// <summary>
	/// Unterminated string literal.
	/// </summary>
	UnterminatedString,

	/// <summary>
	/// Invalid token.
	/// </summary>
	InvalidToken,

	/// <summary>
	/// Invalid character.
	/// </summary>
	InvalidCharacter,

	/// <summary>
	/// Newline found in string literal.
	/// </summary>
	NewlineInStringLiteral,

	/// <summary>
	/// Expected a closing brace token.
	/// </summary>
	ExpectedCloseBrace,

	/// <summary>
	/// Expected a closing parenthesis token.
	/// </summary>
	ExpectedCloseParen,

	/// <summary>
	/// '[]' token found.
	/// </summary>
	EmptyBraces,

	/// <summary>
	/// '!' token found in lieu of 'not' binary operator.
	/// </summary>
	InvalidUnaryOperator,

	/// <summary>
	/// Unexpected token found.
	/// </summary>
	UnexpectedToken,

	/// <summary>
	/// Numeric token is too long.
	/// </summary>
	NumericTokenTooLong,

	/// <summary>
	/// String literal token is too long.
	/// </summary>
	StringLiteralTooLong,

	/// <summary>
	/// Identifier literal token is too long.
	/// </summary>
	IdentifierTooLong,

	/// <summary>
	/// Invalid binary operator found.
	/// </summary>
	InvalidBinaryOperator,

	/// <summary>
	/// Expected an opening parenthesis token.
	/// </summary>
	ExpectedOpenParen,

	/// <summary>
	/// Invalid literal type found.
	/// </summary>
	InvalidLiteralType,

	/// <summary>
	/// In clause token must have at least one argument.
	/// </summary>
	InClauseMustHaveAtLeastOneArgument,

	/// <summary>
	/// Depth limit reached.
	/// </summary>
	MaxDepthExceeded,

	/// <summary>
	/// Syntax error.
	/// </summary>
	SyntaxError,

	/// <summary>
	/// End of file error.
	/// </summary>
	UnexpectedEof,

	/// <summary>
	/// Empty error expression found.
	/// </summary>
	EmptyExpression,

	/// <summary>
	/// Error message when verbatim identifier is used in member access.
	/// </summary>
	VerbatimIdentifiersAreNotSupportedInMemberAccess,

	/// <summary>
	/// Circular expression dependency detected.
	/// </summary>
	CircularDependency
}
