/*
 * Holds the settings of a Dynamics GP destination step: document name, action, schema source and
 * transaction options, defaulting to creating an RMCustomerMasterType document. Its three metadata
 * properties are each computed once through DynGpManager and then cached in private fields, so
 * changing Document, Action or the schema settings afterwards does not refresh them.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System;

namespace Selmerel.DynamicsGp
{
	[FlowTemplateName("DynGpDest")]
	public class DataflowItemDataDynGp : DataflowItemDataWithLayout
	{
		public DataflowItemDataDynGp()
		{
			Document = "RMCustomerMasterType";
			Action = DynGpAction.Create;
		}

		public override IMetaObject InboundMeta => _InboundMeta ??= DynGpManager.GetInboundMeta(this);
		public override IMetaObject OutboundMeta => _OutboundMeta ??= DynGpManager.GetOutboundMeta(this);
		public override IMetaObject DisplayMeta => _DisplayMeta ??= DynGpManager.GetDisplayMeta(this);
		public DynGpAction Action { get; set; }
		public string Document { get; set; }
		public FilePath SchemaFilePath { get; set; } = new();
		public bool UseTransaction { get; set; } = false;
		public bool RollbackOnError { get; set; } = false;
		public RecordLayout InputRecordLayout { get; set; }
		public DynGpSchemaUsage SchemaUsage { get; set; }

		#region Fields
		private IMetaObject _DisplayMeta;
		private IMetaObject _InboundMeta;
		private IMetaObject _OutboundMeta;
		#endregion
	}
}
