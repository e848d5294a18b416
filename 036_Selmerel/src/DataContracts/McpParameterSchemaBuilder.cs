/*
 * Builds a JSON schema string for a reflected method's parameters, plus extra parameters
 * registered with AddParameter before BuildParameterSchema runs. Each parameter type is walked
 * recursively. Nullable wrappers are unwrapped, arrays become "array" with an items schema, and
 * enums become string schemas listing their names. Primitives and a few value types map through
 * ConvertToMcpDataType, and other classes become object schemas built from their readable
 * properties. Descriptions come from the assembly's XML documentation through XmlDocReader, or
 * from the text given to AddParameter. Failures are rethrown as InvalidOperationException naming
 * the method or property involved.
 */
using System.Reflection;
using System.Text.Json;
using Selmerel.Core.AI.Tools;

namespace Selmerel.DataContracts;

internal class McpParameterSchemaBuilder
{
	private readonly MethodInfo _method;
	private readonly XmlDocReader _xmlDocReader;
	private readonly List<AdditionalParameter> _additionalParameters;
	/// <summary>
	/// Holds only the types on the current recursion path, because each one is removed when its
	/// branch unwinds. A type used by two sibling properties is expanded twice, while a
	/// self-referencing type stops at a bare object.
	/// </summary>
	private readonly HashSet<Type> _visitedTypes;

	public McpParameterSchemaBuilder(MethodInfo method)
	{
		_method 			= method ?? throw new ArgumentNullException(nameof(method));
		// Documentation is loaded once, at construction, from the assembly of the method's
		// declaring type.
		_xmlDocReader 		= XmlDocReader.Load(method.DeclaringType!.Assembly);
		_additionalParameters = [];
		_visitedTypes 		= [];
	}

	/// <summary>
	/// Adds a custom parameter to the schema that doesn't come from the method signature.
	/// </summary>
	public McpParameterSchemaBuilder AddParameter(string name, Type type, string description = "", bool isRequired = false)
	{
		// Returns this so calls can be chained. Names are not checked against the method's own
		// parameters: a duplicate makes ToDictionary throw during the build, and that is rethrown
		// as InvalidOperationException.
		if (string.IsNullOrWhiteSpace(name))
		{
			throw new ArgumentException("Parameter name cannot be null or empty", nameof(name));
		}

		if (type == null)
		{
			throw new ArgumentNullException(nameof(type));
		}

		_additionalParameters.Add(new AdditionalParameter
		{
			Name 		= name,
			Type 		= type,
			Description = description ?? string.Empty,
			IsRequired 	= isRequired
		});

		return this;
	}

	/// <summary>
	/// Builds the JSON schema string for the current method's parameters plus any additional parameters.
	/// </summary>
	/// <returns>JSON string representation of the method parameter schema.</returns>
	/// <exception cref="Exception">Thrown when schema generation fails.</exception>
	public string BuildParameterSchema()
	{
		// Reflected parameters come first, then added ones in the order they were added.
		var allParameters = _method.GetParameters()
			.Concat(_additionalParameters.Select(p => p.ToParameterInfo()))
			.ToArray();

		return BuildParameterSchema(allParameters);
	}

	private string BuildParameterSchema(ParameterInfo[] parameters)
	{
		try
		{
			_visitedTypes.Clear();

			// Added parameters use their own IsRequired flag, because AdditionalParameterInfo
			// leaves IsOptional at its base behaviour. A reflected parameter is required unless it
			// is optional: for (int x, string y = "a") the result is required ["x"].
			var schema = new
			{
				type = "object",
				properties = parameters.ToDictionary(
					p => p.Name!,
					p => BuildParameterTypeSchema(p.ParameterType, GetParameterDocumentation(p))
				),
				required = parameters.Where(p => p is AdditionalParameterInfo a ? a.IsRequired : !p.IsOptional).Select(p => p.Name).ToArray()
			};

			return JsonSerializer.Serialize(schema);
		}
		catch (Exception ex)
		{
			throw new InvalidOperationException($"Failed to build parameter schema for method '{_method.DeclaringType?.Name}.{_method.Name}'. {ex.Message}", ex);
		}
	}

	private object BuildParameterTypeSchema(Type type, string description, int depth = 0)
	{
		// Depth grows only through array elements and object properties. Past ten levels a bare
		// object schema is returned instead of recursing further.
		if (depth > 10)
		{
			return new { type = "object", description };
		}

		// Nullable<T> is unwrapped at the same depth and nullability is not recorded, so int?
		// yields the same schema as int.
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
		{
			var underlyingType    = Nullable.GetUnderlyingType(type)!;
			var underlyingSchema  = BuildParameterTypeSchema(underlyingType, description, depth);

			return underlyingSchema;
		}

		// Any non-array type implementing IEnumerable is rejected, which covers List<T> and
		// Dictionary types. String is exempt because it implements IEnumerable<char>.
		if (!type.IsArray && type != typeof(string))
		{
			if (typeof(IEnumerable<>).IsAssignableFrom(type) || typeof(System.Collections.IEnumerable).IsAssignableFrom(type))
			{
				throw new NotSupportedException($"Type '{type.FullName}' is not supported. Only arrays are allowed for collection types.");
			}
		}

		if (type.IsArray)
		{
			// The element schema reuses the array's description.
			var elementType = type.GetElementType();
			if (elementType != null)
			{
				return new
				{
					type = "array",
					description = description,
					items = BuildParameterTypeSchema(elementType, description, depth + 1)
				};
			}

			return new { type = "array", description = description };
		}

