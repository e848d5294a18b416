/*
 * Declares an empty, sealed marker attribute that can be placed once on a class, struct, enum,
 * interface or delegate and is not inherited by derived types.
 */
namespace Microsoft.CodeAnalysis
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.AttributeUsageAttribute(global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    internal sealed class EmbeddedAttribute : global::System.Attribute
    {

    }
}
