/*
 * Turns a function name and argument texts that are already rendered into SQL text, by looking up
 * a FunctionMap and filling its composite format string. FunctionMap holds the format string, the
 * parameter count or types, a support flag and how many trailing parameters are optional. GetText
 * returns null for an unknown or unsupported name and otherwise passes the entry to
 * GetFunctionString.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Core
{
    /// <summary>
    /// This is the base class that will be used to manage all the function pushdown
    /// </summary>
    public class PushdownSettings
    {
        /// <summary>
        /// HasMap, FunctionMap and GetText all read this table, which uses the comparer from
        /// JaldaLinContext for its keys.
        /// </summary>
        private readonly Dictionary<string, FunctionMap> Map = new(JaldaLinContext.Comparers.CaseInsensitiveComparer);

        public bool HasMap(string function)
        {
            return Map.ContainsKey(function);
        }
        
        public FunctionMap FunctionMap(string functionName)
        {
            if (!Map.TryGetValue(functionName, out var map))
            {
                return null;
            }

            return map;
        }

        public virtual string GetText(string functionName, string[] args)
        {
            if (!Map.TryGetValue(functionName, out var map))
            {
                return null;
            }

            return !map.Supported ? null : GetFunctionString(args, map);
        }
        
        public string GetFunctionString(string[] args, FunctionMap func)
        {
            // The array has ParamCount slots, not args.Length slots. Missing trailing arguments
            // stay null, and string.Format renders null as empty text. An args array longer than
            // ParamCount throws IndexOutOfRangeException. Example: "LEFT({0}, {1})" with "name"
            // and "3" gives "LEFT(name, 3)".
            var values = new object[func.ParamCount];

            for (var i = 0; i < args.Length; i++)
                values[i] = args[i];

            return string.Format(func.FormatString, values);
        }
        
        /// <summary>
        /// Emits the operator between the operands, in the order left, operator, right.
        /// </summary>
        public virtual string GetBinaryOperatorText(string left, string right, string oper)
        {
            return $"{left} {oper} {right}";
        }
    }

    public class FunctionMap
    {
        public string FormatString;
        public bool IsVariableLength;
        public int OptionalParamCount;
        public int ParamCount;
        public Type[] Parameters;
        public bool Supported;

        public FunctionMap(bool supported, Type[] parameters, string formatString, int optionalParamCount = 0)
        {
            Parameters = parameters;
            FormatString = formatString;
            Supported = supported;
            ParamCount = Parameters.Length;
            OptionalParamCount = optionalParamCount;
        }

        public FunctionMap(bool supported, int paramCount, string formatString, int optionalParamCount = 0)
        {
            // This constructor leaves Parameters null, so IsParamOptional works only on maps built
            // with a type array.
            ParamCount = paramCount;
            FormatString = formatString;
            Supported = supported;
            OptionalParamCount = optionalParamCount;
        }
        

        public bool IsParamOptional(int index)
        {

            if (OptionalParamCount == 0)
                return false;

            // With 3 parameters and 1 optional, index 2 and higher are optional.
            return index >= Parameters.Length - OptionalParamCount;
        }
    }
}
