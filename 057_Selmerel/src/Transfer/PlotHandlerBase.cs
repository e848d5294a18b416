/*
 * Base for plot handlers. It provides virtual hooks with empty defaults: AssignProperties runs per
 * record, SetDimensions writes axis data, and EndOfInputCalculation runs after input. Subclasses
 * override only what they need. Shared helpers widen Min/Max on PlotPropertiesBase and normalise
 * blank cells. Each constructor sets just one of the fields, and the file also declares the
 * exception types the handlers throw.
 */
using Selmerel.Visualization;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System;
using System.Linq;

namespace Selmerel.Transfer;

public class PlotHandlerBase
{
    /// <summary>
    /// Subclasses pass this to readers they open, as the decomposition handler does when rereading
    /// its source file.
    /// </summary>
    public IFlowRuntimeContext Context;
    protected PlotPropertiesBase PlotProperties;
    protected EChartsPlotProvider plotProvider;
    public string SourceFilePath;
    public PlotHandlerBase()
    {
        
    }

    public PlotHandlerBase(EChartsPlotProvider plotProvider)
    {
        this.plotProvider = plotProvider;
    }

    public PlotHandlerBase(string sourceFilePath)
    {
        this.SourceFilePath = sourceFilePath;
    }

    public PlotHandlerBase(PlotPropertiesBase plotProperties)
    {
        PlotProperties = plotProperties;
    }

    /// <summary>
    /// False by default; subclasses that need every field, such as box and heat map, override it.
    /// </summary>
    public virtual bool ProcessAllFields { get => false; }
    public virtual bool ProcessMultipleFiles { get => false; }

    public virtual void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer){ }
    public virtual void SetDimensions(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer) { }
    public virtual void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer) { }
    public virtual void CheckCategoriesLimit(DataflowItemDataMultiGroupTransformation visualizationModel){ }

    protected void SetMinMaxForIndex(PlotPropertiesBase plotProperties, object[] obj, int dataIndex)
    {
        // The same cell is read twice. A value that is not numeric falls back to the current bound
        // and changes nothing. E.g. with Min 2, Max 5, a cell of 7 sets Max to 7.
        double cellVal1 = obj[dataIndex].TryGetDouble() ?? plotProperties.Min;
        double cellVal2 = obj[dataIndex].TryGetDouble() ?? plotProperties.Max;

        if (cellVal1 < plotProperties.Min)
        {
            plotProperties.Min = cellVal1;
        }

        if (cellVal2 > plotProperties.Max)
        {
            plotProperties.Max = cellVal2;
        }
    }

    public virtual void SetDimensions(DataflowItemDataVisualization visualizationModel, HTMLWriter writer, string[] c2)
    {
        
    }

    public virtual void AddEmptyHealthyCategory(DataflowItemDataVisualization visualizationModel, HTMLWriter writer)
    {
        
    }

    protected void SetMinMaxExceptIndex(PlotPropertiesBase plotProperties, object[] obj, int dataIndex)
    {
        // Takes the extremes over every cell except dataIndex. If that is the only cell, the
        // sequence is empty and Min throws.
        var minVal = obj.Where((_, index) => index != dataIndex).Select(x => (x.TryGetDouble() ?? plotProperties.Min)).Min();
        var maxVal = obj.Where((_, index) => index != dataIndex).Select(x => (x.TryGetDouble() ?? plotProperties.Max)).Max();

        if (minVal < plotProperties.Min)
        {
            plotProperties.Min = minVal;
        }

        if (maxVal > plotProperties.Max)
        {
            plotProperties.Max = maxVal;
        }
    }

    public virtual void CheckCategoriesLimit(DataflowItemDataVisualization visualizationModel)
    {

    }

    protected void ReplaceNullsAndBlanks(object[] obj, int[] indexesToIgnore)
    {
        for (int i = 0; i < obj.Length; i++)
        {
            if (indexesToIgnore != null && indexesToIgnore.Contains(i))
            {
                continue;
            }
            // Empty is tested before whitespace because IsNullOrWhiteSpace is also true for "",
            // which would otherwise become a space.
            if (obj[i] != null && string.IsNullOrEmpty(obj[i].ToString()))
            {
                obj[i] = "[NULL]";
                continue;
            }
            if (obj[i] != null && string.IsNullOrWhiteSpace(obj[i].ToString()))
            {
                obj[i] = " ";
                continue;
            }
        }
    }
}

public class CategoryLevelLimitException : CPException
{
    /// <summary>
    /// Position of the field whose category count exceeded the limit; the tree builder passes 0.
    /// </summary>
    public int Index { get; set; }

    public CategoryLevelLimitException(string message, int index) : base(message)
    {
        Index = index;
    }

    public CategoryLevelLimitException(string message, int index, Exception inner) : base(message, inner)
    {
        Index = index;
    }
}

public class PlotsNullException : CPException
{
    public PlotsNullException(string message) : base(message)
    {
    }

    public PlotsNullException(string message, Exception inner) : base(message, inner)
    {
    }
}

public class PlotsNegativeValuesException : CPException
{
    public PlotsNegativeValuesException(string message) : base(message)
    {
    }

    public PlotsNegativeValuesException(string message, Exception inner) : base(message, inner)
    {
    }
}
