using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using MongoDB.Driver;
using Exception = System.Exception;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;

namespace Selmerel.DataTransfer.Dataflow
{
    /// <summary>
    /// Comprises the basic logic for all Plot graphs and subsets.
    /// Inherits from <see cref="StatsProcessor"/> for Record and Property Deled updates.
    /// </summary>
    internal class PlotProcessorBase : StatsProcessor, ISupportsMultiGraphs
    {
        /// <summary>
        /// Text being written by the <see cref="EChartsPlotProvider"/> to a <see cref="StringBuilder"/>
        /// </summary>
        public StringBuilder HTMLText = new();

        /// <summary>
        ///  A child class for handling data being written by the <see cref="EChartsPlotProvider"/> to HTML
        /// </summary>
        public HTMLWriter HTMLWriter;

        /// <summary>
        /// For preparing view which has associated Plot.
        /// </summary>
        public PlotHandlerBase plotHandler;

        /// <summary>
        /// Actual <see cref="Plot"></see> item, being stored as a reference in this processor.
        /// </summary>
        private readonly DataflowItemDataMultiGroupTransformation VisualizationModel;

        /// <summary>
        /// Full path for the file to which the HTML text is being written.
        /// </summary>
        protected string HTMLFileName;

        /// <summary>
        /// Provider for preparing different graphs based on the information relayed from the UI end.
        /// </summary>
        public EChartsPlotProvider plotProvider;

        /// <summary>
        /// Index of record coming in from the upstream.
        /// </summary>
        public int[] RecordIndexes;

        public List<string> Graphs { get; set; }
        public IMetaObject OutboundMeta { get; set; }

        /// <summary>
        /// Set to True once the path for EOI is invoked.
        /// </summary>
        protected bool InvokedByEOINotification;

        public PlotProcessorBase(DataflowRuntimeContext context, DataflowItemDataMultiGroupTransformation visualizationModel) : base(context, visualizationModel)
        {
            if (visualizationModel is DataflowItemDataDecisionTree)
            {
                visualizationModel.PlotProperties.IsDecisionTree = true;
            }
            VisualizationModel = visualizationModel;
            Context = context;
            // Every instance owns its own temporary HTML file, and DeleteFiles removes it on
            // terminate. Saving to a chosen path copies this file rather than writing HTMLText.
            HTMLFileName = TempFileManager.GetTempFileName("Temp", "html");
            HTMLWriter = new HTMLWriter(HTMLFileName, HTMLText);

            // Subscribed before Open so that failures raised while opening or writing still reach
            // RaiseUnhandledException.
            HTMLWriter.UnhandledException += Writer_UnhandledException;

            // The writer is opened before the renderer prelude is written, because the two Write
            // calls below depend on it.
            HTMLWriter.Open();
            plotProvider = new EChartsPlotProvider(visualizationModel.PlotProperties,context.IsApiRuntime);
            // Order matters here: the renderer code goes in first, then the embedded data section
            // is opened, so each record written later by the handler falls inside that section.
            HTMLWriter.Write(plotProvider.GetInitialRendererCode(visualizationModel.PlotProperties));
            HTMLWriter.Write(plotProvider.StartEmbedData());
        }

        //Another Constructor for streaming stats
        public PlotProcessorBase(DataflowRuntimeContext context, DataflowItemDataMultiGroupTransformation visualizationModel, bool ModelInfo) : base(context, visualizationModel)
        {
            VisualizationModel = visualizationModel;
            Context = context;
            HTMLFileName = TempFileManager.GetTempFileName("Temp", "html");
            HTMLWriter = new HTMLWriter(HTMLFileName, HTMLText);
            HTMLWriter.UnhandledException += Writer_UnhandledException;
            HTMLWriter.Open();
        }

