/*
 * Runs a record-limited preview of a query for an analytics card. It builds a DataflowDocument
 * with WorkbenchDataflowCreator, wraps it in a new DataflowPreviewEngine and returns the engine's
 * view data. StopPreviewEngineRequest is copied into each engine when that engine is assigned. It
 * must therefore be set before RunPreview; setting it afterwards changes only this object's flag,
 * not the running engine.
 */
using Selmerel.Transfer.UiSupport;
using Selmerel.Visualization;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI.Visualization_Dashboard.Analytics_Workbench;
using Selmerel.VisualizationDashboard;

namespace Selmerel.QueryEditor
{
    internal class WorkbenchPreviewGenerator
    {
        private DataflowPreviewEngine _PreviewEngine;
        private readonly StatsPreviewType _PreviewType;

        public WorkbenchPreviewGenerator()
        {

        }

        /// <summary>
        /// previewType defaults to Card and is passed to WorkbenchDataflowCreator on each query
        /// run.
        /// </summary>
        public WorkbenchPreviewGenerator(AnalyticsCardDetails cardDetails, StatsPreviewType previewType = StatsPreviewType.Card)
        {
            CardDetails = cardDetails;
            _PreviewType = previewType;
        }

        public AnalyticsCardDetails CardDetails { get; }

        public bool StopPreviewEngineRequest { get; set; }

        public DataflowPreviewEngine PreviewEngine
        {
            get => _PreviewEngine;
            // The stop flag is copied at assignment, and assigning null throws at the copy.
            set
            {
                _PreviewEngine = value;
                _PreviewEngine.StopRequested = StopPreviewEngineRequest;
            }
        }

        public AObject RunPreview(int recordCount, string query)
        {
            var dataflow = new WorkbenchDataflowCreator(query, CardDetails, _PreviewType).GetDataflow();

            return RunPreview(recordCount, dataflow);
        }

        /// <summary>
        /// A null dataflow returns null without creating an engine, so any previous engine stays
        /// assigned.
        /// </summary>
        public AObject RunPreview(int recordCount, DataflowDocument dataflow)
        {
            if (dataflow == null)
            {
                return null;
            }

            InitializePreviewEngine(dataflow, recordCount);

            return GetPreviewData();
        }

        /// <summary>
        /// A missing PreviewAction passes a null action name. recordCount is passed to the engine
        /// unchanged.
        /// </summary>
        private void InitializePreviewEngine(DataflowDocument dataflow, int recordCount)
        {
            PreviewEngine =
                new DataflowPreviewEngine(dataflow, dataflow.PreviewAction?.Name,
                    DataPreviewType.DefaultSorted, false, recordCount);
        }


        private AObject GetPreviewData()
        {
            return PreviewEngine.GetViewData();
        }
    }
}
