/*
 * Renders contingency-table records as a tree plot in HTML. The constructor fixes the handler to
 * PlotHandlerTree. OnInitialize copies the model's SourceName into TreeProperties.SourceFileName,
 * so the model's plot properties must be TreeProperties or that cast throws. Each record is
 * checked for nulls or infinity and against the category limit, passed to the handler, and counted
 * in DataSetCount. At end of input, and only if a record arrived, the HTML is finished, the writer
 * is closed and the file path is stored; AssignOutput then raises OnGraphAssigned with the HTML
 * text.
 */
using Selmerel.Core;
using Selmerel.Visualization;
using System;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Dataflow Processor of ContingencyTable plot transformation.
    /// </summary>
    internal class ContingencyTablePlotsProcessor
        : PlotProcessorBase, IProvidesGraph
    {
        private readonly DataflowItemDataContingencyTable _dataflowItemDataContingencyTable;

        public event EventHandler<string> OnGraphAssigned;

        public ContingencyTablePlotsProcessor(DataflowRuntimeContext context, DataflowItemDataContingencyTable dataflowItemDataContingencyTableModel, IMetaObject outputLayoutMeta) : base(context, dataflowItemDataContingencyTableModel, outputLayoutMeta)
        {
            _dataflowItemDataContingencyTable = dataflowItemDataContingencyTableModel;
            Context = context;
            plotHandler = new PlotHandlerTree();
        }

        public void Process(RecordObject processed)
        {
            ProcessInvoked = true;
            // Runs before any value is checked, so the record limit applies to every incoming
            // record.
            CheckRecordLimit();
            var values1 = processed.Values.ToArray();
            CheckForNullsOrInfinity(values1);
            plotHandler.CheckCategoriesLimit(_dataflowItemDataContingencyTable);
            var values = processed.Values.ToArray();
            plotHandler.AssignProperties(values, _dataflowItemDataContingencyTable, HTMLWriter);
            plotProvider.plotPropertiesBase.DataSetCount++;
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            if (ProcessInvoked)
            {
                // The handler's final calculation must be written before StopEmbedData ends the
                // data block. Dimensions and the remaining options follow it.
                plotHandler.EndOfInputCalculation(_dataflowItemDataContingencyTable, HTMLWriter);
                HTMLWriter.Write(plotProvider.StopEmbedData());
                plotHandler.SetDimensions(_dataflowItemDataContingencyTable, HTMLWriter);
                HTMLWriter.Write(plotProvider.SetRestofOptions());
                HTMLWriter.Write(plotProvider.SetClosingRenderCode());
                HTMLWriter.Close();
                _dataflowItemDataContingencyTable.TempFilePath = HTMLFileName;
            }
            
            // Called whether or not any record arrived.
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
            
        }

        protected override void AssignOutput()
        {
            OnGraphAssigned?.Invoke(this, HTMLText.ToString());
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Throws InvalidCastException if the model's plot properties are not TreeProperties.
            var props = (TreeProperties)_dataflowItemDataContingencyTable.PlotProperties;
            props.SourceFileName = _dataflowItemDataContingencyTable.SourceName;
        }
    }
}
