/*
 * Generates Python method source text from item data. The signature is built from the method name,
 * the argument list and a return type mapped from DataType. The body is either the assigned Code
 * or a stub that returns a default value for that type.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent;

public class PythonMethodSignature
{
    private readonly IHasPythonCode _itemData;

    public PythonMethodSignature(IHasPythonCode itemData)
    {
        _itemData = itemData;
        ReturnType = GetPythonType(_itemData.PythonCodeReturnType);
        Name = _itemData.PythonMethodName;
        Arguments = _itemData.Arguments;
    }

    public string ReturnType { get; set; }

    public string Name { get; set; }

    public string Code { get; set; }

    public string[] Arguments { get; set; }

    /// <summary>
    /// Types without a mapping fall through to "Any"; Unknown maps to "None".
    /// </summary>
    public static string GetPythonType(DataType type) => type switch
    {
        DataType.Unknown => "None",
        DataType.Integer => "int",
        DataType.Real => "float",
        DataType.Boolean => "bool",
        DataType.String => "str",
        DataType.Date => "datetime",
        DataType.TimeSpan => "timedelta",
        DataType.Dictionary => "dict",
        DataType.TemplateParams => "TemplateParams",
        DataType.AiDataResult => "AiDataResult",

        _ => "Any"
    };

    /// <summary>
    /// For Name "calc", Arguments ["a", "b"] and an Integer return type this yields "def calc(a, b)
    /// -&gt; int : "; an Unknown return type omits the arrow part.
    /// </summary>
    public string GetSignature()
    {
        var signature = $@"def {Name}({string.Join(", ", Arguments)})";

        if (_itemData.PythonCodeReturnType != DataType.Unknown)
            signature += " -> " + ReturnType;

        signature += " : ";

        return signature;
    }

    /// <summary>
    /// The stub body is indented four spaces; types not listed, including Unknown, return None.
    /// </summary>
    public string GetMethodBody()
    {
        if (_itemData.PythonCodeReturnType == DataType.TemplateParams)
            return @"    return TemplateParams()";
        
        if (_itemData.PythonCodeReturnType == DataType.AiDataResult)
            return @"    return AiDataResult()";

        var body = _itemData.PythonCodeReturnType switch
        {
            DataType.Integer => "    return 0",
            DataType.Decimal => "    return 0.0",
            DataType.Boolean => "    return False",
            DataType.String => "    return \"\"",
            DataType.Date => "    return datetime.now()",
            DataType.Dictionary => "    return {}",
            _ => "    return None"
        };
        return body;
    }

    /// <summary>
    /// The constructor does not set Code, so until it is assigned the stub body is used.
    /// </summary>
    public string GetCompleteMethod()
    {
        var body = Code ?? GetMethodBody();
        return GetSignature() + "\n" + body;
    }
}
