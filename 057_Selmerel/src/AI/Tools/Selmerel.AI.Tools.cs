/*
 * Turns a Python ast function node, reached through Python.NET dynamic objects, into a
 * FunctionDefinition with its name, return type and ordered parameter list. Parameters are
 * appended as positional-only, then ordinary positional, then keyword-only, so list order follows
 * the source signature. Annotations go through GetTypeAnnotation and defaults through
 * ExtractDefaultValue, and "Any" is used where no annotation exists.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core.AI.Tools;
using Python.Runtime;

namespace Selmerel.AI.Tools
{
    public partial class PythonFunctionParser : IDisposable
    {
        private FunctionDefinition ParseFunctionNode(dynamic functionNode, dynamic ast, dynamic inspect, dynamic typing)
        {
            string name = functionNode.name.ToString();
            var function = new FunctionDefinition
            {
                Name = name,
                Parameters = new List<FunctionParameter>()
            };

            // Return type
            var returns = functionNode.returns;
            // A missing return annotation becomes "Any" rather than null.
            function.ReturnType = returns != null
                ? GetTypeAnnotation(returns)
                : "Any";

            // Parse arguments
            var args = functionNode.args;

            // args.posonlyargs = positional-only parameters, which come before args.args
            foreach (var arg in args.posonlyargs)
            {
                // Positional parameters all start as required; the defaults pass below clears
                // IsRequired only for those that receive a default.
                var param = new FunctionParameter
                {
                    Name = arg.arg.ToString(),
                    IsRequired = true
                };

                param.Type = arg.annotation != null
                    ? GetTypeAnnotation(arg.annotation)
                    : "Any";

                function.Parameters.Add(param);
            }

            // args.args = positional (required ones first, then defaulted)
            foreach (var arg in args.args)
            {
                var param = new FunctionParameter
                {
                    Name = arg.arg.ToString(),
                    IsRequired = true
                };

                param.Type = arg.annotation != null
                    ? GetTypeAnnotation(arg.annotation)
                    : "Any";

                function.Parameters.Add(param);
            }

            // args.defaults belong to the trailing ones in posonlyargs + args.args
            dynamic defaults = args.defaults;

            if (defaults != null)
            {
                int defaultCount = (int)defaults.Length;
                // Total is read before keyword-only parameters are added, so the offsets below
                // cover only posonlyargs plus args.
                int total = function.Parameters.Count;

                // Defaults apply to the last 'defaultCount' parameters
                for (int i = 0; i < defaultCount; i++)
                {
                    // Positional defaults are right-aligned against the combined positional list.
                    // For def f(a, b=1, c=2), total is 3 and defaultCount is 2, so i=0 maps to
                    // index 1 (b) and i=1 maps to index 2 (c).
                    int paramIdx = total - defaultCount + i;
                    dynamic defaultValue = defaults[i];
                    function.Parameters[paramIdx].DefaultValue = ExtractDefaultValue(defaultValue);
                    function.Parameters[paramIdx].IsRequired = false;
                }
            }

            // Keyword-only parameters
            dynamic kwOnly = args.kwonlyargs;

            if (kwOnly != null)
            {
                int kwCount = (int)kwOnly.Length;

                for (int i = 0; i < kwCount; i++)
                {
                    dynamic kwArg = kwOnly[i];

                    var param = new FunctionParameter
                    {
                        Name = kwArg.arg.ToString()
                    };

                    param.Type = kwArg.annotation != null
                        ? GetTypeAnnotation(kwArg.annotation)
                        : "Any";

                    dynamic kwDefaults = args.kw_defaults;
                    // Unlike positional defaults, kw_defaults lines up index by index with
                    // kwonlyargs. A null or out-of-range entry leaves that keyword-only parameter
                    // required.
                    if (i < kwDefaults.Length && kwDefaults[i] != null)
                    {
                        dynamic defaultValue = kwDefaults[i];
                        param.DefaultValue = ExtractDefaultValue(defaultValue);
                        param.IsRequired = false;
                    }
                    else
                    {
                        param.IsRequired = true;
                    }

                    function.Parameters.Add(param);
                }
            }

            return function;
        }
    }
}
