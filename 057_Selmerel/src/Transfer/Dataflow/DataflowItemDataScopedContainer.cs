using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow
{
	/// <summary>
	/// children items are transformations that are scoped to a particular part of the tree
	/// </summary>
	[FlowTemplateName("ScopedTransformationPassthru")]
	public class DataflowItemDataScopedContainer : DataflowItemDataWithDualMeta, IRequiresOrderedInput, IAnchorsToTopInbound
	{
		/// <summary>
		/// Separator between a base action name and a passthru id, e.g. "Orders___3".
		/// </summary>
		public const string STR_ThreeUs = "___";
		public List<ScopedTransformation> TreeNodeTransformations = new List<ScopedTransformation>();

		public DataflowItemDataScopedContainer()
		{
		}

		internal DataflowItemDataScopedContainer(FlowDocumentItemAction setAction, List<ScopedTransformation> tnts, int passthruId)
		{
			Name = BuildName(setAction.Name, passthruId);
			TreeNodeTransformations = tnts;
		}

		public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SetTransformation;


		/// <summary>
		/// most recent transformation output object
		/// </summary>
		[XmlIgnore]
		public override IMetaObject OutboundMeta
		{ get { return OutboundPassthruMeta; } }

		[XmlIgnore]
		public override IMetaObject InboundMeta
		{ get { return OutboundPassthruMeta; } }

		public override IMetaObject DisplayMeta
		{ get { return OutboundMeta; } }


		/// <summary>
		/// incoming avro from json and XML extractor
		/// </summary>
		public MetaObject OutboundPassthruMeta { get; set; }

		public MetaObject InboundPassthruMeta { get; set; }

		private string BuildName(string prevName, int id)
		{
			// Any existing suffix is replaced rather than added to: "Orders___1" with id 3 becomes
			// "Orders___3", not "Orders___1___3".
			var pos = prevName.IndexOf(STR_ThreeUs, JaldaLinContext.Comparers.CaseSensitiveStringComparison);
			if (pos >= 0)
				return prevName.Substring(0, pos) + STR_ThreeUs + id;
			return prevName + STR_ThreeUs + id;
		}

		internal static string GetDisplayName(string path)
		{
			var s = path.GetFirstNode('.');
			var pos = s.IndexOf(STR_ThreeUs, JaldaLinContext.Comparers.CaseSensitiveStringComparison);
			// The check is pos > 0, so a first node that starts with "___" keeps its full text.
			if (pos > 0)
				s = s.Substring(0, pos);
			if (path.GetNodeCount('.') > 1)
				s += "." + path.RemoveFirstNode('.');

			return s;
		}

		/// <summary>
		/// Applies Template meta to a particular part of incoming meta.  That meta can be passed to a new result set, with inbound meta replaced out.
		/// </summary>
		public void SetMeta(MetaObject meta)
		{
			// OutboundPassthruMeta is derived from the inbound meta, so this method must be called
			// again whenever that meta changes.
			InboundPassthruMeta = meta;
			OutboundPassthruMeta = BuildOutputLayout();
		}

		private MetaObject BuildOutputLayout()
		{
			MetaObject newOut = MetaObjectBuilder.Build(InboundPassthruMeta, Name);
			foreach (var item in TreeNodeTransformations)
			{
				item.BuildMeta(newOut);
			}
			return newOut;
		}

		public string GetPassthruPath(string path)
		{
			foreach (var item in TreeNodeTransformations)
			{
				// Plain StartsWith prefix match; the first transformation whose action name
				// prefixes the path wins.
				if (path.StartsWith(item.Action.Name))
					return item.GetPassthruPath(path);
			}
			return null; //this can happen on mapping initialization
		}

		public override IProcessor CreateProcessor(DataflowRuntimeContext context)
		{
			return new ScopedTransformationPassthruProcessor(this, context);
		}


		public InputOrderType InputOrder => InputOrderType.MaintainPriorStepSequence;
		public KeyComparer[] GetComparers()
		{
			return null;
		}
	}
}
