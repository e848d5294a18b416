/*
 * Generates Python source that exposes a list of function definitions as methods of a Tools class.
 * Each method packs its arguments into JSON and calls CallArtifact on the ai_data_reader passed to
 * the constructor. Helper classes for object and array-of-object parameters are emitted first, and
 * their names are recorded in the static GeneratedClasses set. The method pass then consults that
 * set to choose type hints, so classes must be generated before methods. Parameters come from the
 * JSON ParametersSchema, with fallbacks to the Parameters list.
 */
using Selmerel.Core.AI.Tools;
using System.Text;
using System.Text.Json;
using System.Collections.Generic;

namespace Selmerel.QueryEditor
{
  public static class FunctionDefinitionPythonWrapperGenerator
  {
    private const string ToolsClassName = "Tools";
    
    public static string GeneratePythonMethods(List<FunctionDefinition> functionDefinitions)
    {
      var sb = new StringBuilder();
      // The set is static, so it is cleared here; otherwise names left from an earlier call would
      // make this call skip classes, and type hints would name classes absent from this output.
      GeneratedClasses.Clear();

      sb.AppendLine("import clr");
      sb.AppendLine("clr.AddReference(\"System.Collections\")");
      sb.AppendLine("from System.Collections.Generic import List");
      sb.AppendLine("from Selmerel.Core.AI.Tools import FunctionParameter, FunctionDefinition");
      sb.AppendLine("import json");
      sb.AppendLine("from typing import Any");
      sb.AppendLine();

      foreach (var func in functionDefinitions)
      {
        GenerateClasses(sb, func);
      }
      
      // The Tools class is written after all helper classes because Python evaluates the method
      // annotations that refer to them when each def runs.
      sb.AppendLine($"class {ToolsClassName}:");
      sb.AppendLine("\tdef __init__(self, ai_data_reader):");
      sb.AppendLine("\t\tself.ai_data_reader = ai_data_reader");
      sb.AppendLine();

      foreach (var func in functionDefinitions)
      {
        GenerateMethod(sb, func);
      }
      
      return sb.ToString();
    }
    
    private static void GenerateClasses(StringBuilder sb, FunctionDefinition func)
    {
      if (string.IsNullOrEmpty(func.ParametersSchema))
      {
        return;
      }

      try
      {
        // Only the top-level properties of the schema are visited; a JsonException from malformed
        // JSON switches to the Parameters list.
        var schema = JsonSerializer.Deserialize<JsonElement>(func.ParametersSchema);
        if (schema.TryGetProperty("properties", out var properties))
        {
          foreach (var property in properties.EnumerateObject())
          {
            GenerateClassFromSchema(sb, property.Name, property.Value);
          }
        }
      }
      catch (JsonException)
      {
        // Fall back to original method if parsing fails
        if (func.Parameters != null)
        {
          // A parameter with Properties gets a class named from its own name, and one whose Items
          // have Properties gets a class built from the Items parameter.
          foreach (var param in func.Parameters)
          {
            if (param?.Properties != null && param.Properties.Length > 0)
            {
              GenerateClass(sb, param);
            }
            if (param?.Items?.Properties != null && param.Items.Properties.Length > 0)
            {
              GenerateClass(sb, param.Items);
            }
          }
        }
      }
    }

