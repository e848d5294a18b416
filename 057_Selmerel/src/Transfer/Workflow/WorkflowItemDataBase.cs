/*
 * Shared base for workflow actions. It records the inbound and outbound value types, lazily builds
 * and caches outbound metadata using the item's Name, and builds output objects from either
 * monitoring info or an error. Renaming clears that cache, and derived classes must supply a task
 * processor.
 */
using Selmerel.Core;
using System;
using System.ComponentModel;
using System.Text;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Workflow
{
	public abstract class WorkflowItemDataBase : FlowItemDataBuiltIn, IFlowItemDataWithTypes, IFlowItemDataWithAnyMeta, ICreatesTaskProcessor, IWorkflowItemData, ICreatesProcessor
	{
		[Browsable(false)]
		[XmlIgnore]
		public Type InboundType { get; set; }

		/// <summary>
		/// Usage of inbound map.
		/// </summary>
		/// <param name="objectPath">Actual inbound mapping field.</param>
		public virtual MetaUsage GetPathUsage(string objectPath)
		{
			return FlowItemDataExtensionMethods.GetPathUsage(this, objectPath);
		}

		[Browsable(false)]
		[XmlIgnore]
		public Type OutboundType { get; set; } = typeof(WorkflowOutboundBase);

		[Browsable(false)]
		public virtual IMetaObject OutboundMeta
		{
			get
			{
				// A null OutboundType returns null without caching. Otherwise the first lookup is
				// stored and reused until OnRenamed clears it.
				return OutboundType == null
					? null
					: _OutboundMeta ?? (_OutboundMeta =
						NetMetaCache
							.GetMeta(OutboundType,
								Name)); //Use NetMetaCache instead of NetMetaObject to avoid long loading time
			}
		}

		private NetMetaObject _OutboundMeta;

		public virtual object CreateOutput(ITaskMonitoringInfo info)
		{
			return new WorkflowOutboundBase(info);
		}

		public object CreateOutput(ErrorInfo errorInfo)
		{
			// When there is no outbound metadata, an error produces no output object.
			if (OutboundMeta == null)
				return null;
			var lorlaviaObject = new WorkflowOutboundBase(errorInfo);
			var meta = (NetMetaObject)OutboundMeta;
			return meta.ToLorlavia(lorlaviaObject);
		}

		public override void AppendDescriptor(StringBuilder sb)
		{
			sb.AppendLine($"Workflow Action type: {TemplateType}");
		}

		protected override void OnRenamed(string oldName, string newName)
		{
			base.OnRenamed(oldName, newName);
			// The cached meta was fetched with the old Name, so it is dropped and rebuilt from the
			// new name on the next read.
			_OutboundMeta = null;
		}

		public virtual IProcessor CreateProcessor(DataflowRuntimeContext context) => new WorkflowToRtProcessor(context);

		public override void Verify(string name, FlowDocumentVerifier verifier)
		{
		}

		public abstract ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context);

		public override FlowActionTemplateType TemplateType => FlowActionTemplateType.WorkflowAction;
	}
}
