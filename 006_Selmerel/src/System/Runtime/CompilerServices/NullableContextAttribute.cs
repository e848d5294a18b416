/*
 * Defines a single-use, non-inherited attribute for classes, delegates, interfaces, methods and
 * structs that stores one nullability byte in its read-only Flag field.
 */
namespace System.Runtime.CompilerServices
{
    [CompilerGenerated]
    [AttributeUsage(
         AttributeTargets.Class |
         AttributeTargets.Delegate |
         AttributeTargets.Interface |
         AttributeTargets.Method |
         AttributeTargets.Struct,
        AllowMultiple = false,
        Inherited = false)
    ]
    internal sealed class NullableContextAttribute
        : Attribute
    {
        public readonly byte Flag;

        public NullableContextAttribute(byte value) => this.Flag = value;
    }
}
