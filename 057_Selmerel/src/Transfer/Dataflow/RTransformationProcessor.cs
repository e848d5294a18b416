/*
 * Runs a user R script over the incoming records and turns its CSV result into one of three
 * things: output records, a field-name header record, or input for a plot processor. The
 * constructor reserves temporary CSV and PNG paths and writes the destination and PNG paths onto
 * the model, so the script arguments built in EndOfInput and the file read in AssignOutput use the
 * same files. AssignOutput picks its path from the preview type and from whether a plot processor
 * was created, then deletes the temporary files.
 */
using System;
using System.IO;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
    internal class RTransformationProcessor : RScriptProcessor
    {
        private readonly RPlotsProcessor RPlot;
        private readonly DataflowItemDataRScript RScriptModel;
        private readonly string destFilePath;

        public RTransformationProcessor(DataflowRuntimeContext context, DataflowItemDataRScript rScriptModel) : base(context, rScriptModel, TempFileManager.GetTempFileName("ICA", "csv"))
        {
            RExecuter = new RScriptRExecuter(rScriptModel);
            RScriptModel = rScriptModel;
            Context = context;

            destFilePath = RScriptModel.DestFilePath = TempFileManager.GetTempFileName("R", "csv");
            RScriptModel.TempPNG = TempFileManager.GetTempFileName("R", "png");

            // A plot processor is created only for visualize previews, or when plot saving is on
            // and the run is not a preview. Whether it exists later routes AssignOutput to
            // plotting instead of row output.
            if (RScriptModel.previewType == Visualization.StatsPreviewType.Visualize || (RScriptModel.SavePlotCheckBox && !context.IsPreviewing))
            {
                RPlot = new RPlotsProcessor(context, rScriptModel, null);
            }
        }

        protected override bool AllowsNulls => true;

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            var RArguments = new RScriptRArguments
            {
                SourceFilePath = SourceFilePath,
                DestFilePath = destFilePath,
                VisualizationFilePath = RScriptModel.TempPNG
            };

            EndOfInput(RArguments);
            // The plot processor gets end-of-input only after the script step has been given its
            // arguments, and is skipped when none was created.
            RPlot?.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        protected override void AssignOutput()
        {
            if (RScriptModel.previewType == Visualization.StatsPreviewType.Output)
            {
                PopulateOutputHeaders();
            }
            else
            {
                if (RPlot == null)
                {
                    AssignValuesToOutput();
                }
                else
                {
                    RScriptModel.PlotProperties.Title = "Plot";
                    RunPlotsProcessor();
                }

            }

            DeleteFiles();
        }

        private void RunPlotsProcessor()
        {
            RPlot.Process(null);
            RPlot.EndOfInput();
        }

        /// <summary>
        /// Emits a single record whose Field_Names child holds one string entry per CSV column
        /// name; for example, columns id,score give two entries, "id" and "score". It returns with
        /// no output if the script wrote no destination file. The first referenced entry of the
        /// outbound meta is removed and the new Output meta is appended before the cache lookup.
        /// </summary>
        private void PopulateOutputHeaders()
        {
            if (!File.Exists(destFilePath)) return;
            var dataTable = destFilePath.ConvertCSVtoDataTable();
            var outputMeta = (MetaObject)RScriptModel.OutboundMeta;
            var meta = new MetaObject("Output");
            var field = new MetaObject("Field_Names");
            field.AddElement("FieldName", DataType.String);
            meta.Children.Add(field);
            outputMeta.Referenced.RemoveAt(0);//Remove placeholder

            outputMeta.Referenced.Add(meta); //Add updated meta
            var outputRO = Context.GetFromCacheOrCreate(outputMeta);
            var ro = new CDataObject(meta);
            for (var j = 0; j < dataTable.Columns.Count; j++)
            {
                var data = new CDataObject(meta.GetChildAt(0));
                data.SetValue(0, dataTable.Columns[j].ColumnName);
                ro.Children[0].Add(data);
            }

            outputRO.SetReferenced(ro);
            RaiseTaskCompleted(outputRO, false);
        }

        /// <summary>
        /// Emits one record per CSV row, reusing the cached outbound record and replacing its
        /// referenced child each time. Values are set in column order from ItemArray, so the CSV
        /// columns must line up with the fields of the first referenced meta. Nothing is emitted
        /// when the file is missing.
        /// </summary>
        private void AssignValuesToOutput()
        {
            if (!File.Exists(destFilePath)) return;
            var dataTable = destFilePath.ConvertCSVtoDataTable();
            var outputMeta = RScriptModel.OutboundMeta;
            var outputRO = Context.GetFromCacheOrCreate(outputMeta);
            for (var i = 0; i < dataTable.Rows.Count; i++)
            {
                var ro = new CDataObject(outputMeta.GetReferencedAt(0));
                ro.SetValues(dataTable.Rows[i].ItemArray);
                outputRO.SetReferenced(ro);
                RaiseTaskCompleted(outputRO, false);
            }
        }

        protected override void DeleteFiles()
        {
            base.DeleteFiles();
            if (FilePath.FileExists(destFilePath)) FilePath.DeleteFile(destFilePath);
        }
    }
}
