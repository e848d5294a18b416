/*
 * Converts JSON values received for MCP tool calls into instances of a requested .NET type. The
 * FunctionParameter overload serializes the parameter's Value to a JsonElement and passes it to
 * the JsonElement overload. That overload dispatches on ValueKind to the string, number, boolean,
 * array or object converter. Array elements and tuple items recurse back into it one at a time.
 * JSON null is rejected with InvalidCastException for every target type, and the class keeps no
 * state between calls.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Selmerel.Core.AI.Tools;

namespace Selmerel.DataContracts
{
	public class McpTypeConverter
	{
		public object ConvertMcpValueToDotNetType(FunctionParameter parameter, Type targetType)
		{
			// Both branches throw; the inner test only picks the more specific message for
			// non-nullable value types.
			if (parameter.Value == null)
			{
				if (targetType.IsValueType && !IsNullableType(targetType))
				{
					throw new InvalidCastException("Cannot convert null to non-nullable value type " + targetType.Name);
				}

				throw new InvalidCastException("Cannot convert null to type " + targetType.Name);
			}

			// Serializing an object that is already a JsonElement yields an equivalent element, so
			// both raw CLR values and JsonElement values are accepted.
			var jsonElement = JsonSerializer.SerializeToElement(parameter.Value);

			return ConvertMcpValueToDotNetType(jsonElement, targetType);
		}

		// Convert MCP tool's JsonElement value to .NET type, we are
		// serializing 'object' type to JsonElement to inspect its 'ValueKind' and map its value to corresponding .NET type
		// e.g. for System.Boolean, ValueKind JsonValueKind.True would map to a true value of System.Boolean type
		public object ConvertMcpValueToDotNetType(JsonElement value, Type targetType)
		{
			if (value.ValueKind == JsonValueKind.Null)
			{
				if (targetType.IsValueType && !IsNullableType(targetType))
				{
					throw new InvalidCastException("Cannot convert null to non-nullable value type " + targetType.Name);
				}

				throw new InvalidCastException("Cannot convert null to type " + targetType.Name);
			}

			// Every branch after the null check either returns a converted value or throws
			// InvalidCastException.
			switch (value.ValueKind)
			{
				case JsonValueKind.String:
					return ConvertStringToType(value.GetString()!, targetType);

				case JsonValueKind.Number:
					return ConvertNumberToType(value, targetType);

				case JsonValueKind.True:
				case JsonValueKind.False:
					return ConvertBooleanToType(value.GetBoolean(), targetType);

				case JsonValueKind.Array:
					return ConvertArrayToType(value, targetType);

				case JsonValueKind.Object:
					return ConvertObjectToType(value, targetType);

				default:
					throw new InvalidCastException($"Unsupported JSON value kind: {value.ValueKind}");
			}
		}

		private object ConvertStringToType(string value, Type targetType)
		{
			if (targetType == typeof(string))
				return value;

			// Only a one-character string becomes a char; a longer string falls through to the
			// remaining checks.
			if (targetType == typeof(char) && value.Length == 1)
				return value[0];

			// DateTime.Parse, Guid.Parse and TimeSpan.Parse throw FormatException on bad text, and
			// those exceptions are not wrapped here.
			if (targetType == typeof(DateTime) || targetType == typeof(DateTime?))
				return DateTime.Parse(value);

			if (targetType == typeof(Guid) || targetType == typeof(Guid?))
				return Guid.Parse(value);

			if (targetType == typeof(TimeSpan) || targetType == typeof(TimeSpan?))
				return TimeSpan.Parse(value);

			if (targetType == typeof(Uri))
				return new Uri(value);

			if (targetType == typeof(Version))
				return Version.Parse(value);

			// Nullable enums are unwrapped and matched ignoring case, so "red" parses to Red.
			// Enum.Parse also accepts numeric text such as "2".
			var enumType = Nullable.GetUnderlyingType(targetType) ?? targetType;
			if (enumType.IsEnum)
				return Enum.Parse(enumType, value, true);

			// Fallback: let Newtonsoft.Json try deserialize string into target
			return Newtonsoft.Json.JsonConvert.DeserializeObject(value, targetType)!;
		}

		private object ConvertNumberToType(JsonElement value, Type targetType)
		{
			// Each getter throws FormatException when the number does not fit the target, such as
			// 3.5 for int or 300 for byte.
			if (targetType == typeof(int) || targetType == typeof(int?))
				return value.GetInt32();

			if (targetType == typeof(long) || targetType == typeof(long?))
				return value.GetInt64();

			if (targetType == typeof(short) || targetType == typeof(short?))
				return value.GetInt16();

			if (targetType == typeof(byte) || targetType == typeof(byte?))
				return value.GetByte();

			if (targetType == typeof(sbyte) || targetType == typeof(sbyte?))
				return value.GetSByte();

			if (targetType == typeof(ushort) || targetType == typeof(ushort?))
				return value.GetUInt16();

			if (targetType == typeof(uint) || targetType == typeof(uint?))
				return value.GetUInt32();

			if (targetType == typeof(ulong) || targetType == typeof(ulong?))
				return value.GetUInt64();

			if (targetType == typeof(double) || targetType == typeof(double?))
				return value.GetDouble();

			if (targetType == typeof(float) || targetType == typeof(float?))
				return value.GetSingle();

			if (targetType == typeof(decimal) || targetType == typeof(decimal?))
				return value.GetDecimal();

			var enumType = Nullable.GetUnderlyingType(targetType) ?? targetType;
			// The raw number text is parsed, so 2 yields the enum value 2 even if no member is
			// defined for it.
			if (enumType.IsEnum)
				return Enum.Parse(enumType, value.GetRawText());

			// Fallback: try converting raw text to target type using Convert.ChangeType
			return Convert.ChangeType(value.GetRawText(), targetType)!;
		}

		private object ConvertBooleanToType(bool value, Type targetType)
		{
			// Nullable bool targets receive a plain bool. Other targets go through IConvertible,
			// so true becomes 1 for int.
			if (targetType == typeof(bool) || targetType == typeof(bool?))
				return value;

			return Convert.ChangeType(value, targetType)!;
		}

		// Handles both arrays and List<T> types from MCP tool value
		private object ConvertArrayToType(JsonElement value, Type targetType)
		{
			// helper function for recursive conversion of JsonElement to 'elementType'
			object? ConvertElement(JsonElement el, Type elementType)
			{
				// Any failure for one element is rethrown as InvalidCastException naming the
				// element type, with the original exception kept as the inner exception.
				try
				{
					// Check if this is a tuple type first
					if (IsTupleType(elementType))
					{
						// Special handling for tuples from JSON objects
						if (el.ValueKind == JsonValueKind.Object)
						{
							var properties = el.EnumerateObject().ToList();
							var nameProperty = properties.FirstOrDefault(cv => cv.Name == "Name");
							var valueProperty = properties.FirstOrDefault(cv => cv.Name == "Value");

							// FirstOrDefault on the JsonProperty struct yields a default whose
							// Value has ValueKind Undefined, which is how a missing "Name" or
							// "Value" is detected. Both name matches are case-sensitive.
							if (nameProperty.Value.ValueKind != JsonValueKind.Undefined &&
								valueProperty.Value.ValueKind != JsonValueKind.Undefined)
							{
								// Convert name and value properties to tuple components
								var tupleTypeArgs = elementType.GetGenericArguments();
								// Only (string, string) tuples take this path.
								// {"Name":"k","Value":{"a":1}} becomes ("k", "{\"a\":1}"), and a
								// numeric Value 5 becomes "5".
								if (tupleTypeArgs.Length == 2 &&
									tupleTypeArgs[0] == typeof(string) && tupleTypeArgs[1] == typeof(string))
								{
									// Handle tuple<string, string> conversion
									string valueString;
									if (valueProperty.Value.ValueKind == JsonValueKind.Object)
									{
										valueString = valueProperty.Value.GetRawText();
									}
									else
									{
										valueString = valueProperty.Value.ToString();
									}

									return (nameProperty.Value.GetString(), valueString);
								}
							}
						}

						// Other tuple shapes fall back to positional mapping of the object's
						// properties.
						return ConvertJsonObjectToTuple(el, elementType);
					}

					// Check if this is a wrapped primitive value
					if (el.ValueKind == JsonValueKind.Object)
					{
						// An object with exactly one property is unwrapped when the element target
						// is primitive, string or enum: {"v":5} in an int[] becomes 5.
						var properties = el.EnumerateObject().ToList();
						if (properties.Count == 1)
						{
							if (elementType.IsPrimitive || elementType == typeof(string) || elementType.IsEnum)
							{
								return ConvertMcpValueToDotNetType(properties[0].Value, elementType);
							}
						}
					}

					// Regular handling for other types
					return ConvertMcpValueToDotNetType(el, elementType);
				}
				catch (Exception ex)
				{
					throw new InvalidCastException("Failed to convert array element to type " + elementType.Name + ": " + ex.Message, ex);
				}
			}

			try
			{
				// Check if targetType is an array
				if (targetType.IsArray)
				{
					// The array is sized from the JSON length, and elements are converted and
					// stored by index.
					var arrayElementType = targetType.GetElementType()!;
					var array = Array.CreateInstance(arrayElementType, value.GetArrayLength());

					for (var i = 0; i < value.GetArrayLength(); i++)
					{
						array.SetValue(ConvertElement(value[i], arrayElementType), i);
					}
					return array;
				}

				// check if targetType is a List<T>
				if (targetType.IsGenericType && targetType.GetGenericTypeDefinition() == typeof(List<>))
				{
					// Only List<T> itself is matched; interface targets such as IList<T> reach the
					// throw below.
					var elementType = targetType.GetGenericArguments()[0];
					var listType = typeof(List<>).MakeGenericType(elementType);
					var list = Activator.CreateInstance(listType)!;
					var addMethod = listType.GetMethod("Add")!;

					for (var i = 0; i < value.GetArrayLength(); i++)
					{
						var element = ConvertElement(value[i], elementType);
						addMethod.Invoke(list, new object[] { element! });
					}

					return list;
				}

				// if neither array nor list, then we throw an exception
				throw new InvalidCastException($"Cannot convert JSON array to type {targetType.Name}. Target type must be an array or List<T>.");
			}
			catch (Exception ex) when (ex is not InvalidCastException)
			{
				// InvalidCastException, including the ones already raised by ConvertElement,
				// passes through unchanged; any other exception is wrapped here.
				throw new InvalidCastException("Failed to convert JSON array to type " + targetType.Name + ": " + ex.Message, ex);
			}
		}

		// for ConvertMcpValueToDotNetType() method these are COMPLEX TYPES
		private object ConvertObjectToType(JsonElement value, Type targetType)
		{
			// We just need to convert the JsonElement to the actual object type
			var json = value.GetRawText();
			// Property names match case-insensitively, and enum values may be given as names
			// through JsonStringEnumConverter. New options are built on each call.
			var options = new JsonSerializerOptions
			{
				PropertyNameCaseInsensitive = true,
				Converters = { new JsonStringEnumConverter() }
			};

			var result = JsonSerializer.Deserialize(json, targetType, options);

			return result!;
		}

		private bool IsNullableType(Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
		}

		/// <summary>
		/// Recognises ValueTuple arities one through eight; System.Tuple types are not matched.
		/// </summary>
		private static bool IsTupleType(Type type)
		{
			if (!type.IsGenericType)
				return false;

			var genericTypeDef = type.GetGenericTypeDefinition();
			return genericTypeDef == typeof(ValueTuple<>) ||
				genericTypeDef == typeof(ValueTuple<,>) ||
				genericTypeDef == typeof(ValueTuple<,,>) ||
				genericTypeDef == typeof(ValueTuple<,,,>) ||
				genericTypeDef == typeof(ValueTuple<,,,,>) ||
				genericTypeDef == typeof(ValueTuple<,,,,,>) ||
				genericTypeDef == typeof(ValueTuple<,,,,,,>) ||
				genericTypeDef == typeof(ValueTuple<,,,,,,,>);
		}

		/// <summary>
		/// Properties are matched to tuple items by position, not by name. Extra properties are
		/// ignored, so {"a":1,"b":"x","c":0} for (int, string) gives (1, "x").
		/// </summary>
		private object ConvertJsonObjectToTuple(JsonElement value, Type tupleType)
		{
			var tupleTypeArgs = tupleType.GetGenericArguments();
			var properties = value.EnumerateObject().ToList();

			// Fewer properties than tuple items throws before any item is converted.
			if (properties.Count < tupleTypeArgs.Length)
			{
				throw new InvalidCastException($"JSON object has {properties.Count} properties but tuple requires {tupleTypeArgs.Length} items.");
			}

			var tupleArgs = new object[tupleTypeArgs.Length];
			for (var i = 0; i < tupleTypeArgs.Length; i++)
			{
				tupleArgs[i] = ConvertMcpValueToDotNetType(properties[i].Value, tupleTypeArgs[i])!;
			}

			return Activator.CreateInstance(tupleType, tupleArgs)!;
		}
	}
}
