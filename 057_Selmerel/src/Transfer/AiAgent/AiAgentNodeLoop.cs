/*
 * Defines the loop node of an AI agent flow and the two Python-driven readers that can feed it
 * records. The node's settings decide three things: the record layout it exposes as state, whether
 * its processor runs steps sequentially or in parallel, and which ports Verify requires to be
 * wired. CreateProcessor builds that processor once, using a reader from LoopReaderBuilder, and
 * caches it. Both Python readers need a session assigned before Open. One runs a foreach_data
 * function once and walks the collection it returns. The other runs a while_loop function on every
 * read and yields an empty record while the function returns true.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.AIFeatures.AiAgent;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;
using Selmerel.Transfer.AiAgent;
using GemBox.Spreadsheet;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Betalgo.Ranul.OpenAI;
using Python.Runtime;
using System;
using System.Buffers.Text;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using Exception = System.Exception;



namespace Selmerel.Transfer.AiAgent
{
	[FlowTemplateName("AiLoop")]
    public class AiFlowItemDataLoop : AiFlowItemDataMultipleLinks, Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes.IHasCounterConfig
    {
        /// <summary>
        /// Runtime state only: excluded from XML and from both JSON serializers, so a saved flow
        /// never carries a processor.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        private AiFlowItemDataLoopProcessor _processor;

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;
        public override bool AllowInboundLinks => true;
        /// <summary>
        /// The layout can be edited only after a loop source has been chosen.
        /// </summary>
        public override bool CanChangeLayout => LoopSourceType != AiLoopSourceType.None;
        public override List<string> OutgoingLinks => ["Next", "Break"];
        /// <summary>
        /// In parallel mode the Break input is not offered, because the parallel processor's
        /// UpdateCurrentState ignores which port a visit arrived on.
        /// </summary>
        public override List<string> IncomingLinks => AllowParallelExecution ? ["StartOrContinue"] : ["StartOrContinue", "Break"];
        public string DataSourceName { get; set; }
        public bool AllowParallelExecution { get; set; }
        public int MaxParallelExecutions { get; set; }
        public AiLoopSourceType LoopSourceType { get; set; }
        public int MaxIterations { get; set; }
        public int StartValue { get; set; }
        /// <summary>
        /// Defaults to 1, so a counter loop steps by one unless configured otherwise.
        /// </summary>
        public int IncrementBy { get; set; } = 1;
        public WhileLoopPython WhilePythonCode { get; set; } = new WhileLoopPython();
        public ForEachLoopPython ForEachPythonCode { get; set; } = new ForEachLoopPython();
        public bool NeedsSeparateTemplateEditorPage => false;
        public string DefaultTemplateText => string.Empty;

        /// <summary>
        /// For a Counter source, the state layout comes from CounterReaderLayoutBuilder. If a data
        /// source name resolves to a shared action, that action's layout then replaces it. With no
        /// provider or no name, the method returns and keeps whatever layout is already set.
        /// </summary>
        public void BuildLayout(ISharedItemsProvider sharedItemsProvider)
        {
			if (LoopSourceType == AiLoopSourceType.Counter)
            {
                StateLayout = new CounterReaderLayoutBuilder(this).BuildLayout();
            }

			if (sharedItemsProvider == null || DataSourceName == null)
            {
                return;
            }

            var sourceData = sharedItemsProvider.GetSharedAction(DataSourceName);

            if (sourceData != null)
            {
                // The cast throws InvalidCastException if the shared action's item data does not
                // implement IHasLayout.
                BuildLayout((IHasLayout)sourceData.ItemData);
            }
        }

        /// <summary>
        /// Converts the source's layout into a record layout named after this node, and uses it as
        /// the state layout. Throws when the source has no layout.
        /// </summary>
        public void BuildLayout(IHasLayout flowItemData)
        {
            if (flowItemData.Layout == null)
            {
                throw new InvalidOperationException("Layout is required for loop node.");
            }

            var layout = (RecordLayout)new LayoutConverter().CreateLayout(flowItemData.Layout, RecordType.Record);
            layout.Name = Name;

            StateLayout = layout;
        }

        /// <summary>
        /// Built lazily on the first call. Every later call returns the same instance, whatever
        /// context or nodeName is passed.
        /// </summary>
        internal override IAiAgentNodeProcessor CreateProcessor(AiProcessContext context, string nodeName)
        {
            if (_processor != null)
            {
                return _processor;
            }

            var builder = new LoopReaderBuilder(context, this);
            var reader = builder.CreateReader();

            // A parallel processor hands each record to a pooled agent-call processor. The
            // sequential one emits one record per visit.
            _processor = AllowParallelExecution
                ? new AiFlowItemDataLoopProcessorParallel(context, context.GetNode(nodeName), reader)
                : new AiFlowItemDataLoopProcessor(context, context.GetNode(nodeName), reader);

            return _processor;
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            // This is a lazy query, so it is re-evaluated for each outgoing port checked below.
            var outConnections = verifier.Document.Links.Where(link => link.Start == Name);
            foreach (var outgoingLink in OutgoingLinks)
            {
                // Both Next and Break must each have at least one link from this node, or an error
                // is recorded per missing port.
                if (!outConnections.Any(link => link.Condition == outgoingLink))
                {
                    verifier.AddError(name, $"Outgoing {outgoingLink} link is not connected to any action");
                }
            }

            var inConnections = verifier.Document.Links.Where(link => link.End == Name);
            foreach (string incomingLink in IncomingLinks)
            {
                // Break is an optional input, so only StartOrContinue is required to be connected.
                if (incomingLink == "Break")
                {
                    continue;
                }

                if (!inConnections.Any(link => link.IncomingLink == incomingLink))
                {
                    verifier.AddError(name, $"Incoming {incomingLink} link is not connected to any action");
                }
            }
        }

		/// <summary>
		/// Accepts any set of incoming links; the port checks for this node are done in Verify.
		/// </summary>
		public override void VerifyIncomingLinks(FlowDocumentItemLink[] incomingLinks, FlowDocumentVerifier verifier)
        {
        }
    }

    
    
    /// <summary>
    /// Runs the foreach_data Python function once per Open and returns each element of the
    /// collection it produced as one record.
    /// </summary>
    internal class PythonRecordReader : BaseReader, INeedsSession
    {
        private bool _initialized;
        private readonly AiAgentNode _node;
        private System.Collections.IEnumerator _enumerator;

        public AiAgentSession Session { get; set; }
        public PythonRecordReader(AiAgentNode node)
        {
            _node = node;
        }

        public override void Open()
        {
            if (Session == null)
            {
                throw new InvalidOperationException("Session should be set before opening the reader");
            }

            // This reader serves only loop nodes, since it reads ForEachPythonCode from the loop
            // settings.
            if (_node.ItemData is not AiFlowItemDataLoop itemData)
            {
                throw new InvalidOperationException("Only loop item data is supported.");
            }

            var nodeRunner = new PythonNodeRunner(_node);
            // Blocks on the task result until the Python code finishes.
            var result = nodeRunner.RunPythonCode(Session, itemData.ForEachPythonCode).Result;
            var pyObject = result as PyObject;
            // If the result is not a PyObject, or it converts to no AiDataResult, the enumerator
            // stays null and every read returns null.
            var dataResult = pyObject?.As<AiDataResult>(); 

            _enumerator = dataResult?.Enumerator;
        }

        /// <summary>
        /// Returns null when there is no enumerator, when the enumerator is exhausted, or when the
        /// current element is null.
        /// </summary>
        protected override RecordObject ReadNextRecord()
        {
            if (_enumerator == null)
            {
                return null;
            }

            if (!_enumerator.MoveNext())
            {
                return null;
            }

            // Each element must be a CDataObject; any other type throws InvalidCastException here.
            var node  = (CDataObject)_enumerator.Current;
            if (node == null)
            {
                return null;
            }

            var record = new RecordObject(node);

            return record;
        }

        /// <summary>
        /// The loop processor calls Initialize on every visit. This flag makes the base
        /// initialization run only once per loop run, until Reset clears it.
        /// </summary>
        protected override void OnInitialize()
        {
            if (_initialized)
            {
                return;
            }

            _initialized = true;

            base.OnInitialize();
        }

        /// <summary>
        /// Called by the loop processor after the loop breaks. Clearing the flag lets the next run
        /// initialize again.
        /// </summary>
        public override void Reset()
        {
            _initialized = false;
            base.Reset();
        }
    }
    
    /// <summary>
    /// Holds no data of its own. Each read runs the while_loop Python function, and each true
    /// result yields an empty record of the node's layout.
    /// </summary>
    internal class PythonWhileReader : BaseReader, INeedsSession
    {
        private bool _initialized;
        private readonly AiAgentNode _node;
        private System.Collections.IEnumerator _enumerator;

        public AiAgentSession Session { get; set; }

        public PythonWhileReader(AiAgentNode node)
        {
            _node = node;
        }

        /// <summary>
        /// Only checks that the session is set; the Python code runs on each read, not here.
        /// </summary>
        public override void Open()
        {
            if (Session == null)
            {
                throw new InvalidOperationException("Session should be set before opening the reader");
            }
        }

        protected override RecordObject ReadNextRecord()
        {
            // Without a layout there is nothing to build a record from, so the loop ends at once.
            if (_node?.ItemData?.Layout == null)
            {
                return null;
            }

            if (_node.ItemData is not AiFlowItemDataLoop itemData)
            {
                return null;
            }

            var nodeRunner = new PythonNodeRunner(_node);
            var result = nodeRunner.RunPythonCode(Session, itemData.WhilePythonCode).Result;
            var pyObject = result as PyObject;
            var loopContinues = pyObject?.As<bool>(); 

            // Any result other than true ends the loop: false, a null result, or a non-PyObject
            // value.
            if (loopContinues != true)
            {
                return null;
            }

            var record = new RecordObject(_node.ItemData.Layout);

            return record;
        }

        /// <summary>
        /// Same once-only guard as PythonRecordReader, so repeated Initialize calls from the
        /// processor do not reinitialize the base.
        /// </summary>
        protected override void OnInitialize()
        {
            if (_initialized)
            {
                return;
            }

            _initialized = true;

            base.OnInitialize();
        }
    }

    /// <summary>
    /// Describes the foreach_data function contract: it takes agent and data contexts and returns a
    /// record array. Its signature text is generated from these properties.
    /// </summary>
    public class ForEachLoopPython : IHasPythonCode
    {
        public string PythonCode { get; set; }
        public DataType PythonCodeReturnType => DataType.RecordArray;
        public string PythonMethodName => "foreach_data";

        public string PythonMethodSignature
        {
            // Regenerated on every read, so it always reflects the current name, arguments and
            // return type.
            get => new PythonMethodSignature(this).GetSignature();
        }

        public string ReturnVariable { get; set; }
        public string[] Arguments => ["agent_context : AiAgentContext", "data_context : AiDataContext"];
        public string Name { get; set; }
    }

    /// <summary>
    /// Describes the while_loop function contract: it takes the same two contexts and returns a
    /// Boolean that decides whether the loop continues.
    /// </summary>
    public class WhileLoopPython : IHasPythonCode
    {
        public string PythonCode { get; set; }
        public DataType PythonCodeReturnType => DataType.Boolean;
        public string PythonMethodName => "while_loop";

        public string PythonMethodSignature
        {
            get => new PythonMethodSignature(this).GetSignature();
        }
        public string ReturnVariable { get; set; }
        public string[] Arguments => ["agent_context : AiAgentContext", "data_context : AiDataContext"];

        public string Name { get; set; }
    }
}
