/*
 * Describes the SQLLookup map template. It shows a single tree, starts expanded and offers a
 * mark-detached context command.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateSqlStatementMap2 : DataflowTemplateMap
	{
		public DataflowTemplateSqlStatementMap2()
		{
			Name = "SQLLookup";
			Descriptor = Localizable.FlowTemplates.SQLLookup;
			Image = IconManager.GetImage("SQLStatementLookUp");
			IsDoubleTree = false;
			IsDefaultExpanded = true;
            ContextCommandTypes.Add(new FlowCommandMarkDetached());
        }

        public override Type[] GetEditorPages()
		{
			// The six pages run in order: connection, SQL statement and layout, then lookup
			// conditions, cache and options. All the lookup pages come after the layout page.
			return new Type[]
			{
				typeof(WizardpageDataflowDbInfoAndSharedConnectionWPF), typeof(WizardPageMapSqlStatementWPF),
				typeof(WizardPageLayoutEditorWPF),
                typeof(WizardPageLookupConditionsWPF), typeof(WizardPageLookupCacheWPF), typeof(WizardPageLookupOptionsWPF)
			};
		}
	}
}
