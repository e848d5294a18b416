/*
 * Describes a callable function's metadata: its parameters, the return type as a Type and in
 * several text forms, display and typing aids, and category. Flags mark whether it is scalar,
 * takes raw or variable-length arguments, is supported by the database provider, and requires all
 * parameters to share one type.
 */
namespace Selmerel.Core;

public interface IMetaFunction : IMetaObject
{
    string Description { get; }
    MetaElementList<Parameter> Parameters { get; }

    Type ReturnType { get; }
    string ReturnTypeName { get; set; }
    string ReturnTypeText { get; }
    string ReturnTypeShortText { get; }
    string ReturnDescription { get; }
    string Display { get; }
    bool IsDisplay { get; }
    string TypingAid { get; }
    string Category { get; }
    bool IsScalar { get; }
    bool AcceptsRawParams { get; }
    bool IsVariableLengthArgs { get; }
    bool IsDbProviderSupported { get; }
    bool AllParametersMustBeSameType { get; }
}
