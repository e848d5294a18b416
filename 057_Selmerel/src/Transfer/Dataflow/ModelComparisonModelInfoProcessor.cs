/*
 * Collects one row per model from incoming comparison records and, at the end of input, writes
 * them as an HTML comparison table after a short textual summary. Process updates the shared
 * DataflowItemDataModelComparison. It fixes a default model from the first record, adds up that
 * model's observation count, gathers dependent variable names, and stores each row that is not a
 * test set row as a comma-delimited string. EndOfInput turns those strings back into table cells,
 * closes the HTML document and records its file name. AssignOutput hands the rendered text and
 * outbound metadata to a parent processor that supports multiple graphs.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer.Dataflow
{
    internal class ModelComparisonModelInfoProcessor : ModelInfoProcessorBase
    {
        private readonly DataflowItemDataModelComparison ModelComparisonItemData;
        public List<string> Graphs { get; set; }

        private readonly ISupportsMultiGraphs ParentProcessor;

        public IMetaObject OutboundMeta { get; set; }

        public ModelComparisonModelInfoProcessor(
            DataflowRuntimeContext context,
            DataflowItemDataModelComparison modelComparisonItemData
        )
            : base(context, modelComparisonItemData)
        {
            this.ModelComparisonItemData = modelComparisonItemData;
            Context = context;
        }

        /// <summary>
        /// Positions read below: 0 is the model name, 1 the data set label, 2 the observation count
        /// and 7 the dependent variable. Positions 3 to 6 and 8 feed the table columns.
        /// </summary>
        public override void Process(IDataflowTask task)
        {
            ProcessInvoked = true;
            var processed = Processor.Process((RecordObject)task.Mapped.Referenced[task.MapGroupIndex]);

            var values = processed.GetValues().ToArray();
            // PreProcessing may stop handling of the record here. Values are read again afterwards
            // because it returns the record to use from this point on.
            processed = PreProcessing(processed, out var continueProcessing);

            if (!continueProcessing)
                return;

            values = processed.GetValues().ToArray();

            // The first record's model becomes the default, and only records for that model add to
            // NumberOfObservations. Example: a first record for M1 with count 100 sets it to 100,
            // a later M1 record with 40 raises it to 140, and a record for M2 is not counted.
            // int.Parse throws if the count is not an integer.
            if (string.IsNullOrEmpty(ModelComparisonItemData.defaultModel))
            {
                ModelComparisonItemData.defaultModel = values[0].ToString();
                ModelComparisonItemData.NumberOfObservations = int.Parse(values[2].ToString());
            }
            else if (ModelComparisonItemData.defaultModel == values[0].ToString())
            {
                ModelComparisonItemData.NumberOfObservations += int.Parse(values[2].ToString());
            }
            // Test set rows still add to the observation count above, but they produce no table
            // row and do not increase NumberOfModels.
            if(values[1].ToString() == "Test Set")
            {
                return;
            }
            // Contains is a substring check on the space-separated list, so a name found anywhere
            // in it is not appended again.
            if (!ModelComparisonItemData.DependentVariables.Contains(values[7].ToString()))
            {
                ModelComparisonItemData.DependentVariables = ModelComparisonItemData.DependentVariables + " " + values[7]?.ToString();
            }

            // Rounding off the F-Statistics Values
            values = RoundOffFStatistics(values);

            // Rearragning columns
            values = ReArrangeData(values);

            ModelComparisonItemData.ComparisonData.Add(values.ToDelimitedString());

            ModelComparisonItemData.NumberOfModels++;
        }

        /// <summary>
        /// Position 8 is expected to hold two space-separated numbers, the F-statistic and then its
        /// p-value. Each is rounded to three decimals and the two are joined by a newline. Example:
        /// "12.34567 0.04321" becomes "12.346\n0.043". A null value is returned unchanged.
        /// </summary>
        private Object[] RoundOffFStatistics(Object[] obj)
        {
            if (obj[8] == null) 
            {
                return obj;
            }
            string FValues = obj[8].ToString();
            var vals = FValues.Split(" ");

            double fval = double.Parse(vals[0]);
            double pval = double.Parse(vals[1]);

            fval = Math.Round(fval, 3);
            pval = Math.Round(pval, 3);

            obj[8] = fval.ToString() + "\n" + pval.ToString();

            return obj;
        }

        /// <summary>
        /// Keeps six of the values, in the order of the comparison table's columns: model,
        /// R-squared, RMSE, MAE, MSE and the F-statistic cell.
        /// </summary>
        private object[] ReArrangeData(object[] obj)
        {
            object[] rearragedvals =
            {
                obj[0],obj[3],obj[4],obj[5],obj[6],obj[8]
            };
            return rearragedvals;
        }

        /// <summary>
        /// Nothing is written unless Process ran, but the base EndOfInput is called in every case.
        /// </summary>
        public override void EndOfInput(
            FlowDocumentItemAction[] completedPrecedingActions,
            bool endOfInputComplete
        )
        {
            if (ProcessInvoked)
            {
                var Initiate = new object[]
                {
                    ModelComparisonItemData.NumberOfModels,
                    ModelComparisonItemData.NumberOfObservations,
                    ModelComparisonItemData.DependentVariables,
                    ModelComparisonItemData.ComparisonMetric
                };
                HTMLWriter.Write(ModelInfoRenderer.AddTextualInformation(Initiate));
                var delimitedLayout = GetOutputLayoutHeadersForModelComparison();
                InitializeModelComparisonTable(delimitedLayout);

                // Each stored row is split on commas back into cells. The last cell holds the
                // F-statistic and p-value on two lines and is written with
                // AddTableElementWithNewLine.
                for (int i = 0; i < ModelComparisonItemData.ComparisonData.Count ; i++)
                {
                    HTMLWriter.Write(ModelInfoRenderer.TableRowStartTag());

                    var de = ModelComparisonItemData.ComparisonData[i];
                    var entities = de.Split(",");
                    for (int j = 0; j < entities.Length; j++)
                    {
                        var entity = entities[j];
                        if(entity == null)
                        {
                            HTMLWriter.Write(ModelInfoRenderer.AddTableEmptyCell());
                            continue;
                        }
                        if (j == entities.Length - 1)
                        {
                            HTMLWriter.Write(
                            ModelInfoRenderer.AddTableElementWithNewLine(entity.ToString())
                            );
                        }
                        else
                        {
                            HTMLWriter.Write(
                            ModelInfoRenderer.AddTableElement(entity.ToString())
                            );
                        }
                    }

                    HTMLWriter.Write(ModelInfoRenderer.TableRowEndTag());
                }
                HTMLWriter.Write(ModelInfoRenderer.EndTableTag());
                
                HTMLWriter.Write(ModelInfoRenderer.EndBodyTag());
                HTMLWriter.Write(ModelInfoRenderer.EndHTMLTag());
                HTMLWriter.Close();
                ModelComparisonItemData.TempFilePath = HTMLFileName;
            }
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        private DelimitedLayout GetOutputLayoutHeadersForModelComparison()
        {
            var layout = new DelimitedLayout();

            layout.AddField("Model", DataType.String);
            layout.AddField("R-Squared", DataType.Real);
            layout.AddField("RootMeanSquaredError", DataType.Real);
            layout.AddField("MeanAbsoluteError", DataType.Real);
            layout.AddField("MeanSquaredError", DataType.Real);
            layout.AddField("F-Statistic", DataType.Real);

            return layout;
        }

        public void InitializeModelComparisonTable(DelimitedLayout DLayout)
        {
            HTMLWriter.Write(ModelInfoRenderer.StartTableTag());
            foreach (var field in DLayout.Fields)
            {
                if (field.IsIncluded)
                {
                    HTMLWriter.Write(ModelInfoRenderer.SetColumnFields(field.Name));
                }
            }  
        }

        protected override void Render()
        {
        }

        public override void InitializeModelInfo()
        {
        }

        /// <summary>
        /// The body runs only when ParentProcessor implements ISupportsMultiGraphs. It then hands
        /// the rendered HTML text and the item's outbound metadata to the parent before assigning
        /// graphs.
        /// </summary>
        protected override void AssignOutput()
        {
            if (ParentProcessor is ISupportsMultiGraphs processorBase)
            {
                Graphs = new List<string>();
                processorBase.OutboundMeta = ModelComparisonItemData.OutboundMeta;
                processorBase.Graphs?.Add(HTMLText.ToString());
                AssignGraphs();
            }
        }

        /// <summary>
        /// Builds one output object from the first referenced metadata and adds one child per entry
        /// in Graphs, with the graph text stored as the child's first value. The object is set as
        /// the first referenced output, and completion is raised with it.
        /// </summary>
        public void AssignGraphs()
        {
            var outputReferenced = Context.GetFromCacheOrCreate(OutboundMeta);
            var outputMeta = OutboundMeta.GetReferencedAt(0);
            var outputDataObject = new CDataObject(OutboundMeta.GetReferencedAt(0), null);

            Graphs.ForEach(graph => AssignGraph(graph));

            void AssignGraph(string text)
            {
                var child = new CDataObject(outputMeta.GetChildAt(0));
                child.SetValue(0, text);
                outputDataObject.Children[0].Add(child);

                outputReferenced.SetReferenced(outputDataObject, 0);
            }

            RaiseTaskCompleted(outputReferenced);
        }
    }
}
