namespace Selmerel.Parser;

/// <summary>
/// Describes the different styles assigned to different token types.
/// </summary>
public enum TokenStyle
{
    /// <summary>
    /// Default token style.
    /// </summary>
    Default,

    /// <summary>
    /// Reserved word token style. 
    /// </summary>
    ReservedWord,

    /// <summary>
    /// Identifer token style.
    /// </summary>
    Identifier,

    /// <summary>
    /// Operator token style.
    /// </summary>
    Operator,

    /// <summary>
    /// Number token style.
    /// </summary>
    Number,

    /// <summary>
    /// String token style.
    /// </summary>
    StringLiteral,

    /// <summary>
    /// Comment token style.
    /// </summary>
    Comment,

    /// <summary>
    /// Function token style.
    /// </summary>
    Function,

    /// <summary>
    /// Invalid or unexpected token style.
    /// </summary>
    InvalidOrUnexpected,

    /// <summary>
    /// Null literal token style.
    /// </summary>
    NullLiteral,

    /// <summary>
    /// Comma token style.
    /// </summary>
    Comma,

    /// <summary>
    /// Brackets, parenthesis token style.
    /// </summary>
    Enclosures,

    /// <summary>
    /// String literal of an interpolated string.
    /// </summary>
    ParameterText,

    /// <summary>
    /// Interpolated parameters.
    /// </summary>
    EnclosedParameter
}
