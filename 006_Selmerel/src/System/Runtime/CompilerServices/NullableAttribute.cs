/*
 * Defines an attribute that holds nullability flags as a byte array, filled by either constructor;
 * it can be used once per target and is not inherited.
 */
namespace System.Runtime.CompilerServices
{
    [CompilerGenerated]
    [AttributeUsage(
         AttributeTargets.Class |
         AttributeTargets.Event |
         AttributeTargets.Field |
         AttributeTargets.GenericParameter |
         AttributeTargets.Parameter |
         AttributeTargets.Property |
         AttributeTargets.ReturnValue,
        AllowMultiple = false,
        Inherited = false)
    ]
    internal sealed class NullableAttribute
        : Attribute
    {
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte value)
        {
            // A single byte is wrapped in a one-element array, so NullableFlags has the same shape
            // whichever constructor is used.
            this.NullableFlags = new byte[] { value };
        }

        public NullableAttribute(byte[] value)
        {
            this.NullableFlags = value;
        }
    }
}
