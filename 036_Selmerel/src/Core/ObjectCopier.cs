using System.Reflection;

namespace Selmerel.Core;

/// <summary>
/// Copies object graphs field by field. A deep copy duplicates every object reachable from the
/// source; an object reached twice is copied once, so shared references and cycles keep their
/// shape. Strings, primitives, enums, types and delegates are shared, not copied.
/// </summary>
public static class ObjectCopier
{
    private static readonly MethodInfo MemberwiseCloneMethod =
        typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

    public static T DeepCopy<T>(T source)
    {
        return (T)Copy(source);
    }

    public static T CloneWithSerialization<T>(T source)
    {
        return DeepCopy(source);
    }

    public static object Copy(object source)
    {
        return CopyObject(source, new Dictionary<object, object>(System.Collections.Generic.ReferenceEqualityComparer.Instance));
    }

    private static object CopyObject(object source, Dictionary<object, object> copies)
    {
        if (source == null)
            return null;

        var type = source.GetType();
        if (IsShared(type))
            return source;

        if (copies.TryGetValue(source, out var existing))
            return existing;

        if (source is Array array)
        {
            var arrayCopy = (Array)array.Clone();
            copies[source] = arrayCopy;

            if (!IsShared(type.GetElementType()))
            {
                var indices = new int[array.Rank];
                for (int i = 0; i < array.Length; i++)
                {
                    // Turns the running number into one index per dimension, last dimension fastest.
                    var rest = i;
                    for (int dimension = array.Rank - 1; dimension >= 0; dimension--)
                    {
                        var length = array.GetLength(dimension);
                        indices[dimension] = array.GetLowerBound(dimension) + rest % length;
                        rest /= length;
                    }

                    arrayCopy.SetValue(CopyObject(array.GetValue(indices), copies), indices);
                }
            }

            return arrayCopy;
        }

        var copy = MemberwiseCloneMethod.Invoke(source, null);
        copies[source] = copy;

        for (var current = type; current != null; current = current.BaseType)
        {
            foreach (var field in current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (IsShared(field.FieldType))
                    continue;

                field.SetValue(copy, CopyObject(field.GetValue(source), copies));
            }
        }

        return copy;
    }

    private static bool IsShared(Type type)
    {
        return type.IsPrimitive || type.IsEnum || type.IsPointer
               || type == typeof(string) || type == typeof(decimal)
               || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid)
               || typeof(Type).IsAssignableFrom(type) || typeof(MemberInfo).IsAssignableFrom(type)
               || typeof(Delegate).IsAssignableFrom(type) || typeof(Pointer).IsAssignableFrom(type);
    }
}
