/*
 * Item data for the "InformationVault" flow template of the context type, holding two database
 * infos, builder options and the selected fact entities and hubs. Setting AdmInfo also sets
 * DataModel from its model info, and throws InvalidOperationException when the value, its model
 * info or its data model is null. Properties marked XmlIgnore are not serialized.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	[FlowTemplateName("InformationVault")]
	public class DataModelItemDataInformationVaultWizard : DataflowItemDataBase
	{
		public override FlowActionTemplateType TemplateType { get; } = FlowActionTemplateType.Context;
		public DatabaseInfo DbInfo { get; set; }

		private DatabaseInfo _admInfo;

		public DatabaseInfo AdmInfo
		{
			get => _admInfo;
			set
			{
				_admInfo = value;
				DataModel = (DbDataModel) AdmInfo?.GetModelInfo()?.DataModel ?? throw new InvalidOperationException();
			}
		}

		[XmlIgnore] public DbDataModel DataModel { get; set; }
		public InformationVaultBuilderOptions Options { get; set; } = new InformationVaultBuilderOptions();

		[XmlIgnore] public List<DbMetaObject> SelectedEntitiesAsFacts { get; set; } = new List<DbMetaObject>();

		[XmlIgnore] public List<HubsToDenormalizeSelection> HubsToDenormalize { get; set; } =
			new List<HubsToDenormalizeSelection>();
	}
}
