/*
 * Implements nodes that pause a flow for user input and a node that sends output to the user.
 * UserInputProcessor creates a completion source, signals the job, notifies listeners, sends a
 * waiting message and enqueues itself. It then waits until AcceptUserInput stores the message as
 * node state and completes the wait. The multi-field variant revisits itself, handing each answer
 * to an AiMultiFieldCollector, and follows its first outgoing link once the collector reports
 * completion. The output node runs its Python code to fill a template, then stores and sends the
 * resolved text as a message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;
using Selmerel.DataTransfer.AIFeatures.AiAgent;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using Selmerel.Core.AI.Tools;
using Betalgo.Ranul.OpenAI;
using Microsoft.Extensions.Logging.Abstractions;
using GemBox.Spreadsheet;
using Python.Runtime;
using DataRecord = Selmerel.Transfer.RecordObject;
using Exception = System.Exception;
using RecordCollection = System.Collections.Generic.IEnumerable<Selmerel.Transfer.RecordObject>;
using System.Net.Http;
using System.Text.Json;

namespace Selmerel.Transfer.AiAgent
{
	/// <summary>
	/// Multi-field user input node that collects various types of fields from user
	/// </summary>
	[FlowTemplateName("AiMultiFieldInput")]
	public class AiFlowItemDataMultiFieldUserInput : AiFlowItemDataUserInput
	{
		public AiFlowItemDataMultiFieldUserInput() { }
		public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;
		public override bool AllowInboundLinks => true;

		/// <summary>
		/// Does nothing, so this node keeps its own layout. The base would replace it with one
		/// built from the message type.
		/// </summary>
		protected override void PopulateStateIfEmpty()
		{
			
		}

		internal override IAiAgentNodeProcessor CreateProcessor(AiProcessContext context, string nodeName)
		{
			return new MultiFieldUserInputProcessor(context, context.GetNode(nodeName));
		}
	}

	internal class MultiFieldUserInputProcessor : UserInputProcessor, IProvidesSuccessors, IHasParallelFlag
	{
		private AiMultiFieldCollector _inputCollector;
		private CDataObject CurrentState { get; set; }

		public MultiFieldUserInputProcessor(AiProcessContext context, AiAgentNode node) : base(context, node)
		{
			// Starts with an empty state object shaped by the node's state layout.
			CurrentState = new CDataObject(Node.ItemData.StateLayout);
		}

		protected override async Task ProcessNode(AiAgentSession session, AiAgentNode previousNode, object additionalData = null)
		{
			// Prefers the state already saved under this node's name, falling back to an empty
			// object.
			var state = session.Context.State?.UnderlyingObject;
			if (state != null)
			{
				CurrentState = state.GetReferenced(Node.Name) as CDataObject ?? new CDataObject(Node.ItemData.StateLayout);
			}

			// Created on the first visit and reused across later visits, so it keeps its progress
			// between inputs.
			_inputCollector ??= new AiMultiFieldCollector(Node, session, CurrentState);
			// The base call suspends until a user message arrives. Only then does the collector
			// process the iteration and its result become node state.
			await base.ProcessNode(session, previousNode, additionalData);
			
			session.SetNodeState(await _inputCollector.ProcessIteration(session), Node.Name);

			
		}

		/// <summary>
		/// Unlike the base, this does not turn the message into node state. It only resumes the
		/// suspended ProcessNode.
		/// </summary>
		public override Task AcceptUserInput(AiAgentSession session, AiAgentMessage message)
		{
			_tcs?.SetResult(message);

			return Task.CompletedTask;
		}

		public IEnumerable<string> GetSuccessors(AiAgentContext context)
		{

			// While the collector is incomplete the node routes to itself, so the flow waits for
			// the next input.
			if (_inputCollector?.IsComplete ?? false)
			{
				// First throws if there are no outgoing links, so the exception below is reached
				// only when the first link has no end.
				var successorNode = Node.OutgoingLinks.First().End;
				if (successorNode != null)
				{
					return [successorNode.Name];	
				}

				throw new Exception("No outgoing links found " + Node.Name);
			}

			return new[] { Node.Name };
		}

		public bool IsParallel => false;
	}

	/// <summary>
	/// Atomic user input field node to collect simple user input
	/// </summary>
	[FlowTemplateName("AiUserInput")]
	public class AiFlowItemDataUserInput : AiFlowItemDataEvent
	{
		/// <summary>
		/// Filled by PopulateStateIfEmpty. AcceptUserInput uses it to convert the incoming message
		/// into a state object.
		/// </summary>
		internal NetMetaObject netMeta { get; set; }

		protected override void PopulateStateIfEmpty()
		{
			netMeta = NetMetaCache.GetMeta(typeof(AiAgentMessage), Name);
			Layout = new RecordLayout(netMeta)
			{
				IsReadOnly = true
			};
		}

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;
		public override bool AllowInboundLinks => true;
		internal override IAiAgentNodeProcessor CreateProcessor(AiProcessContext context, string nodeName)
		{
			return new UserInputProcessor(context, context.GetNode(nodeName));
		}

		public override void VerifyIncomingLinks(FlowDocumentItemLink[] incomingLinks, FlowDocumentVerifier verifier)
		{
		}
	}

	internal class UserInputProcessor : AiAgentNodeProcessor, IAiAcceptsUserInput
	{
		protected TaskCompletionSource<AiAgentMessage> _tcs;
		
		public UserInputProcessor(AiProcessContext context, AiAgentNode node) : base(context, node)
		{
		}

		private AiFlowItemDataUserInput itemData => (AiFlowItemDataUserInput)Node.ItemData;

		protected override async Task ProcessNode(AiAgentSession session, AiAgentNode previousNode, object additionalData = null)
		{
			// A new completion source per visit, so each wait is released only by the next
			// accepted input.
			_tcs = new TaskCompletionSource<AiAgentMessage>();
			// TrySetResult, so a job signal that has already been set does not throw.
			session.AiFlowProcess?.Job.TaskCompletionSourceObject?.TrySetResult(true);
			await session.Listeners.OnWaitingForInput(session, Node.Name);
			
			await session.SendOutputMessage(
					"Waiting for input",
					MessageSource.Agent,
					Node.Name,
					null,
					AiMessageType.WaitingForInput);

			if (session.AiFlowProcess != null)
			{
				// Registers this node as waiting, after listeners are notified and the waiting
				// message is sent.
				await session.AiFlowProcess.EnqueueWaitingNode(Node);
			}

			// Suspends the node until AcceptUserInput completes this task.
			await _tcs.Task;
		}

		public virtual Task AcceptUserInput(AiAgentSession session, AiAgentMessage message)
		{
			// Converts the message through the node's metadata into a CDataObject, which becomes
			// this node's state.
			var returnValue = (CDataObject)itemData.netMeta.ToLorlavia(message);
			session.SetNodeState(returnValue, Node.Name);
			_tcs?.SetResult(message);
			return Task.CompletedTask;
		}
	}
	
	[FlowTemplateName("AiUserOutput")]
	public class AiFlowItemDataUserOutput : AiFlowItemDataPython
	{
		internal NetMetaObject netMeta;

		/// <summary>
		/// Builds a read-only layout from the message type's metadata and fills in the default
		/// template and Python code.
		/// </summary>
		public AiFlowItemDataUserOutput()
		{
            netMeta = NetMetaCache.GetMeta(typeof(AiAgentMessage), Name);
            Layout = new RecordLayout(netMeta)
            {
                IsReadOnly = true
            };

            Template.Text = DefaultTemplateText;
            PythonCode = DefaultPythonCode;

        }

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;
        public override bool AllowOutboundLinks => true;
		
		internal override IAiAgentNodeProcessor CreateProcessor(AiProcessContext context, string nodeName)
		{
			return new AiUserOutputProcessorWith(context, context.GetNode(nodeName));
		}

        public override string PythonMethodName => "build_message";
        public override DataType PythonCodeReturnType => DataType.TemplateParams;
        /// <summary>
        /// The default Python code returns TemplateParams holding OutputMessage, which the default
        /// template inserts by that name.
        /// </summary>
        public override string DefaultPythonCode => "def build_message(agent_context : AiAgentContext, data_context : AiDataContext) -> TemplateParams :  \r\n\r\n    OutputMessage = \"<Enter your output message here>\" \r\n\r\n    return TemplateParams(OutputMessage) ";
        public override string DefaultTemplateText => "Agent Output: \r\n\r\n{OutputMessage} ";
    }

    internal class AiUserOutputProcessorWith : AiAgentProcessorWithTextTemplate
    {
        public AiUserOutputProcessorWith(AiProcessContext context, AiAgentNode node) : base(context, node)
        {
        }

        AiFlowItemDataUserOutput itemData =>(AiFlowItemDataUserOutput)Node.ItemData;

        /// <summary>
        /// The resolved template text becomes the message. It is stored as node state before it is
        /// sent.
        /// </summary>
        protected override async Task ProcessPrompt(AiAgentSession session, AiTemplate resolved)
        {
            var message = session.BuildOutputMessage(resolved.ResolvedText, MessageSource.Prompt, Node.Name);
            var returnValue = (CDataObject)itemData.netMeta.ToLorlavia(message);
            session.SetNodeState(returnValue, Node.Name);
            await session.SendOutputMessage(message);
        }
    }
}
