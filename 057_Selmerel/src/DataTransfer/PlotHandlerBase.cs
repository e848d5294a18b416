/*
 * Base class for plot handlers. Its virtual methods are empty hooks that subclasses override to
 * handle each row (AssignProperties), write dimension names, finish after all rows
 * (EndOfInputCalculation) or enforce category limits. Each constructor sets only one field and
 * leaves the others at their defaults. The protected helpers widen a PlotPropertiesBase's Min and
 * Max from row values and normalize empty or blank cells.
 */
using System;
using System.Linq;
using Selmerel.DataTransfer.Dataflow;
using Selmerel.Transfer;
using Selmerel.Visualization;

namespace Selmerel.DataTransfer;

public class PlotHandlerBase
{
    public string SourceFilePath;
    public IFlowRuntimeContext Context;
    protected EChartsPlotProvider plotProvider;
    protected PlotPropertiesBase PlotProperties;
    public virtual bool ProcessAllFields => false;
    public virtual bool ProcessMultipleFiles => false;

    public PlotHandlerBase()
    {
    }

    public PlotHandlerBase(EChartsPlotProvider plotProvider)
    {
        this.plotProvider = plotProvider;
    }

    public PlotHandlerBase(string sourceFilePath)
    {
        SourceFilePath = sourceFilePath;
    }

    public PlotHandlerBase(PlotPropertiesBase plotProperties)
    {
        PlotProperties = plotProperties;
    }

    public virtual void AssignProperties(object[] obj, DataflowItemDataMultiGroupTransformation visualizationModel,
        HTMLWriter writer)
    {
    }

    public virtual void SetDimensions(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
    {
    }

    public virtual void EndOfInputCalculation(DataflowItemDataMultiGroupTransformation visualizationModel, HTMLWriter writer)
    {
    }

    public virtual void CheckCategoriesLimit(DataflowItemDataMultiGroupTransformation visualizationModel)
    {
    }

    protected void SetMinMaxForIndex(PlotPropertiesBase plotProperties, object[] obj, int dataIndex)
    {
        // A value that is not a number falls back to the current Min or Max and so leaves the
        // range unchanged; with Min 2, Max 8 and a value of 10, Max becomes 10.
        double xValue1 = obj[dataIndex].TryGetDouble() ?? plotProperties.Min;
        double xValue2 = obj[dataIndex].TryGetDouble() ?? plotProperties.Max;

        if (xValue1 < plotProperties.Min)
        {
            plotProperties.Min = xValue1;
        }

        if (xValue2 > plotProperties.Max)
        {
            plotProperties.Max = xValue2;
        }
    }

    public virtual void SetDimensions(Transfer.Dataflow.DataflowItemDataVisualization visualizationModel, HTMLWriter writer, string[] c2)
    {
        
    }

    protected void SetMinMaxExceptIndex(PlotPropertiesBase plotProperties, object[] obj, int dataIndex)
    {
        // Takes the min and max over every column except dataIndex; obj needs at least one other
        // column, since Min and Max throw on an empty sequence.
        double xValue1 = obj.Where((x, index) => index != dataIndex)
            .Select(x => x.TryGetDouble() ?? plotProperties.Min).Min();
        double xValue2 = obj.Where((x, index) => index != dataIndex)
            .Select(x => x.TryGetDouble() ?? plotProperties.Max).Max();

        if (xValue1 < plotProperties.Min)
        {
            plotProperties.Min = xValue1;
        }

        if (xValue2 > plotProperties.Max)
        {
            plotProperties.Max = xValue2;
        }
    }

    public virtual void CheckCategoriesLimit(Transfer.Dataflow.DataflowItemDataVisualization visualizationModel)
    {
        
    }

    protected void ReplaceNullsAndBlanks(object[] obj, int[] indexesToIgnore)
    {
        for (int i = 0; i < obj.Length; i++)
        {
            if (indexesToIgnore == null || !indexesToIgnore.Contains(i))
            {
                // Empty strings become [NULL] and whitespace-only strings become a single space;
                // nulls and ignored indexes stay as they are.
                if (obj[i] != null && string.IsNullOrEmpty(obj[i].ToString()))
                {
                    obj[i] = "[NULL]";
                }
                else if (obj[i] != null && string.IsNullOrWhiteSpace(obj[i].ToString()))
                {
                    obj[i] = " ";
                }
            }
        }
    }
}