    private static void GenerateClassFromSchema(StringBuilder sb, string paramName, JsonElement propertySchema)
    {
      // A schema without a type key produces no class, and a type that is not a string becomes
      // null and matches neither branch.
      if (!propertySchema.TryGetProperty("type", out var typeElement))
      {
        return;
      }

      var type = typeElement.ValueKind == JsonValueKind.String ? typeElement.GetString() : null;
      
      // Handle object types with properties (direct object parameters)
      if (type == "object" && propertySchema.TryGetProperty("properties", out var objectProperties))
      {
        // Check if the object has any actual properties (not just an empty object)
        int propCount = 0;
        // The loop stops at the first property; it only tests that the object is not empty.
        foreach (var prop in objectProperties.EnumerateObject())
        {
          propCount++;
          break;
        }
        if (propCount == 0)
        {
          return;
        }

        // For a parameter named address this yields AddressClass; a second parameter with the same
        // name reuses the existing class instead of emitting it twice.
        var className = GetClassName(paramName);
        
        if (GeneratedClasses.Contains(className))
        {
          return;
        }

        sb.AppendLine($"class {className}:");
        sb.AppendLine("\tdef __init__(self):");
        
        foreach (var prop in objectProperties.EnumerateObject())
        {
          // Nested properties use the one-argument type mapper, so a nested object is typed as
          // object and gets no class of its own.
          var pythonType = GetPythonTypeFromSchema(prop.Value);
          sb.AppendLine($"\t\tself.{prop.Name}: {pythonType} = None");
        }
        
        sb.AppendLine();
        GeneratedClasses.Add(className);
      }
      // Handle arrays of objects
      else if (type == "array" && 
          propertySchema.TryGetProperty("items", out var items) &&
          items.TryGetProperty("type", out var itemsType) &&
          itemsType.GetString() == "object" &&
          items.TryGetProperty("properties", out var itemProperties))
      {
        // Check if the items have any actual properties
        int propCount = 0;
        foreach (var prop in itemProperties.EnumerateObject())
        {
          propCount++;
          break;
        }
        if (propCount == 0)
        {
          return;
        }

        // Array element classes get an Item suffix, so a parameter orderLines yields
        // OrderLinesItemClass.
        var className = GetClassName(paramName + "Item");
        
        if (GeneratedClasses.Contains(className))
        {
          return;
        }

        sb.AppendLine($"class {className}:");
        sb.AppendLine("\tdef __init__(self):");
        
        foreach (var prop in itemProperties.EnumerateObject())
        {
          var pythonType = GetPythonTypeFromSchema(prop.Value);
          sb.AppendLine($"\t\tself.{prop.Name}: {pythonType} = None");
        }
        
        sb.AppendLine();
        GeneratedClasses.Add(className);
      }
    }

    private static void GenerateClass(StringBuilder sb, FunctionParameter param)
    {
      var className = GetClassName(param.Name);
      
      if (GeneratedClasses.Contains(className))
      {
        return;
      }

      if (param.Properties == null || param.Properties.Length == 0)
      {
        return;
      }

      sb.AppendLine($"class {className}:");
      sb.AppendLine("\tdef __init__(self):");
      
      foreach (var prop in param.Properties)
      {
        var pythonType = GetPythonType(prop);
        sb.AppendLine($"\t\tself.{prop.Name}: {pythonType} = None");
      }
      
      sb.AppendLine();
      GeneratedClasses.Add(className);
    }
    
    private static void GenerateMethod(StringBuilder sb, FunctionDefinition func)
    {
      var parameters = new List<string>();
      var jsonProperties = new List<string>();
      var docParams = new List<string>();

      // With a schema, the parameters are read from its properties; without one, they come from
      // func.Parameters.
      if (!string.IsNullOrEmpty(func.ParametersSchema))
      {
        try
        {
          var schema = JsonSerializer.Deserialize<JsonElement>(func.ParametersSchema);
          
          if (schema.TryGetProperty("properties", out var properties))
          {
            foreach (var property in properties.EnumerateObject())
            {
              // McpToolCallReason is left out of the signature, the docstring and the JSON payload
              // alike.
              if (property.Name == "McpToolCallReason")
              {
                continue;
              }
              var pythonType = GetPythonTypeFromSchema(property.Value, property.Name);
              // A keyword name gets an underscore, so property from of type integer becomes the
              // parameter from_: int, while its JSON key stays from.
              var paramLine = $"{ToPythonIdentifier(property.Name)}: {pythonType}";
              parameters.Add(paramLine);

              string description = "";
              if (property.Value.TryGetProperty("description", out var descProp))
              {
                  // A description key holding a JSON null also falls back to the property name.
                  description = descProp.GetString() ?? property.Name;
              }
              else
              {
                  description = property.Name;
              }
              
              docParams.Add($"\t\t\t{property.Name}: {description}");
              // The JSON key is the property name and the Python variable is that name, with a
              // trailing underscore when it is a Python keyword, so each argument is
              // sent under its schema name. Example: a parameter "city" becomes "city": city.
              jsonProperties.Add($"\t\t\t\"{property.Name}\": {ToPythonIdentifier(property.Name)}");
            }
          }
        }
        catch (JsonException)
        {
          // Fall back to original method if parsing fails
          GenerateMethodFromParameters(func, parameters, jsonProperties, docParams);
        }
      }
      else
      {
        GenerateMethodFromParameters(func, parameters, jsonProperties, docParams);
      }

      // With no parameters this yields def name(self, ) -> str:, which Python accepts.
      var paramString = string.Join(", ", parameters);
      
      // Method signature
      sb.AppendLine($"\tdef {func.Name}(self, {paramString}) -> str:");
      
      // Docstring
      sb.AppendLine("\t\t\"\"\"");
      if (!string.IsNullOrEmpty(func.Description))
      {
        sb.AppendLine($"\t\t{func.Description}");
        sb.AppendLine("\t\t");
      }
      
      if (docParams.Count > 0)
      {
        sb.AppendLine("\t\tArgs:");
        foreach (var doc in docParams)
        {
          sb.AppendLine(doc);
        }
        sb.AppendLine("\t\t");
      }
      
      sb.AppendLine("\t\tReturns:");
      sb.AppendLine("\t\t\tstr: The result of the artifact execution");
      sb.AppendLine("\t\t\"\"\"");
      
      // Method body
      sb.AppendLine("\t\tfunc = FunctionDefinition()");
      // func.Name is written between plain double quotes and is the same name used for the def.
      sb.AppendLine($"\t\tfunc.Name = \"{func.Name}\"");
      
      // The jsonProperties lines are joined with commas into one dict literal; if there are none,
      // the raw value is the literal string {}.
      if (jsonProperties.Count > 0)
      {
        sb.AppendLine("\t\tfunc.ParameterValuesRaw = json.dumps({");
        sb.AppendLine(string.Join(",\n", jsonProperties));
        sb.AppendLine("\t\t})");
      }
      else
      {
        sb.AppendLine("\t\tfunc.ParameterValuesRaw = \"{}\"");
      }
      
      sb.AppendLine("\t\treturn self.ai_data_reader.CallArtifact(func)");
      sb.AppendLine();
    }
    
