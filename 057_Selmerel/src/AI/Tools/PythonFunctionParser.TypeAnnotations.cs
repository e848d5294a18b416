using System;
using System.Collections.Generic;
using Python.Runtime;

namespace Selmerel.AI.Tools;

/// <summary>
/// Parser for Python function definitions with enhanced type annotation support
/// </summary>
public partial class PythonFunctionParser : IDisposable
{
    /// <summary>
    /// Maps a Python ast annotation node to a type-name string, recursing into subscript arguments;
    /// node kinds other than Name, Subscript and Attribute fall back to the Python object's string
    /// form.
    /// </summary>
    private string GetTypeAnnotation(dynamic annotation)
    {
        if (annotation.GetPythonType().Name == "Name")
        {
            return annotation.id.ToString();
        }
        if (annotation.GetPythonType().Name == "Subscript")
        {
            // The subscripted base may be a plain Name or a dotted Attribute.
            var baseType = GetTypeAnnotation(annotation.value);
            if (annotation.slice != null)
            {
                string sliceType;

                // An Index wrapper holds the single argument in its value field; a Tuple slice
                // holds several arguments in elts.
                if (annotation.slice.GetPythonType().Name == "Index")
                {
                    sliceType = GetTypeAnnotation(annotation.slice.value);
                    return $"{baseType}[{sliceType}]";
                }
                if (annotation.slice.GetPythonType().Name == "Tuple")
                {
                    var elements = new List<string>();
                    foreach (var elt in annotation.slice.elts)
                    {
                        elements.Add(GetTypeAnnotation(elt));
                    }
                    sliceType = string.Join(", ", elements);
                    return $"{baseType}[{sliceType}]";
                }
                // Without an Index wrapper the slice node is the single argument itself.
                sliceType = GetTypeAnnotation(annotation.slice);
                return $"{baseType}[{sliceType}]";
            }
            // A missing slice yields only the base name.
            return baseType;
        }

        // Handle attribute access such as typing.List
        if (annotation.GetPythonType().Name == "Attribute")
        {
            return GetAttributeChain(annotation);
        }

        return annotation.ToString();
    }
}
