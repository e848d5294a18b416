/*
 * Converts a Python ast node for a parameter default into a .NET value by switching on the node's
 * Python class name, covering both Constant and the Num/Str/NameConstant node kinds.
 */
using System;
using System.Collections.Generic;
using Python.Runtime;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selmerel.AI.Tools
{
    public partial class PythonFunctionParser : IDisposable
    {
        private object ExtractDefaultValue(dynamic node)
        {
            switch ((string)node.GetPythonType().Name)
            {
                case "Constant":
                    if (node.value == null)
                        return null;
                    string constantType = (string)node.value.GetPythonType().Name;
                    // True and False are compared by their string form, so a Python bool becomes a
                    // .NET bool.
                    if (constantType == "bool")
                        return node.value.ToString() == "True";
                    // Python ints become long and floats become double; other constants, such as
                    // strings, return the raw Python object.
                    if (constantType == "int")
                        return ((PyObject)node.value).As<long>();
                    if (constantType == "float")
                        return ((PyObject)node.value).As<double>();
                    return node.value;
                case "Num":
                    return node.n;
                case "Str":
                    return node.s.ToString();
                case "NameConstant":
                    // Handle Python's True / False / None
                    if (node.value == null)
                        return null;
                    if (node.value.ToString() == "True")
                        return true;
                    if (node.value.ToString() == "False")
                        return false;
                    return node.value;
                case "Name":
                    // Handles None when Python represents it as Name
                    if (node.id.ToString() == "None")
                        return null;
                    return node.id.ToString();
                // Contents are dropped, so [1, 2] still yields "[]".
                case "List":
                    return "[]";
                case "Dict":
                    return "{}";
                // Any other node kind, such as a call, falls back to the node's string form.
                default:
                    return node.ToString();
            }
        }
    }
}
