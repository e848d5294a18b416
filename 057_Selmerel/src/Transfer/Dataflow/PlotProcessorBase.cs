/*
 * Streams mapped records into an HTML chart page and emits that page as the step's output. The
 * main constructor opens an HTMLWriter on a temp .html file together with the HTMLText buffer and
 * writes the chart's start code. Process then maps each record, fills defaults, rejects null or
 * infinite values and has plotHandler write the data. EndOfInput optionally copies the temp file
 * to a chosen path and raises one output record holding the whole HTML text; OnTerminate deletes
 * the temp file.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using Selmerel.Localization;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow
{
    internal class PlotProcessorBase : StatsProcessor
    {

        private readonly DataflowItemDataMultiGroupTransformation VisualizationModel;

        protected string HTMLFileName;

        public HTMLWriter HTMLWriter;

        public StringBuilder HTMLText=new StringBuilder();

        protected bool InvokedByEOINotification = false;

        public IMetaObject OutputLayoutMeta { get; set; }
        public PlotHandlerBase plotHandler;

        public EChartsPlotProvider plotProvider;

        /// <summary>
        /// Positions checked by CheckForNullsOrInfinity when plotHandler.ProcessAllFields is false
        /// or the chart allows nulls; while null, no position is checked.
        /// </summary>
        public int[] RecordIndexes;

        public PlotProcessorBase(DataflowRuntimeContext context,
            DataflowItemDataMultiGroupTransformation visualizationModel, IMetaObject outputLayoutMeta) :
            base(context, visualizationModel)

        {
            // IsDecisionTree is set here, before plotProvider is built from the same
            // PlotProperties, so the provider is created with the flag already set.
            if (visualizationModel is DataflowItemDataDecisionTree)
            {
                ((ISupportsVisualization)visualizationModel).PlotProperties.IsDecisionTree = true;
            }
            VisualizationModel = visualizationModel;
            Context = context;
            HTMLFileName = TempFileManager.GetTempFileName("Temp", "html");
            HTMLWriter = new HTMLWriter(HTMLFileName, HTMLText);
            // Writer errors are forwarded through this processor's RaiseUnhandledException.
            HTMLWriter.UnhandledException += Writer_UnhandledException;
            HTMLWriter.Open();
            OutputLayoutMeta = outputLayoutMeta;
            plotProvider = new EChartsPlotProvider(((ISupportsVisualization)visualizationModel).PlotProperties, context.IsApiRuntime);
            HTMLWriter.Write(plotProvider
                .GetInitialRendererCode(((ISupportsVisualization)visualizationModel).PlotProperties, false, 0));
            HTMLWriter.Write(plotProvider.StartEmbedData());
        }
        
        /// <summary>
        /// Chart constructor for steps that pass no output layout: values are checked against the
        /// step's display layout, when it has one.
        /// </summary>
        public PlotProcessorBase(DataflowRuntimeContext context,
            DataflowItemDataMultiGroupTransformation visualizationModel) :
            this(context, visualizationModel,
                visualizationModel.DisplayMeta?.Referenced.Count > 0 ? visualizationModel.DisplayMeta.GetReferencedAt(0) : null)
        {
        }

        /// <summary>
        /// Writer-only setup used by model-info reports: no plot provider or chart code is created,
        /// so plotProvider and OutputLayoutMeta stay null and CheckForNullsOrInfinity returns at
        /// once.
        /// </summary>
        public PlotProcessorBase(DataflowRuntimeContext context,
            DataflowItemDataMultiGroupTransformation visualizationModel, bool ModelInfo) :
            base(context, visualizationModel)

        {
            VisualizationModel = visualizationModel;
            Context = context;
            HTMLFileName = TempFileManager.GetTempFileName("Temp", "html");
            HTMLWriter = new HTMLWriter(HTMLFileName, HTMLText);
            HTMLWriter.UnhandledException += Writer_UnhandledException;
            HTMLWriter.Open();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        private void Writer_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e);
        }

        protected override void OnReset()
        {
            // Only the in-memory text is cleared; the temp file, RecordIndexes and DataSetCount
            // keep their state.
            HTMLText.Clear();
        }

        private void AssignHtmlText(CDataObject output)
        {
            output.SetValue(0, HTMLText.ToString());
        }

        public override void Process(IDataflowTask task)
        {
            base.Process(task);
            ProcessRecord(task);
        }

        /// <summary>
        /// Handles one input row: the row at MapGroupIndex is mapped by Processor, defaults fill
        /// its nulls, and the values are validated before PreProcessing decides whether to draw.
        /// plotHandler must already be assigned, since it is dereferenced here and in the
        /// validation step.
        /// </summary>
        private void ProcessRecord(IDataflowTask task)
        {
            CheckRecordLimit();
            var record = Processor.Process((RecordObject)task.Mapped.Referenced[task.MapGroupIndex]);
            AssignDefaultValues(record);
            var values = record.GetValues().ToArray();
            CheckForNullsOrInfinity(values);
            bool shouldRender;
            // A false shouldRender drops the record: nothing is written to the chart and
            // DataSetCount is not incremented, so DataSetCount counts only drawn records.
            record = PreProcessing(record, out shouldRender);
            if (!shouldRender)
            {
                return; }
            plotHandler.CheckCategoriesLimit(VisualizationModel);
            plotHandler.AssignProperties(values, VisualizationModel, HTMLWriter);
            plotProvider.plotPropertiesBase.DataSetCount++;
        }
        /// <summary>
        /// Fills each null field whose layout element implements IHasDefaultValue with a non-blank
        /// DefaultValue; whitespace-only defaults are ignored and non-null values are never
        /// overwritten.
        /// </summary>
        protected override void AssignDefaultValues(RecordObject recordObject)
        {
            for (var i = 0; i < recordObject.Meta.Elements.Count; i++)
            {
                if (recordObject[i] is null && !string.IsNullOrWhiteSpace((recordObject.Meta.Elements[i] as IHasDefaultValue)?.DefaultValue))
                    recordObject[i] = ((IHasDefaultValue)recordObject.Meta.Elements[i]).DefaultValue;
            }
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // ProcessInvoked prevents emitting twice: a second EndOfInput does nothing until the
            // flag is set again, and it is cleared only after output and completion are raised.
            if (ProcessInvoked)
            {
                AssignOutput();
                RaiseCompleted();
                ProcessInvoked = false;
            }
        }

        protected virtual void AssignOutput()
        {
            // The file copy happens before the output record is raised, so a failed path
            // validation or copy stops the step before any output is sent.
            SaveGraph();
            AssignGraph();
        }

        private void SaveGraph()
        {
            var htmlRendering = (ISupportsHTMLRendering)VisualizationModel;
            if (htmlRendering.SavePlotCheckBox && htmlRendering.SavePlotPath != null)
            {
                // A null SavePlotPath skips validation and saving. Any other path
                // must validate as an html target, or the step fails, with its name prefixed to
                // the message.
                if (!htmlRendering.SavePlotPath.UncPath.ValidatePath(out var errorMessage, "html"))
                    throw new CPException(VisualizationModel.Name + ": " + errorMessage);
                SaveGraph(htmlRendering.SavePlotPath.Path);
            }
        }

        private void AssignGraph()
        {
            // The output is one record for the first outbound layout, whose first child collection
            // gets a single row; field 0 of that row holds the complete HTML page text.
            var outputReferenced = Context.GetFromCacheOrCreate(VisualizationModel.OutboundMeta);
            var outputMeta = VisualizationModel.OutboundMeta.GetReferencedAt(0);
            var outputDataObject = new CDataObject(VisualizationModel.OutboundMeta.GetReferencedAt(0));

            void AssignHtmlText(string text)
            {
                var htmlDataObject = new CDataObject(outputMeta.GetChildAt(0));
                htmlDataObject.SetValue(0, text);
                outputDataObject.Children[0].Add(htmlDataObject);
                outputReferenced.SetReferenced(outputDataObject, 0);
            }

            AssignHtmlText(HTMLText.ToString());

            RaiseTaskCompleted(outputReferenced);
        }

        /// <summary>
        /// Without an output layout nothing is checked. When the handler processes all fields and
        /// nulls are not allowed, each value is paired with the layout element at the same
        /// position; otherwise only RecordIndexes positions are checked. A null, or a numeric field
        /// whose text is exactly "∞", throws a localized error naming the step and field. Example:
        /// layout [Amount numeric, Region text] with values [∞, "East"] fails on Amount; with
        /// RecordIndexes {1} and values [null, "East"] it passes, since position 0 is not checked.
        /// </summary>
        protected void CheckForNullsOrInfinity(object[] obj)
        {
            if (OutputLayoutMeta == null)

                return;
            if (plotHandler.ProcessAllFields && !((ISupportsVisualization)VisualizationModel).PlotProperties.AllowsNull)
            {
                for (var i = 0; i < obj.Length; i++)
                {
                    // Values and layout elements are paired by index, so the layout needs at least
                    // as many elements as the record has values.
                    var meta = OutputLayoutMeta.Elements[i];
                    if (obj[i] is null || (meta.DataType.IsNumeric() && obj[i].ToString() == "∞"))
                    {
                        string error = string.Format(Selmerel.Localization.Localizable.Messages.InvalidOrNullValues.Text, VisualizationModel.Name, meta.Name);
                        throw new CPException(error);
                    }
                }
            }
            else
            {
                if (RecordIndexes == null)
                    return;
                foreach (int index in RecordIndexes)
                {
                    var meta = OutputLayoutMeta.Elements[index];
                    if (obj[index] is null || (meta.DataType.IsNumeric() && obj[index].ToString() == "∞"))
                    {
                        string error = string.Format(Selmerel.Localization.Localizable.Messages.InvalidOrNullValues.Text, VisualizationModel.Name, meta.Name);
                        throw new CPException(string.Format(error, meta.Name));
                    }
                }
            }
        }

        protected void CheckRecordLimit()
        {
        }

        /// <summary>
        /// Does nothing if the temp HTML file no longer exists. Otherwise it creates the
        /// destination folder, copies the temp file over any existing file at path, and writes a
        /// trace line with the client-facing form of the path; folder or copy errors propagate to
        /// the caller.
        /// </summary>
        public void SaveGraph(string path)
        {
            if (FilePath.FileExists(HTMLFileName))
            {
                try
                {
                    Directory.CreateDirectory(FilePath.GetDirectoryName(path, true));
                    
                    FilePath.Copy(HTMLFileName, path, true);
                    TraceWriter.Write(new TraceItem(
                        string.Format(Selmerel.Localization.Localizable.Messages.SavePlotDestination.Text, FilePath.ToClientTrace(Context.Host, path)),
                        VisualizationModel.Name));
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
        protected override void OnTerminate()
        {
            // The temp file is deleted before base termination runs; a copy saved by SaveGraph
            // stays in place.
            DeleteFiles();
            base.OnTerminate();
        }

        protected virtual void DeleteFiles()
        {
            if (FilePath.FileExists(HTMLFileName))
                FilePath.DeleteFile(HTMLFileName);
        }
    }
}
