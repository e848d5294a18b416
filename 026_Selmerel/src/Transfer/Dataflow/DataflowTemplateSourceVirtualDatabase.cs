/*
 * Declares the virtual database source template and adds two context commands, one to edit the
 * data model and one to preview SQL. Its editor runs four pages in order: connection, table pick,
 * layout, then the where clause.
 */
using System;
using Selmerel.Transfer.Wizards;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateSourceVirtualDatabase : DataflowTemplateSource
	{
		public DataflowTemplateSourceVirtualDatabase()
		{
			Name = "VirtualDatabaseSource";
			Descriptor = Localizable.FlowTemplates.VirtualDatabaseSource;
			Image = IconManager.GetImage("DataModelPage");

			ContextCommandTypes.AddRange(new ICommand[]
			{
				new FlowCommandEditDataModel(), new FlowCommandPreviewSQL()
			});
		}

		public override Type[] GetEditorPages()
		{
			return new[]
			{
				typeof(WizardPageVirtualDatabaseConnection),
				typeof(WizardPageDataFlowPickTableSourceWPF),
				typeof(WizardPageLayoutEditorWPF),
				typeof(WizardPageWhereClauseWPF)
			};
		}
	}
}
