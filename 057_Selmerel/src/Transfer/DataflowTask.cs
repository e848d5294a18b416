using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Per-record working state that is passed along the pipeline. Clear() returns it to an empty
    /// state so it can be reused.
    /// </summary>
    [Serializable]
    public class DataflowTask : IFlowPipelineTask, IDataflowTask
    {
        DocumentInstance _InboundInstance;
        DocumentInstance _Instance;
        IRuntimeInterpreter _Interpreter;
        IDataObject _Source;
        DataflowChainItemBase _step;

        /// <summary>
        /// Setting the step copies the step's shared context items into the instance straight away.
        /// </summary>
        internal DataflowChainItemBase Step
        {
            get => _step;
            set 
            { 
                _step = value;
                AddContextItems();
            }
        }
        internal FlowDocument Document => Instance.Document;

        /// <summary>
        /// Contains the source record after it  is transformed e.g. sorted, filtered, etc.
        /// </summary>
        public IDataObject Processed { get; set; }

        /// <summary>
        /// An extended logical record object representing the source record combined
        /// with any output from a lookup or get processor that is referenced by a map
        /// from the document to this processor.
        /// </summary>
        public RecordObject Mapped { get; set; }

        /// <summary>
        /// The index of the mapped items for the source item.
        /// Used by maps with start of $MapGroup.
        /// </summary>
        public int MapGroupIndex { get; set; }

        /// <summary>
        /// The source of the mapped record which is the partial main source record
        /// or the result of a set processor e.g. Get.
        /// </summary>
        public IDataObject Source { get { return _Source ?? Instance; } set { _Source = value; } }

        /// <summary>
        /// The destination of the mapped record for this set processor 
        /// which is used for the processor output data
        /// </summary>
        public RecordObject Destination { get; set; }

        /// <summary>
        /// The real-time transaction this record runs in; later steps of the same record share it.
        /// </summary>
        public RtTransactionContext TransactionContext { get; set; }

        /// <summary>
        /// Used by the processors Sort to map objects etc.
        /// </summary>
        public IRuntimeInterpreter Interpreter
        {
            get
            {
                // When the source is the document instance itself, that instance's interpreter is
                // reused. Otherwise a private interpreter is made once, with Source declared as
                // "Document".
                if(Source != null && Source.Equals(Instance))
                    return Instance.Interpreter;

                if(_Interpreter == null)
                {
                    _Interpreter = new NetInterpreter(false);
                    _Interpreter.Declare("Document", Source, true);
                }
                return _Interpreter;
            }
        }

        public DocumentInstance InboundInstance
        {
            get { return _InboundInstance ?? (_InboundInstance = new DocumentInstance(Instance.Document, Instance.Document.MapEndMeta)); }
            set { _InboundInstance = value; }
        }

        /// <summary>
        /// The instance is created lazily from Step, so Step must be set before the first read.
        /// </summary>
        public DocumentInstance Instance
        {
            get
            {
                if(_Instance != null)
                    return _Instance;

                _Instance = new DocumentInstance(Step);
                AddContextItems();
                return _Instance;
            }
            set
            {
                _Instance = value;
            }
        }

        DataflowChainItemBase IFlowPipelineTask.Step
        {
            get { return Step; }
            set { Step = value; }
        }

        public ApiRuntimeContext ApiRuntime { get; set; }

        internal void SetValues(DocumentInstance instance, IDataObject source, RecordObject destination)
        {
            Instance = instance;
            Source = source;            
            Processed = source;
            Destination = destination;
        }

        /// <summary>
        /// The order matters here: Step must be set first, because reading Instance may create it
        /// from Step.
        /// </summary>
        internal void SetValues(DataflowChainItemBase item, IDataObject record)
        {
            this.Step = item;
            this.Instance.SetReferenced(record, item.OutboundReferencedIndex);
            this.Source = record;
            this.Processed = record;
            record.Meta = item.OutboundMeta;
        }

        /// <summary>
        /// Setting Step to null does not reset the instance, because AddContextItems returns early
        /// when Step is null.
        /// </summary>
        public void Clear()
        {
            Instance.Clear();
            InboundInstance.Clear();
            Source = null;
            Destination = null;
            _Interpreter = null;
            Step = null;
            Processed = null;
            Mapped = null;
            MapGroupIndex = 0;
        }

        /// <summary>
        /// Only context items with a referenced index of zero or more are placed into the instance.
        /// </summary>
        internal void AddContextItems()
        {
            if(Step?.SharedResources?.ContextItems == null)
                return;

            if(_Instance == null)
                _Instance = new DocumentInstance(Step);

            foreach(var item in Step.SharedResources.ContextItems.Where(item => item.OutboundReferencedIndex >= 0))
            {
                _Instance.SetReferenced(item.ContextData, item.OutboundReferencedIndex);
            }
        }
    }
}
