/*
 * Plain data with defaults for a routing action: an empty condition list, plus conditions that
 * start active, with blank text and the expression generator on. ReturnOnlyFirstMatchedCondition
 * defaults to true, and nothing is evaluated here.
 */
using System.Collections.Generic;

namespace Selmerel.Transfer.Dataflow
{
    public class RouteActionState
    {
        public List<RouteCondition> Conditions { get; set; } = new List<RouteCondition>();
        
        public bool ReturnOnlyFirstMatchedCondition { get; set; } = true;
    }
    
    public class RouteCondition
    {
        public bool IsDefault { get; set; }
        public string Description { get; set; } = string.Empty;
        public string ExpressionText { get; set; } = string.Empty;
        public bool IsActive { get; set; } = true;
        public bool UseExpressionGenerator { get; set; } = true;
    }
}