    private static void GenerateMethodFromParameters(FunctionDefinition func, List<string> parameters, List<string> jsonProperties, List<string> docParams)
    {
      // A null Parameters list leaves all three lists empty, giving a method that takes only self.
      if (func.Parameters == null)
      {
        return;
      }
      
      foreach (var param in func.Parameters)
      {
        if (param?.Name == "McpToolCallReason")
        {
          continue;
        }
        // GetPythonType resolves to a helper class name only if GenerateClasses has already
        // emitted that class.
        var pythonType = GetPythonType(param);
        var paramLine = $"{ToPythonIdentifier(param.Name)}: {pythonType}";
        parameters.Add(paramLine);
        
        var description = string.IsNullOrEmpty(param.Description) ? param.Name : param.Description;
        docParams.Add($"\t\t\t{param.Name}: {description}");
        jsonProperties.Add($"\t\t\t\"{param.Name}\": {ToPythonIdentifier(param.Name)}");
      }
    }
    
    private static string GetPythonTypeFromSchema(JsonElement propertySchema)
    {
      if (!propertySchema.TryGetProperty("type", out var typeElement))
      {
        return "object";
      }

      // A type that is present but not a string, such as an array of types, maps to "object"; a
      // JSON null type maps to "string".
      var type = typeElement.ValueKind == JsonValueKind.Null ? "string" : typeElement.ValueKind == JsonValueKind.String ? typeElement.GetString().ToLower() : "object";
      
      // The object branch returns object either way. Array items are mapped recursively, so an
      // array of integers gives list[int] and an array of arrays of strings gives list[list[str]].
      return type switch
      {
        "object" => propertySchema.TryGetProperty("properties", out var props) ? "object" : "object",
        "array" when propertySchema.TryGetProperty("items", out var items) => GetPythonTypeFromSchema(items) switch
        {
          var itemType => $"list[{itemType}]"
        },
        "array" => "list",
        "string" => "str",
        "integer" => "int",
        "number" => "float",
        "boolean" => "bool",
        _ => "object"
      };
    }
    
