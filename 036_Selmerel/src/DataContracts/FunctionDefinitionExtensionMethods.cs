/*
 * Turns FunctionDefinition metadata into MCP shapes: a Tool whose input schema is built
 * recursively from FunctionParameter entries, and an McpToolRequest carrying the parameter values.
 * ConvertToMcpDataType maps .NET-style type names to JSON schema type names and sends any unknown
 * name to "string". IsMcpDataType checks a name against the seven JSON type names, and Validate
 * uses it. ToTool does not call Validate or ChangeParameterDatatypesToMcp. Scalar types therefore
 * reach the schema lowercased but unmapped unless ChangeParameterDatatypesToMcp ran first.
 */
using System.Text.Json;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.Tools;
using ModelContextProtocol.Protocol;

namespace Selmerel.DataContracts;

public static class FunctionDefinitionExtensionMethods
{
	public static Tool ToTool(this FunctionDefinition f)
	{
		// Serializing the anonymous schema and parsing it back gives the JsonElement form that
		// InputSchema is assigned. Duplicate parameter names make ToDictionary throw
		// ArgumentException.
		var json = JsonSerializer.Serialize(BuildSchemaForParameters(f.Parameters.ToArray()));
		var schema = JsonSerializer.Deserialize<JsonElement>(json);

		return new Tool
		{
			Name = f.Name,
			Description = f.Description ?? string.Empty,
			InputSchema = schema
		};
	}

	public static object BuildSchemaForParameters(this FunctionParameter[] parameters)
	{
		// Only parameters flagged IsRequired are listed: for a (required) and b (optional) the
		// result is required ["a"].
		var schema = new
		{
			type = "object",
			properties = parameters.ToDictionary(
				p => p.Name,
				BuildSchemaForParameter
			),
			required = parameters.Where(p => p.IsRequired).Select(p => p.Name).ToArray()
		};

		return schema;
	}

	private static object BuildSchemaForParameter(FunctionParameter p)
	{
		// A non-empty Properties array takes precedence over Items. An empty array falls through
		// to the array or scalar cases.
		if (p.Properties != null && p.Properties.Length > 0)
		{
			// nested object schema
			return new
			{
				type = "object",
				description = p.Description ?? string.Empty,
				properties = p.Properties.ToDictionary(
					child => child.Name,
					BuildSchemaForParameter
				),
				required = p.Properties.Where(child => child.IsRequired).Select(child => child.Name).ToArray()
			};
		}

		// Items describes one element schema, built by the same recursion, so arrays of objects or
		// of arrays nest freely.
		if (p.Items != null)
		{
			// array schema
			return new
			{
				type = "array",
				description = p.Description ?? string.Empty,
				items = BuildSchemaForParameter(p.Items)
			};
		}

		// simple scalar schema
		return new
		{
			type = p.Type.ToLower(),
			description = p.Description ?? string.Empty
		};
	}

	// validates if all types used in the function are acceptable by MCP specifications
	// it does NOT check if MCP its supported by scalar functions
	public static bool Validate(this FunctionDefinition functionDefinition, List<string> errors)
	{
		// All stops at the first invalid parameter, so each call adds at most one message. Only
		// top-level parameters are checked, not nested Properties or Items.
		var result = functionDefinition.Parameters.All(p =>
		{
			var isValid = p.Type.ToLower().IsMcpDataType();

			if (!isValid)
			{
				errors.Add($"{p.Type} for {p.Name} is not a valid MCP data type in function {functionDefinition.Name}, skipping.");
			}

			return isValid;
		});

		return result;
	}

	public static void ChangeParameterDatatypesToMcp(this FunctionDefinition functionDefinition)
	{
		foreach (var parameter in functionDefinition.Parameters)
		{
			// Lowercasing comes first because the switch keys are lowercase: "Int32" becomes
			// "int32" and then "integer", while "DateTime" falls to "string".
			parameter.Type = ConvertToMcpDataType(parameter.Type.ToLower());
		}
	}

	public static string ConvertToMcpDataType(string dotNetType)
	{
		// Matching is case-sensitive, so callers pass lowercased names.
		return dotNetType switch
		{
			"boolean" => "boolean",
			"bool" => "boolean",
			"byte" => "integer",
			"sbyte" => "integer",
			"char" => "string",
			"decimal" => "number",
			"double" => "number",
			"float" => "number",
			"int" => "integer",
			"uint" => "integer",
			"long" => "integer",
			"ulong" => "integer",
			"short" => "integer",
			"ushort" => "integer",
			"string" => "string",
			"object" => "object",
			"array" => "array",
			"null" => "null",
			"int32" => "integer",
			"int64" => "integer",
			"integer" => "integer",
			"number" => "number",
			_ => "string",
		};
	}

	public static McpToolRequest ToToolRequest(this FunctionDefinition function)
	{
		var request = new McpToolRequest
		{
			ToolName = function.Name,
			Parameters = []
		};

		foreach (var parameter in function.Parameters)
		{
			if (parameter.Value != null)
			{
				// A non-null Value must be a boxed JsonElement, or the cast throws
				// InvalidCastException. Null values are left out of the request rather than sent
				// as null.
				request.Parameters[parameter.Name] = (JsonElement)parameter.Value;
			}
		}

		return request;
	}

	internal static bool IsMcpDataType(this string type)
	{
		// OrdinalIgnoreCase lets casing vary here, unlike the case-sensitive switch in
		// ConvertToMcpDataType.
		return type.Equals("array", StringComparison.OrdinalIgnoreCase)
			|| type.Equals("boolean", StringComparison.OrdinalIgnoreCase)
			|| type.Equals("integer", StringComparison.OrdinalIgnoreCase)
			|| type.Equals("null", StringComparison.OrdinalIgnoreCase)
			|| type.Equals("number", StringComparison.OrdinalIgnoreCase)
			|| type.Equals("object", StringComparison.OrdinalIgnoreCase)
			|| type.Equals("string", StringComparison.OrdinalIgnoreCase);
	}
}
