/*
 * Supplies a fixed set of metadata functions that return facts about a field rather than its data:
 * its name, header, header in the current file, data type name and length. IsMetadataFunction
 * checks a name against that set. GetInboundMeta and GetOutboundMeta build one-element schemas for
 * a call's input and result, and GetFunctionValue computes the value for a given field.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer;

internal class MetadataFunctions
{
    private const string _FieldName = "FieldName"; // Internal meta-data used for validation (FunctionParameter, FunctionArguments)
    private const string _FieldHeader = "FieldHeader"; // Included for backwards compatibility
    private const string _FieldHeaderInCurrentFile = "FieldHeaderInCurrentFile";
    private const string _FieldDataType = "FieldDataType";
    private const string _FieldLength = "FieldLength";

    internal const string _Expression = "<Expression...>"; // Copied from FunctionParameterEditor
    
    /// <summary>
    /// Each read returns a fresh array copy of the function list.
    /// </summary>
    private static string[] Descriptions => _Functions.ToArray();

    private static readonly List<string> _Functions =
    [
        _FieldName, _FieldHeader, _FieldHeaderInCurrentFile, _FieldDataType, _FieldLength
    ];

    public static bool IsMetadataFunction(string functionName)
    {
        // Matching is exact and case-sensitive.
        return _Functions.Contains(functionName);
    }

    public static MetaObject GetInboundMeta(string actionName, string functionName)
    {
        return GetMeta(actionName, functionName, "Input", DataType.String);
    }

    public static MetaObject GetOutboundMeta(string actionName, string functionName)
    {
        // Only FieldLength gives an Integer result; every other function gives a String.
        DataType dataType = functionName == _FieldLength ? DataType.Integer : DataType.String;
        return GetMeta(actionName, functionName, "Value", dataType);
    }

    private static MetaObject GetMeta(string actionName, string functionName, string elementName, DataType dataType)
    {
        // The schema is named after the action and holds exactly one element with the given name
        // and type.
        MetaObject meta = new MetaObject { Name = actionName };
        if (functionName == _FieldLength)
        {
            meta.Elements.Add(new MetaElement(elementName, dataType));
        }
        else
        {
            meta.Elements.Add(new MetaElement(elementName, dataType));
        }

        return meta;
    }

    public static object GetFunctionValue(string function, IMetaElement field)
    {
        // A null field gives null for every function.
        if (field == null)
        {
            return null;
        }

        switch (function)
        {
            case _FieldName:
                return field.Name;

            case _FieldHeader:
             // For the header functions, a field that is an IColumn uses its column name even if
             // it is also a BaseField, and any other kind of field gives null.
             return field is IColumn column ? column.Name :
                    field is BaseField headerField ? headerField.Header : null;
            case _FieldHeaderInCurrentFile:
             return field is IColumn columnInner ? columnInner.Name :
                    field is BaseField headerFieldInner ? headerFieldInner.HeaderInCurrentFile : null;
            case _FieldLength:
                // Length checks the other way round, BaseField first and then IColumn, and gives
                // null for any other kind of field.
                return field is BaseField baseField ? baseField.Length :
                    field is IColumn iColumn ?iColumn.Length : (long?) null;

            case _FieldDataType:
                // The data type is returned as text through ToString.
                return field.DataType.ToString();

            default:
                // An unknown function name gives null.
                return null;
        }
    }
}
