/*
 * Sets a value on a nested property of a flow item by reflection, following a dotted path such as
 * "Outer.Items[2].Name". ApplyModification walks each segment, creates null intermediate objects
 * and pads indexed lists with new elements, then passes the raw value to ConvertValue.
 * ConvertValue unwraps JsonElement input, trims dotted enum strings, builds FilePath values and
 * hands everything else to ValueConverter. GetElementType is shared by the walk and the list
 * conversion to find what to instantiate. PropertyPath builds path strings from member-access
 * lambdas, and the two small classes only hold data.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Reflection;
using System.Linq.Expressions;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.ObjectManipulation
{
    public class FieldNameAndExpression
    {
        public string FieldName { get; set; }
        public string Expression { get; set; }
    }

    public class PropertyModification
    {
        public string PropertyPath { get; set; }
        public object Value { get; set; }
    }

    public class PropertyModificationApplier
    {
        /// <summary>
        /// Changes target in place: every segment but the last is navigated, and created if needed,
        /// before the last one is assigned. Created intermediates are attached to their parent at
        /// once, so a later failure leaves them in place. Lookup, creation and conversion failures
        /// surface as ArgumentException.
        /// </summary>
        public void ApplyModification(IFlowItemData target, string propertyPath, object value)
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target));

            // A path without dots gives a single part, so the loop is skipped and the property is
            // set directly on target; for example, "Name" sets target.Name.
            var propertyParts = propertyPath.Split('.');
            var currentObject = (object)target;
            var currentType = target.GetType();

            // Navigate through the property path
            for (int i = 0; i < propertyParts.Length - 1; i++)
            {
                var part = propertyParts[i];
                // -1 means no index. A parsed negative such as "A[-1]" strips the brackets but
                // keeps -1, so the list itself becomes the next object.
                int index = -1;

                // Check if this part includes an index (e.g., "FilterConditions[0]")
                if (part.EndsWith("]"))
                {
                    var openBracketIndex = part.LastIndexOf('[');
                    if (openBracketIndex > 0)
                    {
                        // For "FilterConditions[0]" the '[' is at 16 and the length is 19, so
                        // Substring(17, 19 - 16 - 2 = 1) gives "0". A part that starts with '[' or
                        // has a non-numeric index keeps its brackets and then fails the property
                        // lookup.
                        var indexStr = part.Substring(openBracketIndex + 1, part.Length - openBracketIndex - 2);
                        if (int.TryParse(indexStr, out int parsedIndex))
                        {
                            index = parsedIndex;
                            part = part.Substring(0, openBracketIndex);
                        }
                    }
                }

                // Get the property, making sure we get the most specific one
                var property = currentType.GetProperties()
                    .FirstOrDefault(p => p.Name == part && p.DeclaringType == currentType)
                    ?? currentType.GetProperty(part);

                // The lookup above prefers a property declared on the current type itself. That
                // picks the hiding member when a derived class redeclares a name with new, where
                // GetProperty alone would throw AmbiguousMatchException; inherited properties come
                // from the fallback.
                if (property == null)
                    throw new ArgumentException($"Property '{part}' not found on type '{currentType.Name}'. Available properties are: {string.Join(", ", currentType.GetProperties().Select(p => p.Name))}");

                var propertyValue = property.GetValue(currentObject);

                // If property value is null, try to create a new instance
                if (propertyValue == null)
                {
                    // A null intermediate is replaced by an instance from its parameterless
                    // constructor and stored on the parent. Interface, abstract and
                    // constructor-less types fail here, and the inner ArgumentException is caught
                    // and rewrapped too.
                    try
                    {
                        propertyValue = Activator.CreateInstance(property.PropertyType);
                        if (propertyValue == null)
                            throw new ArgumentException($"Failed to create new instance of type '{property.PropertyType.Name}' for property '{part}'");
                        property.SetValue(currentObject, propertyValue);
                    }
                    catch (Exception ex)
                    {
                        throw new ArgumentException($"Failed to create new instance for property '{part}'. Error: {ex.Message}");
                    }
                }

                // Handle indexed access for collections
                if (index >= 0)
                {
                    if (propertyValue is System.Collections.IList list)
                    {
                        // Pads the list until the index exists: with Count 1 and index 3, three
                        // new elements are added so that list[3] is valid. The element type comes
                        // from the list's runtime type, not the declared property type.
                        while (list.Count <= index)
                        {
                            // Try to create a new instance of the collection's generic type
                            var genericType = GetElementType(propertyValue.GetType());
                            if (genericType == null)
                                throw new ArgumentException($"Could not determine element type for property '{part}' on type '{currentType.Name}'. Property type is: {property.PropertyType}");

                            try
                            {
                                var newItem = Activator.CreateInstance(genericType);
                                if (newItem == null)
                                    throw new ArgumentException($"Failed to create new instance of type '{genericType.Name}' for property '{part}'");
                                list.Add(newItem);
                            }
                            catch (Exception ex)
                            {
                                throw new ArgumentException($"Failed to create new instance for property '{part}' at index {index}. Error: {ex.Message}");
                            }
                        }
                        currentObject = list[index];
                    }
                    else
                    {
                        throw new ArgumentException($"Property '{part}' is not a list or array on type '{currentType.Name}'. It is of type: {propertyValue.GetType().Name}");
                    }
                }
                else
                {
                    currentObject = propertyValue;
                }

                // Uses the runtime type of the reached object, so members of a derived instance
                // stored in a base-typed property stay reachable.
                currentType = currentObject.GetType();
            }

            // Set the final property
            var finalPart = propertyParts[propertyParts.Length - 1];
            // The last segment gets no bracket handling, so the path must end in a plain property
            // name. It uses the same declared-first lookup as above.
            var finalProperty = currentType.GetProperties()
                .FirstOrDefault(p => p.Name == finalPart && p.DeclaringType == currentType)
                ?? currentType.GetProperty(finalPart);

            if (finalProperty == null)
                throw new ArgumentException($"Property '{finalPart}' not found on type '{currentType.Name}'. Available properties are: {string.Join(", ", currentType.GetProperties().Select(p => p.Name))}");

            try
            {
                // A null value comes back as null, and reflection then stores the default value
                // for a value-type property.
                var convertedValue = ConvertValue(value, finalProperty.PropertyType);
                finalProperty.SetValue(currentObject, convertedValue);
            }
            catch (Exception ex)
            {
                throw new ArgumentException($"Cannot convert value '{value}' to type '{finalProperty.PropertyType.Name}'. Error: {ex.Message}");
            }
        }

        /// <summary>
        /// Normalises value in stages: it unwraps a JsonElement into a CLR primitive or raw JSON
        /// text, cuts dotted enum strings to the member name, then handles FilePath specially or
        /// calls ValueConverter.ChangeType. Only DataConversionException is translated here; other
        /// exceptions are rewrapped by ApplyModification.
        /// </summary>
        private static object ConvertValue(object value, Type targetType)
        {
            if (value == null)
                return null;

            // Handle JsonElement conversion first
            if (value is JsonElement jsonElement)
            {
                switch (jsonElement.ValueKind)
                {
                    case JsonValueKind.String:
                        value = jsonElement.GetString();
                        break;
                    case JsonValueKind.Number:
                        // Numbers become int, long or double only when the target is exactly that
                        // type. For a decimal or int? target, the raw text such as "3.5" is passed
                        // on as a string for ValueConverter to parse.
                        if (targetType == typeof(int))
                            value = jsonElement.GetInt32();
                        else if (targetType == typeof(long))
                            value = jsonElement.GetInt64();
                        else if (targetType == typeof(double))
                            value = jsonElement.GetDouble();
                        else
                            value = jsonElement.GetRawText();
                        break;
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        value = jsonElement.GetBoolean();
                        break;
                    case JsonValueKind.Null:
                    case JsonValueKind.Undefined:
                        value = null;
                        break;
                    default:
                        value = jsonElement.GetRawText();
                        break;
                }
            }

            try
            {
                // A dotted string is cut only when the segment before the last matches the enum
                // type name, ignoring case. For JoinType, "JoinType.CartesianProduct" and
                // "X.JoinType.CartesianProduct" both become "CartesianProduct", while
                // "Other.CartesianProduct" stays unchanged.
                if (targetType.IsEnum)
                {
                    // Special case handling for known enum formats
                    if (value is string stringValue)
                    {
                        // Handle format like "JoinType.CartesianProduct"
                        var parts = stringValue.Split('.');
                        if (parts.Length == 2 && parts[0].Equals(targetType.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            value = parts[1];
                        }
                        // Handle more complex formats like "TransferOperation.TransferTask.CartesianProductJoinType"
                        else if (parts.Length > 2 && parts[parts.Length - 2].Equals(targetType.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            value = parts[parts.Length - 1];
                        }
                    }
                }

                // FilePath targets bypass ValueConverter: an existing FilePath is kept, a string
                // is wrapped with the flag true, and anything else, including null from a JSON
                // null, yields null.
                if (targetType == typeof(FilePath))
                {
                    if (value is FilePath filePath)
                        return filePath;

                    if (value is string stringValue) 
                        return new FilePath(stringValue, true);

                    return null;
                }

                return ValueConverter.ChangeType(value, targetType);
            }
            catch (DataConversionException ex)
            {
                throw new ArgumentException($"Failed to convert value '{value}' to type '{targetType.Name}'. {ex.Message}");
            }
        }

        /// <summary>
        /// Keeps only the text after the last dot, whatever precedes it, and parses it
        /// case-insensitively; Enum.TryParse also accepts numeric text. Null, empty or unmatched
        /// text throws, and the message lists the valid names.
        /// </summary>
        private static object ConvertToEnum(object value, Type enumType)
        {
            string stringValue = value as string ?? value?.ToString();
            if (string.IsNullOrEmpty(stringValue))
                throw new ArgumentException($"Cannot convert null or empty value to enum type '{enumType.Name}'");

            // Handle format like "JoinType.CartesianProduct" by extracting just the enum value
            if (stringValue.Contains('.'))
            {
                stringValue = stringValue.Split('.').Last();
            }

            if (Enum.TryParse(enumType, stringValue, true, out var result))
                return result;

            // If direct parse fails, try a case-insensitive match on the enum names
            var enumNames = Enum.GetNames(enumType);
            var match = enumNames.FirstOrDefault(n => n.Equals(stringValue, StringComparison.OrdinalIgnoreCase));
            if (match != null)
                return Enum.Parse(enumType, match);

            throw new ArgumentException($"Cannot convert string '{stringValue}' to enum type '{enumType.Name}'. " +
                $"Valid values are: {string.Join(", ", enumNames)}");
        }

        private static object ConvertToString(object value)
        {
            // Handle all possible value types
            if (value == null)
                return null;
            else
                return value.ToString();
        }

        /// <summary>
        /// Bools pass through unchanged. Strings must read true or false in any casing, or the
        /// method throws. Other values go through Convert.ToBoolean, where 0 gives false, any other
        /// number gives true, and null gives false.
        /// </summary>
        private static object ConvertToBoolean(object value)
        {
            if (value is bool boolValue)
                return boolValue;

            // Handle string "true"/"false"
            if (value is string stringValue)
            {
                if (bool.TryParse(stringValue, out var result))
                    return result;
                if (stringValue.Equals("true", StringComparison.OrdinalIgnoreCase))
                    return true;
                if (stringValue.Equals("false", StringComparison.OrdinalIgnoreCase))
                    return false;
                throw new ArgumentException($"Cannot convert string '{stringValue}' to boolean");
            }

            // Try to convert using Convert.ToBoolean
            return Convert.ToBoolean(value);
        }

        /// <summary>
        /// Accepts either a JSON array such as [1,2] or a JSON string whose content is an array.
        /// When deserialising into List of the element type throws, the text is read as a string
        /// and deserialised again. The items are copied into a new listType, which needs a
        /// parameterless constructor and IList. Every failure is rewrapped with listType's name.
        /// </summary>
        private static object ConvertToList(string jsonValue, Type listType)
        {
            try
            {
                var elementType = GetElementType(listType);
                if (elementType == null)
                    throw new ArgumentException($"Could not determine element type for type '{listType.Name}'");

                object deserializedValue;
                try
                {
                    // First try to parse the JSON string directly
                    var genericListType = typeof(List<>).MakeGenericType(elementType);
                    deserializedValue = JsonSerializer.Deserialize(jsonValue, genericListType);
                }
                catch
                {
                    // If that fails, try to parse it as a JSON string containing an array
                    var jsonArray = JsonSerializer.Deserialize<string>(jsonValue);
                    if (jsonArray == null)
                        throw new ArgumentException("Failed to deserialize JSON string");

                    var genericListType = typeof(List<>).MakeGenericType(elementType);
                    deserializedValue = JsonSerializer.Deserialize(jsonArray, genericListType);
                }

                if (deserializedValue == null)
                    throw new ArgumentException($"Failed to deserialize JSON array");

                var result = (System.Collections.IList)Activator.CreateInstance(listType);
                if (result == null)
                    throw new ArgumentException($"Failed to create instance of {listType.Name}");

                foreach (var item in (System.Collections.IList)deserializedValue)
                {
                    result.Add(item);
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new ArgumentException($"Failed to deserialize {listType.Name} from JSON: {ex.Message}");
            }
        }

        /// <summary>
        /// Checks in order: arrays, then List, IList, ICollection or IEnumerable by their generic
        /// argument, then any other IList by the single parameter of its public Add. That way
        /// ObservableCollection&lt;T&gt; yields T through Add. A null result is turned into an
        /// ArgumentException by both callers.
        /// </summary>
        private static Type GetElementType(Type collectionType)
        {
            // Handle arrays
            if (collectionType.IsArray)
            {
                return collectionType.GetElementType();
            }

            // Handle generic collections (List<T>, Collection<T>, etc.)
            if (collectionType.IsGenericType)
            {
                var genericTypeDef = collectionType.GetGenericTypeDefinition();
                if (genericTypeDef == typeof(List<>) ||
                    genericTypeDef == typeof(IList<>) ||
                    genericTypeDef == typeof(ICollection<>) ||
                    genericTypeDef == typeof(IEnumerable<>))
                {
                    return collectionType.GetGenericArguments()[0];
                }
            }

            // Handle non-generic IList implementations
            if (typeof(System.Collections.IList).IsAssignableFrom(collectionType))
            {
                var addMethod = collectionType.GetMethod("Add");
                if (addMethod != null)
                {
                    var parameters = addMethod.GetParameters();
                    if (parameters.Length == 1)
                    {
                        return parameters[0].ParameterType;
                    }
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Builds path strings from lambdas. obj is never read and only lets the compiler infer T.
    /// </summary>
    internal static class PropertyPath
    {
        public static string Of<T>(T obj, string propertyName) where T : class
        {
            return propertyName;
        }

        /// <summary>
        /// Only the outermost member is named, so x =&gt; x.Outer.Inner returns "Inner". A body
        /// wrapped in a conversion, such as a value-type property selected with TProp object, is
        /// not a MemberExpression and throws.
        /// </summary>
        public static string Of<T, TProp>(T obj, Expression<Func<T, TProp>> propertySelector) where T : class
        {
            if (propertySelector.Body is MemberExpression member)
            {
                return member.Member.Name;
            }
            throw new ArgumentException("Expression must be a member expression", nameof(propertySelector));
        }

        /// <summary>
        /// Joins the member name and nestedProperty with a dot: x =&gt; x.Settings plus "Timeout"
        /// gives "Settings.Timeout". nestedProperty is inserted as given, so it may itself hold
        /// dots or an index.
        /// </summary>
        public static string Of<T, TProp>(T obj, Expression<Func<T, TProp>> propertySelector, string nestedProperty) where T : class
        {
            if (propertySelector.Body is MemberExpression member)
            {
                return $"{member.Member.Name}.{nestedProperty}";
            }
            throw new ArgumentException("Expression must be a member expression", nameof(propertySelector));
        }
    }
}