    private static string GetPythonTypeFromSchema(JsonElement propertySchema, string paramName)
    {
      if (!propertySchema.TryGetProperty("type", out var typeElement))
      {
        return "object";
      }

      var type = typeElement.ValueKind == JsonValueKind.Null ? "string" : typeElement.ValueKind == JsonValueKind.String ? typeElement.GetString().ToLower() : "object";
      
      // Unlike the one-argument overload, this uses the parameter name to return a generated class
      // name, such as AddressClass or list[LinesItemClass]. It falls back to object or
      // list[object] when no class was generated.
      return type switch
      {
        "object" when propertySchema.TryGetProperty("properties", out var props) => 
          GetClassName(paramName) is var className && GeneratedClasses.Contains(className) ? className : "object",
        "array" when propertySchema.TryGetProperty("items", out var items) => 
          items.TryGetProperty("type", out var itemsType) && itemsType.GetString() == "object" 
            && items.TryGetProperty("properties", out var itemProps) ? 
            (GetClassName(paramName + "Item") is var itemClassName && GeneratedClasses.Contains(itemClassName) ? 
             $"list[{itemClassName}]" : $"list[object]") : 
            GetPythonTypeFromSchema(items) switch { var itemType => $"list[{itemType}]" },
        "array" => "list",
        "string" => "str",
        "integer" => "int", 
        "number" => "float",
        "boolean" => "bool",
        _ => "object"
      };
    }

    /// <summary>
    /// Returns the JSON Schema type name, not a Python one, defaulting to string and appending []
    /// for each array level; an array of integer items gives integer[].
    /// </summary>
    private static string GetSchemaType(JsonElement propertySchema)
    {
      if (!propertySchema.TryGetProperty("type", out var typeElement))
      {
        return "string";
      }
      
      var type = typeElement.GetString() ?? "string";
      
      if (type == "array" && propertySchema.TryGetProperty("items", out var items))
      {
        var itemType = GetSchemaType(items);
        return $"{itemType}[]"; 
      }
      
      return type;
    }

    /// <summary>
    /// Mirrors the schema path for the Parameters fallback. Properties map to ParamNameClass and
    /// item properties to ParamNameItemClass, each only if that class was generated; otherwise the
    /// simple type of Type or Items.Type is used.
    /// </summary>
    private static string GetPythonType(FunctionParameter param)
    {
      if (param.Properties != null && param.Properties.Length > 0)
      {
        var className = GetClassName(param.Name);
        return GeneratedClasses.Contains(className) ? className : "object";
      }
      
      if (param.Items != null)
      {
        if (param.Items.Properties != null && param.Items.Properties.Length > 0)
        {
          // For array items with Properties, use the same naming convention as GenerateClasses
          var itemClassName = GetClassName(param.Name + "Item");
          return GeneratedClasses.Contains(itemClassName) ? $"list[{itemClassName}]" : "list[object]";
        }
        var itemType = GetSimpleType(param.Items.Type);
        return $"list[{itemType}]";
      }
      
      return GetSimpleType(param.Type);
    }

    /// <summary>
    /// Capitalizes only the first character and appends Class, so orderLines becomes
    /// OrderLinesClass; an empty or null name gives UnknownClass.
    /// </summary>
    private static string GetClassName(string paramName)
    {
        if (string.IsNullOrEmpty(paramName))
        {
          return "UnknownClass";
        }
        
        return $"{char.ToUpper(paramName[0])}{paramName.Substring(1)}Class";
    }

    /// <summary>
    /// Matching is case-insensitive and accepts common aliases, so long becomes int and decimal
    /// becomes float; unrecognized names give object.
    /// </summary>
    private static string GetSimpleType(string type) 
      => type.ToLower() switch
      {
          "string" => "str",
          "integer" or "int" or "long" => "int",
          "number" or "float" or "double" or "decimal" => "float",
          "boolean" or "bool" => "bool",
          "array" => "list",
          "object" => "object",
          "null" => "None",
          _ => "object"
      };

    /// <summary>
    /// Holds the names of helper classes emitted by the current GeneratePythonMethods call; because
    /// it is static, its contents persist between calls until the next clear.
    /// </summary>
    private static HashSet<string> GeneratedClasses = new();

    private static readonly HashSet<string> PythonKeywords = new()
    {
      "False", "None", "True", "and", "as", "assert", "async", "await", "break", "class",
      "continue", "def", "del", "elif", "else", "except", "finally", "for", "from", "global",
      "if", "import", "in", "is", "lambda", "nonlocal", "not", "or", "pass", "raise",
      "return", "try", "while", "with", "yield"
    };

    /// <summary>
    /// Only exact, case-sensitive keyword matches get a trailing underscore, so class becomes
    /// class_ but Class is left as is.
    /// </summary>
    private static string ToPythonIdentifier(string name)
      => PythonKeywords.Contains(name) ? name + "_" : name;
  }
}
