using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public static class ExpressionParamExtensions
{
    /// <summary>
    /// Returns the first field whose name matches exactly, using a case-sensitive comparison, or
    /// null when none matches.
    /// </summary>
    public static ExpressionParamInfo GetExpressionParam(this IEnumerable<ExpressionParamInfo> info,string name)
    {
        return info.FirstOrDefault(x => x.Name == name);
    }
}

/// <summary>
/// Defines an Expression builder configuration. A component can be 
/// passed this class to configure itself for a flow of expression generation.
/// The componetn can also update the configuration so that custom components
/// get the same treatment as all other components in a flow design.
/// </summary>
public class ExpressionParamInfo
{
    /// <summary>
    /// Gets or sets the parameter name
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the indirect parameter name
    /// </summary>
    public string IndirectMapName { get; set; }
    
    /// <summary>
    /// Gets or sets the parameter datatype
    /// </summary>
    public DataType DataType { get; set; }
    
    /// <summary>
    /// Gets path on the open api object
    /// </summary>
    public string ObjectPathStr { get; set; }
}

public class ExpressionBuilderConfiguration
{
    public ExpressionBuilderConfiguration()
    {
    }

    public ExpressionBuilderConfiguration(string name, IEnumerable<ExpressionParamInfo> fields, ParamExpressionGenerationInfo info)
    {
        Fields = fields;
        Info = info;
        ActionName = name;
    }

    /// <summary>
    /// Builds the generation info from the request's query parameters and expression graph.
    /// </summary>
    public ExpressionBuilderConfiguration(string name, IEnumerable<ExpressionParamInfo> fields, ApiRuntimeContext context)
    {
        Fields = fields;
        Info = new ParamExpressionGenerationInfo
        {
            Data = context.QueryParameters,
            GraphInfo = context.ExpressionGraphInfo,
        };

        ActionName = name;
    }

    public string ActionName { get; set; }

    /// <summary>
    /// Gets the assignment information for all of the parameters of an endpoint action.
    /// </summary>
    public IEnumerable<ExpressionParamInfo> Fields { get; set; }

    /// <summary>
    /// Gets the information that is needed to configure the expression generation
    /// </summary>
    public ParamExpressionGenerationInfo Info { get; set; }

    /// <summary>
    /// Returns null when no info or graph info is present.
    /// </summary>
    public string GetIndirectMapName(string fieldName)
    {
        return Info?.GraphInfo?.GetIndirectElementName(ActionName, fieldName);
    }
}
