/*
 * Wraps a DataflowPreviewEngine to run a full preview of one dataflow document and return its view
 * data. The record limit is int.MaxValue, so no practical cap applies. A stop request set on this
 * wrapper is copied to the current inner engine and to any engine assigned later, so a stop raised
 * before RunPreview still reaches the engine. Each RunPreview builds a fresh inner engine.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Parsers;
using System.Xml.Serialization;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.TransferFlowUI
{
    public class AtlPreviewEngine
    {
        private bool _stopPreviewEngineRequest;
        private DataflowPreviewEngine _previewEngine;

        private DataflowDocument DataflowDocument { get; set; }

        public bool StopPreviewEngineRequest
        {
            get { return _stopPreviewEngineRequest;  }

            set
            {
                _stopPreviewEngineRequest = value;

                if (_previewEngine != null)
                {
                    _previewEngine.StopRequested = StopPreviewEngineRequest;
                }
            }
        }
        private DataflowPreviewEngine PreviewEngine
        {
            get { return _previewEngine; }
            set
            {
                // A null assignment is ignored, and the previous engine and its stop state are
                // kept.
                if (value == null) return;

                _previewEngine = value;
                _previewEngine.StopRequested = StopPreviewEngineRequest;
            }
        }
        public AtlPreviewEngine(DataflowDocument Dataflow)
        {
            DataflowDocument = Dataflow;
        }

        public AObject? RunPreview()
        {
            InitializePreviewEngine(DataflowDocument, int.MaxValue);

            return GetPreviewData();
        }

        private void InitializePreviewEngine(DataflowDocument dataflow, int recordCount)
        {
            // The preview action name is null when the document has no PreviewAction.
            PreviewEngine = new DataflowPreviewEngine(dataflow, dataflow.PreviewAction?.Name, DataPreviewType.FullPreview, false, recordCount);
        }

        private AObject? GetPreviewData()
        {
            return PreviewEngine?.GetViewData();
        }
    }
}
