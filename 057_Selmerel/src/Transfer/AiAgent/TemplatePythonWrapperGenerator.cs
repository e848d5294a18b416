/*
 * Turns an AiTemplate into two pieces of Python text. The wrapper module holds a dataclass with
 * one typed attribute per template parameter, plus a context class whose method passes those
 * values as a dictionary to AiTemplateContext.ResolveTemplate. The editor snippet shows how to
 * build those parameters and call that method. Parameter data types are matched case-insensitively
 * throughout. StringExtensions supplies the snake-case conversion used for the method name.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Selmerel.Transfer.AiAgent;

public class TemplatePythonWrapperGenerator
{ /// <summary>
    /// Maps template parameter data types to Python type hints
    /// </summary>
    private static readonly Dictionary<string, string> TypeMappings = new()
    {
        { "string", "str" },
        { "int", "int" },
        { "bool", "bool" },
        { "datetime", "datetime" },
        { "float", "float" },
        { "double", "float" },
        { "string[]", "List[str]" },
        { "int[]", "List[int]" },
        { "decimal", "float" },
        { "guid", "str" }
    };

    /// <summary>
    /// Generates Python type hint for given data type
    /// </summary>
    public static string GetPythonTypeForDataType(string dataType)
    {
        // Lower-casing makes the lookup case-insensitive, so "DateTime" maps to datetime; any
        // unmapped type, such as "long", falls back to str. A null dataType throws
        // NullReferenceException.
        return TypeMappings.GetValueOrDefault(dataType.ToLower(), "str");
    }

    /// <summary>
    /// Generates both the wrapper class (for Python IDE) and editor snippet (for Selmerel IDE)
    /// </summary>
    public GeneratedCode GenerateForTemplate(AiTemplate template, bool isPythonStub = false)
    {
        // isPythonStub reaches only the wrapper; the editor snippet is the same either way.
        var wrapperCode = GenerateWrapperClass(template, isPythonStub);
        var editorSnippet = GenerateEditorSnippet(template);

        return new GeneratedCode(wrapperCode, editorSnippet);
    }

    /// <summary>
    /// Generates the full wrapper class for Python IDE support
    /// </summary>
    private string GenerateWrapperClass(AiTemplate template, bool isStub = false)
    {
        var sb = new StringBuilder();
        // The class names are fixed, so every template yields TemplateParams and TemplateContext;
        // only the resolving method's name varies with template.Name.
        var templateName = "Template";

        // Imports
        sb.AppendLine("from dataclasses import dataclass");
        sb.AppendLine("from datetime import datetime");
        sb.AppendLine("from typing import List");
        sb.AppendLine("import json");

        // Stub output leaves out the clr import and assembly load and keeps only the pure-Python
        // imports above.
        if (!isStub)
        {
            sb.AppendLine("import clr");
            sb.AppendLine();
            sb.AppendLine("# Load Selmerel assemblies");
            sb.AppendLine("clr.AddReference('Selmerel')");
            sb.AppendLine(
                "from Selmerel.DataTransfer.AIFeatures.AiAgent.Template import AiTemplateContext");
        }

        sb.AppendLine();

        // Template Exceptions
        sb.AppendLine("class TemplateError(Exception):");
        // The generated Python is indented with tab characters, one tab per block level.
        sb.AppendLine("\tpass");
        sb.AppendLine();
        sb.AppendLine("class ParameterValidationError(TemplateError):");
        sb.AppendLine("\tpass");
        sb.AppendLine();

        // Parameters Class
        var paramsClassName = $"{templateName}Params";
        sb.AppendLine("@dataclass");
        sb.AppendLine($"class {paramsClassName}:");
        sb.AppendLine("\t\"\"\"");
        sb.AppendLine($"\tParameters for the {templateName} template.");
        sb.AppendLine("\t");
        sb.AppendLine("\tAttributes:");
        // The docstring lists each parameter under its lower-cased name with its mapped type, so a
        // parameter Count of type "Int" becomes "count: int".
        foreach (var param in template.Parameters)
        {
            sb.AppendLine(
                $"\t\t{param.Name.ToLower()}: {TypeMappings.GetValueOrDefault(param.DataType.ToLower(), "str")}");
        }

        sb.AppendLine("\t\"\"\"");
        sb.AppendLine();

        // Parameter validation
        sb.Append("\tdef __init__(self");
        var parameters = new List<string>();
        foreach (var param in template.Parameters)
        {
            var pythonType = TypeMappings.GetValueOrDefault(param.DataType.ToLower(), "str");
            parameters.Add($"{param.Name.ToLower()}: {pythonType}");
        }

        // For parameters Count (int) and Name (string), this emits "def __init__(self, count: int,
        // name: str) :". With no parameters it emits "def __init__(self) : ...", where the
        // ellipsis is the body because no assignment lines follow.
        if (parameters.Count > 0)
        {
            sb.Append($", {string.Join(", ", parameters)}");
            sb.AppendLine(") :");
        }
        else
        {
            sb.AppendLine(") : ...");
        }

        foreach (var param in template.Parameters)
        {
            sb.AppendLine($"\t\tself.{param.Name.ToLower()} = {param.Name.ToLower()}");
        }

        sb.AppendLine();

        // The emitted validate method contains only its docstring, and to_dict calls it before
        // building the dictionary.
        sb.AppendLine("\tdef validate(self) -> None:");
        sb.AppendLine("\t\t\"\"\"Validate parameters before template resolution.\"\"\"");
        sb.AppendLine();

        // to_dict method
        sb.AppendLine("\tdef to_dict(self) -> dict:");
        sb.AppendLine("\t\t\"\"\"Convert parameters to dictionary format for template resolution.\"\"\"");
        sb.AppendLine("\t\tself.validate()");
        sb.AppendLine("\t\treturn {");

        foreach (var param in template.Parameters)
        {
            var conversion = GetConversionForType(param);
            // The keys keep each parameter's original name while the attribute read is
            // lower-cased, for example 'Count': str(self.count).
            sb.AppendLine($"\t\t\t'{param.Name}': {conversion},");
        }

        sb.AppendLine("\t\t}");
        sb.AppendLine();

        // Main Context Class
        sb.AppendLine($"class {templateName}Context:");
        sb.AppendLine("\tdef __init__(self):");
        // Any failure constructing AiTemplateContext is re-raised as TemplateError carrying the
        // original message.
        sb.AppendLine("\t\ttry:");
        sb.AppendLine("\t\t\tself._context = AiTemplateContext()");
        sb.AppendLine("\t\texcept Exception as e:");
        sb.AppendLine("\t\t\traise TemplateError(f'Failed to initialize template context: {e}')");
        sb.AppendLine();

        // The method name is the template's name in snake case, e.g. "MyTemplate" becomes my_template.
        var methodName = template.Name.ToSnakeCase();
        sb.AppendLine($"\tdef {methodName}(self, params: {paramsClassName}) -> str:");
        sb.AppendLine($"\t\t\"\"\"Generate {templateName} template with the provided parameters.\"\"\"");
        sb.AppendLine("\t\ttry:");
        sb.AppendLine("\t\t\treturn self._context.ResolveTemplate(");
        // ResolveTemplate receives the template's original name, not the snake-case method name.
        sb.AppendLine($"\t\t\t\t'{template.Name}',");
        sb.AppendLine("\t\t\t\tparams.to_dict()");
        sb.AppendLine("\t\t\t)");
        sb.AppendLine("\t\texcept Exception as e:");
        sb.AppendLine("\t\t\traise TemplateError(f'Template resolution failed: {e}')");

        return sb.ToString();
    }

    /// <summary>
    /// Generates a snippet that can be used directly in Selmerel IDE without imports
    /// </summary>
    private string GenerateEditorSnippet(AiTemplate template)
    {
        // Unlike the wrapper, the snippet has no clr or assembly setup; it imports the two
        // generated class names from selmerel.templates.
        var sb = new StringBuilder();
        var templateName = "Template";

        // Basic usage example
        sb.AppendLine(
            $"from selmerel.templates import {templateName}Context, {templateName}Params");
        sb.AppendLine("from datetime import datetime");
        sb.AppendLine();

        // Parameters example
        sb.AppendLine("# Create template parameters");
        sb.AppendLine($"params = {templateName}Params(");
        foreach (var param in template.Parameters)
        {
            // Each parameter gets a placeholder literal by type; for example, int gives count=0
            // and datetime gives datetime.now(), which is why datetime is imported above.
            var defaultValue = GetDefaultValueForType(param.DataType);
            sb.AppendLine($"\t{param.Name.ToLower()}={defaultValue},");
        }

        sb.AppendLine(")");
        sb.AppendLine();

        // Resolution example
        sb.AppendLine("try:");
        sb.AppendLine("\t# Generate template");
        sb.AppendLine($"\tctx = {templateName}Context()");
        // This method name is derived from template.Name, the same way the wrapper names its
        // method, so the two agree.
        sb.AppendLine($"\tresult = ctx.{template.Name.ToSnakeCase()}(params)");
        sb.AppendLine("\tprint(result)");
        sb.AppendLine("except TemplateError as e:");
        sb.AppendLine("\tprint(f'Template generation failed: {e}')");
        sb.AppendLine("except ParameterValidationError as e:");
        sb.AppendLine("\tprint(f'Parameter validation failed: {e}')");

        return sb.ToString();
    }

    private static string GetConversionForType(AiTemplateParameter param)
    {
        // Every branch produces a string. bool becomes 'true' or 'false' through str().lower(),
        // datetime becomes an ISO 8601 string, the array types become JSON text via json.dumps,
        // and unknown types use str().
        return param.DataType.ToLower() switch
        {
            "string" => $"str(self.{param.Name.ToLower()})",
            "int" => $"str(self.{param.Name.ToLower()})",
            "bool" => $"str(self.{param.Name.ToLower()}).lower()",
            "datetime" => $"self.{param.Name.ToLower()}.isoformat()",
            "double" or "float" or "decimal" => $"str(self.{param.Name.ToLower()})",
            "guid" => $"str(self.{param.Name.ToLower()})",
            "string[]" or "int[]" => $"json.dumps(self.{param.Name.ToLower()})",
            _ => $"str(self.{param.Name.ToLower()})"
        };
    }

    private static string GetDefaultValueForType(string type)
    {
        // Type names are matched case-insensitively here too, and unknown types get an empty
        // string literal, in line with the str fallback in TypeMappings.
        return type.ToLower() switch
        {
            "string" => "\"\"",
            "int" => "0",
            "bool" => "False",
            "datetime" => "datetime.now()",
            "double" or "float" or "decimal" => "0.0",
            "guid" => "\"00000000-0000-0000-0000-000000000000\"",
            "string[]" => "[]",
            "int[]" => "[]",
            _ => "\"\""
        };
    }

    /// <summary>
    /// Pairs the wrapper module text with the editor snippet text.
    /// </summary>
    public record GeneratedCode(string WrapperCode, string EditorSnippet);
}

public static class StringExtensions
{
    /// <summary>
    /// Lower-cases the first character and puts an underscore before each later upper-case letter,
    /// so "GetUserName" gives "get_user_name". A run of capitals splits per letter, so "HTTPCall"
    /// gives "h_t_t_p_call". Other characters pass through unchanged, and null or empty input is
    /// returned as is.
    /// </summary>
    public static string ToSnakeCase(this string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        var builder = new StringBuilder();
        builder.Append(char.ToLowerInvariant(text[0]));

        for (int i = 1; i < text.Length; i++)
        {
            if (char.IsUpper(text[i]))
            {
                builder.Append('_');
                builder.Append(char.ToLowerInvariant(text[i]));
            }
            else
            {
                builder.Append(text[i]);
            }
        }

        return builder.ToString();
    }
}
