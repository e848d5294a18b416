/*
 * Describes a SQL query source template. Its four editor pages run from database info and shared
 * connection, through the query text and the query options, to the layout editor last.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateSourceSqlQuery : DataflowTemplateSource
	{
		public DataflowTemplateSourceSqlQuery()
		{
			Name = "SQLQuerySource";
			Descriptor = Localizable.FlowTemplates.SQLQuerySource;
			Image = IconManager.GetImage("sql");
		}

		public override Type[] GetEditorPages()
		{
			return new Type[]
			{
				typeof(WizardpageDataflowDbInfoAndSharedConnectionWPF), typeof (WizardPageSqlQuerySourceWPF),
				typeof(WizardPageSqlQuerySourceOptionsWPF), typeof(WizardPageLayoutEditorWPF)
			};
		}
	}
}
