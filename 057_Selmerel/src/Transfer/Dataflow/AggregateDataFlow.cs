/*
 * Plain state classes describe an aggregate action: its switches, sort type, incremental file path
 * and a list of fields, each field adding an aggregate function and a calculation to a shared
 * name, data type, expression and description.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Versioning;

namespace Selmerel.Transfer.Dataflow;

public class AggregateActionState
{
    /// <summary>
    /// Defaults to true, unlike the other switches here, which default to false.
    /// </summary>
    public bool UseExpressionGenerator { get; set; } = true;

    public List<AggregateFieldState> Fields { get; set; } = new();
    public bool IsCaseSensitive { get; set; }
    public bool UseIncrementalAggregate { get; set; }
    public bool PerformFullLoad { get; set; }
    /// <summary>
    /// Strings default to empty rather than null, so a new state object never carries null text.
    /// </summary>
    public string SortType { get; set; } = string.Empty;
    public string IncrementalAggregateFilePath { get; set; } = string.Empty;
    public bool EnableSortOptimization { get; set; }
}

public class BaseFieldState
{
    public string Name { get; set; } = string.Empty;
    public DataType DataType { get; set; }
    public string ExpressionText { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
}

public class AggregateFieldState : BaseFieldState
{
    public AggregateMapFunctionType AggregateFunction { get; set; }
    public string Calculation { get; set; } = string.Empty;
}