		if (type.IsEnum)
		{
			try
			{
				// Enum member names are listed, not their numeric values.
				var enumValues = Enum.GetNames(type);
				var enumSchema = new
				{
					type = "string",
					description = description,
					@enum = enumValues
				};

				return enumSchema;
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException($"Failed to get enum values for type '{type.FullName}'. {ex.Message}", ex);
			}
		}

		// The CLR type name is lowercased before mapping: Int32 becomes "int32" and then
		// "integer", Boolean becomes "boolean", and DateTime, Guid and TimeSpan fall through to
		// "string".
		if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal) ||
			type == typeof(DateTime) || type == typeof(DateTimeOffset) ||
			type == typeof(TimeSpan) || type == typeof(Guid))
		{
			return new
			{
				type = FunctionDefinitionExtensionMethods.ConvertToMcpDataType(type.Name.ToLower()),
				description = description
			};
		}

		// Open generic types are rejected here, before any property reflection.
		if (type.ContainsGenericParameters)
		{
			throw new NotSupportedException($"Generic type '{type.FullName}' is not supported. Only non-generic object types are allowed.");
		}

		// A type already on the current path is cut off to avoid infinite recursion.
		if (_visitedTypes.Contains(type))
		{
			return new { type = "object", description = description };
		}

		try
		{
			_visitedTypes.Add(type);

			// Takes public readable properties and skips indexers, whose index parameters cannot
			// be represented as schema properties.
			var properties 	= type.GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0).ToArray();
			var schema 		= new Dictionary<string, object>();

			foreach (var property in properties)
			{
				try
				{
					var propertyDescription = GetPropertyDocumentation(property);
					schema[property.Name]   = BuildParameterTypeSchema(property.PropertyType, propertyDescription, depth + 1);
				}
				catch (Exception ex)
				{
					throw new InvalidOperationException($"Failed to build schema for property '{property.Name}' of type '{type.FullName}'. {ex.Message}", ex);
				}
			}

			// Required lists the properties that IsPropertyNullable reports as non-nullable.
			var objectSchema = new
			{
				type = "object",
				description = description,
				properties = schema,
				required = properties.Where(p => !IsPropertyNullable(p)).Select(p => p.Name).ToArray()
			};

			return objectSchema;
		}
		finally
		{
			// Removal in finally keeps the visited set accurate even when a property throws.
			_visitedTypes.Remove(type);
		}
	}

	/// <summary>
	/// A value type counts as nullable only when it is Nullable&lt;T&gt;. A reference type counts
	/// as nullable unless its write state is NotNull, so properties declared outside a
	/// nullable-annotated context read as Unknown and are not required.
	/// </summary>
	private static bool IsPropertyNullable(PropertyInfo property)
	{
		try
		{
			var propertyType = property.PropertyType;
			if (propertyType.IsValueType)
			{
				var isNullable = Nullable.GetUnderlyingType(propertyType) != null;

				return isNullable;
			}

			// A new context is created for each property lookup.
			var nullabilityContext = new NullabilityInfoContext();
			var nullabilityInfo    = nullabilityContext.Create(property);
			var isNullableRef      = nullabilityInfo.WriteState != NullabilityState.NotNull;

			return isNullableRef;
		}
		catch (Exception ex)
		{
			throw new InvalidOperationException($"Failed to determine nullability for property '{property.Name}' of type '{property.PropertyType.FullName}'. {ex.Message}", ex);
		}
	}

	private string GetParameterDocumentation(ParameterInfo parameter)
	{
		// Added parameters carry their own description and never consult the XML docs.
		if (parameter is AdditionalParameterInfo aParam)
		{
			return aParam.Description;
		}

		try
		{
			// A parameter without XML documentation gets an empty description.
			return _xmlDocReader.GetParameterDescription(_method, parameter.Name!) ?? string.Empty;
		}
		catch (Exception ex)
		{
			throw new InvalidOperationException($"Failed to get documentation for parameter '{parameter.Name}' in method '{_method.Name}'. {ex.Message}", ex);
		}
	}

	private string GetPropertyDocumentation(PropertyInfo property)
	{
		try
		{
			return _xmlDocReader.GetPropertySummary(property) ?? string.Empty;
		}
		catch (Exception ex)
		{
			throw new InvalidOperationException($"Failed to get documentation for property '{property.Name}' of type '{property.PropertyType.FullName}'. {ex.Message}", ex);
		}
	}

	/// <summary>
	/// Represents additional parameter that can be added to the schema
	/// </summary>
	private class AdditionalParameter
	{
		public string Name { get; set; }

		public Type Type { get; set; }

		public string Description { get; set; }

		public bool IsRequired { get; set; }

		/// <summary>
		/// Wrapping the entry lets added parameters flow through the same ParameterInfo pipeline as
		/// reflected ones.
		/// </summary>
		public ParameterInfo ToParameterInfo()
		{
			return new AdditionalParameterInfo(this);
		}
	}

	/// <summary>
	/// Custom ParameterInfo implementation for additional parameters
	/// </summary>
	private class AdditionalParameterInfo : ParameterInfo
	{
		/// <summary>
		/// Only Name and ParameterType are overridden. Other ParameterInfo members keep their base
		/// behaviour, which is why callers test for this type before reading IsOptional.
		/// </summary>
		private readonly AdditionalParameter _parameter;

		public AdditionalParameterInfo(AdditionalParameter parameter)
		{
			_parameter = parameter;
		}

		public override string? Name 				=> _parameter.Name;

		public override Type ParameterType 			=> _parameter.Type;

		public bool IsRequired 						=> _parameter.IsRequired;

		public string Description 					=> _parameter.Description;
	}
}
