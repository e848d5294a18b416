/*
 * Turns a function call's raw JSON parameter text into a positional argument array for a reflected
 * method. The constructor parses the JSON once into a map from name to JsonElement. BuildArguments
 * then walks the method's parameters in order, matching each one by name and converting it through
 * McpTypeConverter. ExtractReason reads one conventional parameter from the same map.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer
{
    public sealed class McpMethodArgumentBuilder
    {
        readonly McpTypeConverter _typeConverter;
        readonly MethodInfo       _method;
        readonly McpToolRequest  _request;

        public McpMethodArgumentBuilder(FunctionDefinition function, MethodInfo method = null)
        {
            _request = BuildMcpToolRequest(function);
            _typeConverter = new McpTypeConverter();
            _method   = method;
        }

        static McpToolRequest BuildMcpToolRequest(FunctionDefinition function)
        {
            var toolRequest = new McpToolRequest
            {
                ToolName   = function.Name,
                Parameters = new Dictionary<string, JsonElement>(),
            };

            // System.Text.Json turns each object value into a JsonElement, which makes the cast
            // below valid. The JSON text null yields no parameters, and malformed text throws
            // JsonException out of the constructor.
            var rawParams = JsonSerializer.Deserialize<Dictionary<string, object>>(function.ParameterValuesRaw);
            if (rawParams is null)
                return toolRequest;

            foreach (var kvp in rawParams)
            {
                // JSON nulls arrive as C# null and are dropped. BuildArguments then treats that
                // parameter as absent: the default is used if it is optional, and the build fails
                // if it is required.
                if (kvp.Value == null)
                    continue;

                toolRequest.Parameters[kvp.Key] = (JsonElement)kvp.Value;
            }

            return toolRequest;
        }

        public string ExtractReason()
        {
            if (_request.Parameters.TryGetValue("McpToolCallReason", out var reasonElement))
            {
                // A missing key gives the same placeholder text as the fallback.
                return _typeConverter.ConvertMcpValueToDotNetType(reasonElement, typeof(string)).ToString() ?? "Processing...";
            }

            return "Processing...";
        }

        /// <summary>
        /// Builds the named argument array expected by the MCP method based on reflection method info and
        /// the raw MCP request parameters. Returns <see cref="null"/> if mapping is missing.
        /// </summary>
        public object[] BuildArguments()
        {
            // With no method there is nothing to map, and callers get null, the same signal as a
            // failed mapping.
            if (_method == null)
                return null;

            var parameters = _method.GetParameters();
            var arguments = new object[parameters.Length];

            // Request entries that match no parameter name are ignored.
            for (int i = 0; i < parameters.Length; i++)
            {
                var parameter = parameters[i];
                string paramName = parameter.Name;

                // The lookup uses the dictionary's default ordinal comparer, so "userId" does not
                // match a parameter named UserId.
                if (!_request.Parameters.TryGetValue(paramName, out var jsonElem))
                {
                    // One missing required parameter fails the whole build. For M(string a, int b
                    // = 3), sending only a gives [a, 3], while sending only b gives null.
                    if (!parameter.IsOptional)
                        return null;

                    // Optional parameter without value → use default.
                    arguments[i] = parameter.DefaultValue;
                    continue;
                }

                // A conversion failure also yields null instead of an exception.
                try
                {
                    arguments[i] = _typeConverter.ConvertMcpValueToDotNetType(jsonElem, parameter.ParameterType);
                }
                catch (Exception)
                {
                    return null;
                }
            }

            return arguments;
        }
    }
}
