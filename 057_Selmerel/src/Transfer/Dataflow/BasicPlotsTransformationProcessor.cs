/*
 * Turns the records reaching a dataflow plot step into an HTML chart file. OnInitialize picks a
 * plot handler for the scatter or line type and gathers the record indexes the plot reads. Each
 * Process call maps one record, fills default values, checks its values and counts it. EndOfInput
 * finishes the HTML only when at least one record was processed, then stores the file path on the
 * model. OnTerminate closes and deletes any category files held in CategoriesFiles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Dataflow;
using Selmerel.Visualization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow
{
    internal class BasicPlotsTransformationProcessor : PlotProcessorBase
    {
        protected readonly DataflowItemDataBasicPlots BasicPlotsModel;
        /// <summary>
        /// OnTerminate casts each value to DelimitedWriter, closes it and deletes its file, so
        /// anything stored here must be a DelimitedWriter.
        /// </summary>
        protected readonly Dictionary<string, object> CategoriesFiles = new Dictionary<string, object>();

        public BasicPlotsTransformationProcessor(DataflowRuntimeContext context, DataflowItemDataBasicPlots basicPlotsModel) : base(context, basicPlotsModel)
        {
            BasicPlotsModel = basicPlotsModel;
            Context = context;
        }

        protected override  void OnInitialize()
        {
            // Any plot type other than Scatter or Line throws NotImplementedException, so
            // initialization stops before the record indexes are built.
            plotHandler = BasicPlotsModel.PlotProperties.plotType switch
            {
                PlotType.Scatter => new PlotHandlerScatter(),
                PlotType.Line => new PlotHandlerLine(),
                _ => throw new NotImplementedException()
            };

            RecordIndexes = GetRecordIndexes();
            // Category data is cleared on each initialization, so a run starts with no categories
            // collected.
            if (BasicPlotsModel.PlotProperties is CategoricalPlotProperties categoricalPlotProperties)
                categoricalPlotProperties.CategoriesData.Clear();
        }

        private int[] GetRecordIndexes()
        {
            List<int> recordIndexes = new List<int>();

            // Indexes are added in a fixed order. A scatter plot adds X, then Y, then the category
            // index if IncludeCategories is set, then the size index if IncludeSize is set. For
            // example, a scatter plot with categories and no size gives [X, Y, Category]. A line
            // plot adds only its X index.
            switch (BasicPlotsModel.PlotProperties.plotType)
            {
                case PlotType.Scatter:
                    recordIndexes.Add(((ScatterProperties)BasicPlotsModel.PlotProperties).XAxisIndex);               
                    recordIndexes.Add(((ScatterProperties)BasicPlotsModel.PlotProperties).YAxisIndex);
          
                    if (((ScatterProperties)BasicPlotsModel.PlotProperties).IncludeCategories)
                    {
                        recordIndexes.Add(((ScatterProperties)BasicPlotsModel.PlotProperties).CategoryIndex);                  
                    }
                    if (((ScatterProperties)BasicPlotsModel.PlotProperties).IncludeSize)
                    {
                        recordIndexes.Add(((ScatterProperties)BasicPlotsModel.PlotProperties).CircleSizeIndex);
                    }
                    break;
                case PlotType.Line:
                    recordIndexes.Add(((LineProperties)BasicPlotsModel.PlotProperties).XAxisIndex);
                    break;
            }

            return recordIndexes.ToArray();
        }

        public override void Process(IDataflowTask task)
        {
            ProcessRecord(task);
        }

        private void ProcessRecord(IDataflowTask task)
        {
            // This flag is set before the checks below run, so EndOfInput knows a record arrived
            // even if a check throws.
            ProcessInvoked = true;
            CheckRecordLimit();

            // The input record is the referenced object at this task's map group index.
            var processedRecord = Processor.Process((RecordObject)task.Mapped.Referenced[task.MapGroupIndex]);

            AssignDefaultValues(processedRecord);
            var dataSetValues = processedRecord.GetValues().ToArray();
            CheckForNullsOrInfinity(dataSetValues);

            // DataSetCount goes up by one for each record that passes the checks above.
            BasicPlotsModel.PlotProperties.DataSetCount++;
        }

        protected double? TryGetDouble(object item)
        {
            // A null item, or one whose text is empty, gives null. Anything else goes through
            // double.Parse with the current culture, so "2.5" gives 2.5 and non-numeric text
            // throws FormatException.
            return string.IsNullOrEmpty(item?.ToString()) ? null : double.Parse(item.ToString());
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // When no record was processed, neither the plot output nor the base end-of-input step
            // runs.
            if (!ProcessInvoked)
            {
                return;
            }

            ProcessEoI();
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        private void ProcessEoI()
        {
            // The dimensions, remaining options and closing render code must all be written before
            // the writer is closed. The path is stored only after closing.
            plotHandler.SetDimensions(BasicPlotsModel, HTMLWriter);
            HTMLWriter.Write(plotProvider.SetRestofOptions());
            HTMLWriter.Write(plotProvider.SetClosingRenderCode());
            HTMLWriter.Close();

            BasicPlotsModel.TempFilePath = HTMLFileName;
        }

        public void BasicPlotsTransformationProcessor_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e);
        }

        /// <summary>
        /// Each object array becomes one record that uses the writer's layout, and that record is
        /// written through the writer.
        /// </summary>
        public void CopyData(DelimitedWriter delimitedWriter, List<object[]> obj)
        {
            foreach (var o in obj)
            {
                var categoryData = new RecordObject(delimitedWriter.Layout);
                categoryData.SetValues(o);
                delimitedWriter.Process(categoryData);
            }
        }

        protected override void OnTerminate()
        {
            // Only categorical plots have category files. A null model skips this cleanup through
            // the null-conditional check.
            if(BasicPlotsModel?.PlotProperties is CategoricalPlotProperties)
            {
                foreach (var tempCategoriesFile in CategoriesFiles)
                {
                    ((DelimitedWriter)tempCategoriesFile.Value).Close();
                    Selmerel.Core.FilePath.DeleteFile(((DelimitedWriter)tempCategoriesFile.Value).FilePath);
                }
            }

            base.OnTerminate();
        }
    }
}