        private void Writer_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e);
        }


        protected override void OnReset()
        {
            // Only the StringBuilder is cleared here, so HTMLWriter keeps writing into it; the temp
            // file is not truncated.
            HTMLText.Clear();
        }

        private void AssignHtmlText(CDataObject output)
        {
            output.SetValue(0, HTMLText.ToString());
        }

        public override void Process(IDataflowTask task)
        {
            // The base processing runs before this record is plotted, so the base statistics also
            // cover records later rejected by the checks in ProcessRecord.
            base.Process(task);
            ProcessRecord(task);
        }

        /// <summary>
        /// Executes logic to prepare the graph property builder to handle incoming record and prepare plot properties.
        /// </summary>
        /// <param name="task"></param>
        private void ProcessRecord(IDataflowTask task)
        {
            // This runs before the record is mapped, so a run fails as soon as the next record
            // would exceed the limit, instead of after it has been written.
            CheckRecordLimit();
            var record = Processor.Process((RecordObject)task.Mapped.Referenced[task.MapGroupIndex]);
            // Defaults are filled in before the null check, so a field whose metadata has a
            // non-blank DefaultValue never fails CheckForNulls.
            AssignDefaultValues(record);
            // The values are taken before PreProcessing, so the handler below gets these values
            // even if PreProcessing returns a different record.
            var obj = record.GetValues().ToArray();
            CheckForNulls(obj);

            bool shouldProceed;
            record = PreProcessing(record, out shouldProceed);

            if (!shouldProceed)
                return;

            // The categories limit is checked before any HTML is written for this record.
            plotHandler.CheckCategoriesLimit(VisualizationModel);

            plotHandler.AssignProperties(obj, VisualizationModel, HTMLWriter);

            // This counter is what CheckRecordLimit reads through the plot properties. With a
            // limit of 1000, the record that would become number 1001 throws.
            plotProvider.plotPropertiesBase.DataSetCount++;
        }

        protected void AssignDefaultValues(RecordObject recordObject)
        {
            for (int index = 0; index < recordObject.Meta.Elements.Count; index++)
            {
                if (recordObject[index] == null && !string.IsNullOrWhiteSpace(((IHasDefaultValue)recordObject.Meta.Elements[index]).DefaultValue))
                {
                    recordObject[index] = ((IHasDefaultValue)recordObject.Meta.Elements[index]).DefaultValue;
                }
            }
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // ProcessInvoked guards against a second end-of-input notification, so the output is
            // saved and emitted only once per run.
            if (ProcessInvoked)
            {
                AssignOutput();
                RaiseCompleted();

                ProcessInvoked = false;
            }
        }

        /// <summary>
        /// For multiple graphs plotted, this places each and every "Plot(n)" HTML text to the "Text" field.
        /// </summary>
        protected virtual void AssignOutput()
        {
            // SaveGraph copies the temp file. HTMLText is read only afterwards, for the outbound
            // value.
            SaveGraph();
            Graphs = new List<string>();
            OutboundMeta = VisualizationModel.OutboundMeta;

            Graphs?.Add(HTMLText.ToString());

            AssignGraph();
        }

        /// <summary>
        /// Saves multiple output graphs to a single destination.
        /// </summary>
        /// <exception cref="CPException"></exception>
        private void SaveGraph()
        {
            var htmlRendering = (ISupportsHTMLRendering)VisualizationModel;
            if (htmlRendering.SavePlotCheckBox && htmlRendering.SavePlotPath != null)
            {
                // A null SavePlotPath skips validation and saving.
                if (!htmlRendering.SavePlotPath.UncPath.ValidatePath(out var message, "html"))
                {
                    throw new CPException(VisualizationModel.Name + ": " + message);
                }

                SaveGraph(htmlRendering.SavePlotPath.Path);
            }
        }

        /// <summary>
        /// Updates each Plot's HTML against their index number.
        /// </summary>
        private void AssignGraph()
        {
            var outputReferenced = Context.GetFromCacheOrCreate(OutboundMeta);
            var outputMeta = OutboundMeta.GetReferencedAt(0);
            var outputDataObject = new CDataObject(OutboundMeta.GetReferencedAt(0), null, null);


            // Each graph becomes one child row under the first child collection of a single output
            // object, and the same referenced slot 0 is reassigned each time.
            Graphs.ForEach(delegate (string graph)
            {
                void AssignEachGraph(string text)
                {
                    var childObject = new CDataObject(outputMeta.GetChildAt(0), null);
                    childObject.SetValue(0, text.ToString());
                    outputDataObject.Children[0].Add(childObject);
                    outputReferenced.SetReferenced(outputDataObject, 0);
                }

                AssignEachGraph(graph);
            });

            RaiseTaskCompleted(outputReferenced);
        }

        /// <summary>
        /// Throws when a value that has to be set is null.
        /// </summary>
        protected void CheckForNulls(object[] obj)
        {
            // With all fields processed and nulls disallowed, every value is checked. Otherwise
            // only the positions in RecordIndexes are checked, and a null RecordIndexes means
            // nothing is checked.
            if (plotHandler.ProcessAllFields && !VisualizationModel.PlotProperties.AllowsNull)
            {
                for (int i = 0; i < obj.Length; i++)
                {
                    if (obj[i] == null)
                    {
                        // The element name is looked up by the same index in DisplayMeta, so the
                        // values must follow DisplayMeta's element order.
                        var elementName = VisualizationModel.DisplayMeta.GetReferencedAt(0).Elements[i].Name;
                        throw new CPException(string.Format(Localizable.Messages.InvalidOrNullValues.Text, VisualizationModel.Name, elementName));
                    }
                }
            }
            else
            {
                if (RecordIndexes == null)
                    return;
                
                foreach (var element in RecordIndexes)
                {
                    if (obj[element] == null)
                    {
                        var elementName = VisualizationModel.DisplayMeta.GetReferencedAt(0).Elements[element].Name;
                        throw new CPException(string.Format(string.Format(Localizable.Messages.InvalidOrNullValues.Text, VisualizationModel.Name, elementName), elementName));
                    }
                }
            }
        }

        protected void CheckRecordLimit()
        {
            if (VisualizationModel.PlotProperties.DataSetCount + 1 > JaldaLinContext.ServerConnectPropertiesGeneral.PlotsRecordLimit)
            {
                throw new CPException(string.Format(VisualizationModel.Name + ": " + Localizable.Messages.VisualizationRecordLimitReached.Text, JaldaLinContext.ServerConnectPropertiesGeneral.PlotsRecordLimit));
            }
        }

        /// <summary>
        /// Saves each <see cref="Plot"/>s' HTML to the files from the list of paths maintained.
        /// </summary>
        public void SaveGraph(string path)
        {
            // When the temp file does not exist, nothing is saved and no error is raised.
            if (FilePath.FileExists(HTMLFileName, null))
                try
                {
                    // Missing target directories are created, and an existing file at the path is
                    // overwritten.
                    Directory.CreateDirectory(FilePath.GetDirectoryName(path, true));
                    FilePath.Copy(HTMLFileName, path, true);
                    TraceWriter.Write(new TraceItem(string.Format(Localizable.Messages.SavePlotDestination.Text,
                                FilePath.ToClientTrace(Context.Host, path)), VisualizationModel.Name));
                }
                catch (Exception e)
                {
                    throw e;
                }
        }

        protected override void OnTerminate()
        {
            DeleteFiles();

            base.OnTerminate();
        }

        /// <summary>
        /// Delete leftover temporary graph HTML files
        /// </summary>
        protected virtual void DeleteFiles()
        {
            // The existence check avoids an error when the file was never created or was already
            // removed.
            if (FilePath.FileExists(HTMLFileName, null))
            {
                FilePath.DeleteFile(HTMLFileName, null);
            }
        }
    }
}
