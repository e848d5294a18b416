/*
 * Collects model-comparison results record by record and writes them as an HTML summary plus a
 * comparison table when input ends. Process reads each mapped record and updates the default
 * model's observation count. It skips test-set rows, gathers dependent-variable names, and stores
 * a reduced, comma-joined row on the item data. EndOfInput writes the summary and the table from
 * the stored rows and then closes the file. Without an external parent the processor acts as its
 * own parent, so AssignOutput gathers its own HTML and AssignGraphs emits it as output records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow;

namespace Selmerel.Transfer.Dataflow;

internal class ModelComparisonModelInfoTransformationProcessor : Selmerel.DataTransfer.Dataflow.ModelInfoProcessorBase, ISupportsMultiGraphs
{
    readonly DataflowItemDataModelComparison ModelComparisonItemData;
    ISupportsMultiGraphs ParentProcessor;
    public ModelComparisonModelInfoTransformationProcessor(DataflowRuntimeContext context, 
                            DataflowItemDataModelComparison modelComparisonItemData, 
                            ISupportsMultiGraphs parentProcessor = default) 
                            : base(context, modelComparisonItemData)
    {
        // With no parent given, the processor uses itself, so AssignOutput always has a target.
        ParentProcessor = parentProcessor ?? this;
        ModelComparisonItemData = modelComparisonItemData;
        Context = context;
    }
    public List<string> Graphs { get; set; }
    public IMetaObject OutboundMeta { get; set; }
    public override void Process(IDataflowTask task)
    {
        ProcessInvoked = true;
        // The record comes from the task's mapped references at the current map-group index.
        var output = Processor.Process((RecordObject)task.Mapped.Referenced[task.MapGroupIndex]);
        var outputValues = output.GetValues().ToArray();
        output = PreProcessing(output, out var shouldProcess);
        if (!shouldProcess) return;
        // Values are read again after PreProcessing, so the later index lookups use the
        // pre-processed record.
        outputValues = output.GetValues().ToArray();
        // Positions used below: 0 is the model name, 1 the set label, 2 the observation count, 3
        // to 6 the metrics, 7 the dependent variable and 8 the F-statistic.
        if (string.IsNullOrEmpty(ModelComparisonItemData.defaultModel))
        {
            // The first record's model becomes the default model, and its observation count starts
            // the total.
            ModelComparisonItemData.defaultModel = outputValues[0].ToString();
            ModelComparisonItemData.NumberOfObservations = 
                                int.Parse(outputValues[2].ToString());
        }
        else if(ModelComparisonItemData.defaultModel == outputValues[0].ToString())
        {
            // Only rows of the default model add to the total. This happens before the test-set
            // check, so a model with 70 training and 30 test rows totals 100.
            ModelComparisonItemData.NumberOfObservations += int.Parse(outputValues[2].ToString());
        }
        // Test-set rows count toward observations but get no table row and do not raise
        // NumberOfModels.
        if (outputValues[1].ToString() == "Test Set")
            return;
        // The name is appended with a leading space only if it is not already a substring of the
        // collected text.
        if (ModelComparisonItemData.DependentVariables.Contains(outputValues[7].ToString()) == false)
        {
            ModelComparisonItemData.DependentVariables = 
            ModelComparisonItemData.DependentVariables + " " + outputValues[7].ToString();
        }
        outputValues =  RoundOffFStatistics(outputValues);
        outputValues = ReArrangeData(outputValues);
        // Stored as one comma-joined string per model. EndOfInput splits it on commas again, so
        // the cell count follows the commas in the joined text.
        ModelComparisonItemData.ComparisonData.Add(outputValues.ToDelimitedString(","));
        ModelComparisonItemData.NumberOfModels++;
    }
    private object[] RoundOffFStatistics(object[] obj)
    {
        // Index 8 holds two numbers separated by a space. Each is rounded to 3 places and joined
        // with a newline, so "12.34567 0.00012" becomes "12.346\n0".
        if (obj[8] == null)
        {
            return obj;
        }
        string[] arr = obj[8].ToString().Split(" ");
        double a = double.Parse(arr[0]);
        double b = double.Parse(arr[1]);

        a = Math.Round(a, 3);
        b = Math.Round(b, 3);
        obj[8] = a.ToString() + "\n" + b.ToString();
        return obj;
    } 
    private object[] ReArrangeData(object[] obj)
    {
        // Keeps model name, the four metrics and the F-statistic, in the column order of
        // GetOutputLayoutHeadersForModelComparison.
        return new[]
        {
            obj[0],obj[3],obj[4],obj[5],obj[6],obj[8]
        };

    }

    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        // Nothing is written unless Process ran at least once; base.EndOfInput is called either
        // way.
        if (ProcessInvoked)
        {
            // Summary values: number of models, default model's observation total, dependent
            // variables and the chosen comparison metric.
            var importantParameters = new object[]
            {
            ModelComparisonItemData.NumberOfModels,
            ModelComparisonItemData.NumberOfObservations,
            ModelComparisonItemData.DependentVariables,
            ModelComparisonItemData.ComparisonMetric
            };
            HTMLWriter.Write(modelInfoRenderer.AddTextualInformation(importantParameters));
            var DLayout = GetOutputLayoutHeadersForModelComparison();
            InitializeModelComparisonTable(DLayout);

            for (int i = 0; i < ModelComparisonItemData.ComparisonData.Count; i++)
            {
                HTMLWriter.Write(modelInfoRenderer.TableRowStartTag());
                
                object[] arr = ModelComparisonItemData.ComparisonData[i].Split(",");
                for (int j = 0; j < arr.Length; j++)
                {
                    if (arr[j] == null)
                    {
                        HTMLWriter.Write(modelInfoRenderer.AddTableEmptyCell());
                    }
                    else if (j == arr.Length - 1)
                    {
                        HTMLWriter.Write(modelInfoRenderer.AddTableElementWithNewLine(arr[j].ToString()));
                    }
                    else
                    {
                        HTMLWriter.Write(modelInfoRenderer.AddTableElement(arr[j].ToString()));
                    }
                }
                HTMLWriter.Write(modelInfoRenderer.TableRowEndTag());
            }
            HTMLWriter.Write(modelInfoRenderer.EndTableTag());
            HTMLWriter.Write(modelInfoRenderer.EndBodyTag());
            HTMLWriter.Write(modelInfoRenderer.EndHTMLTag());
            HTMLWriter.Close();
            // The file path is recorded only when the report was written.
            ModelComparisonItemData.TempFilePath = HTMLFileName;
        }
        base.EndOfInput(completedPrecedingActions, endOfInputComplete);
    }

    private DelimitedLayout GetOutputLayoutHeadersForModelComparison()
    {
        // Six columns, matching the six values ReArrangeData keeps.
        var DLayout = new DelimitedLayout();
        DLayout.AddField("Model", DataType.String);
        DLayout.AddField("R_Squared", DataType.Real);
        DLayout.AddField("RootMeanSquaredError", DataType.Real);
        DLayout.AddField("MeanAbsoluteError", DataType.Real);
        DLayout.AddField("MeanSquaredError", DataType.Real);
        DLayout.AddField("F_Statistic", DataType.Real);
        return DLayout;
    }
    public void InitializeModelComparisonTable(DelimitedLayout DLayout)
    {
        HTMLWriter.Write(modelInfoRenderer.StartTableTag());
        foreach (BaseField field in DLayout.Fields)
        {
            if (field.IsIncluded)
            {
                HTMLWriter.Write(modelInfoRenderer.SetColumnFields(field.Name));
            }
        }

    }

    protected override void AssignOutput()
    {
        if (ParentProcessor is { } nestedParent)
        {
            // A fresh list each time. When the parent is this processor, the Add just below puts
            // only this report's HTML into it.
            Graphs = new List<string>();
            nestedParent.OutboundMeta = ModelComparisonItemData.OutboundMeta;
            nestedParent.Graphs?.Add(HTMLText.ToString());
            // A real parent writes the graphs it collected; this processor writes only its own.
            if (ReferenceEquals(nestedParent, this))
                AssignGraphs();
        }
    }
    public void AssignGraphs()
    {
        // Takes the output object for OutboundMeta from the context cache, or creates it, and
        // fills its first child collection.
        var outputReferenced = Context.GetFromCacheOrCreate(OutboundMeta);
        var outputMeta = OutboundMeta.GetReferencedAt(0);
        var outputDataObject = new CDataObject(OutboundMeta.GetReferencedAt(0));
        // Each graph string becomes one child record whose first value is the HTML text. The
        // output reference is set again after every addition.
        Graphs.ForEach(graph =>
        {
            void OnTextAvailable(string text)
            {
                var recordObj = new CDataObject(outputMeta.GetChildAt(0));
                recordObj.SetValue(0, text);
                outputDataObject.Children[0].Add(recordObj);
                outputReferenced.SetReferenced(outputDataObject);
            }

            OnTextAvailable(graph);
        });

        // Raised once, after all graphs are added.
        RaiseTaskCompleted(outputReferenced, false);
    }
}
