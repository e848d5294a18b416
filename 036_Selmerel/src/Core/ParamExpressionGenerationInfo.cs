/*
 * Carries the inputs for generating a parameter expression: query data, database info, graph info
 * and a string replacement map with a key lookup.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Core;

public class ParamExpressionGenerationInfo
{
    public QueryParameters? Data { get; set; }
    public Dictionary<string, string> ReplacementInfo { get; set; }
    public DatabaseInfo? DbInfo { get; set;}

    public RestExpressionGraphInfoList? GraphInfo { get; set; }
    
    public string this[string key]
    {
        get
        {
            if (ReplacementInfo.TryGetValue(key, out var value))
                return value;
            
            // A missing key yields an empty string instead of throwing; ReplacementInfo must be
            // non-null.
            return String.Empty;
        }
    }
}
