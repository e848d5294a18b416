/*
 * Defines the SQL script workflow template. Its first page sets the database and shared
 * connection, and its second page takes the SQL.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateRunSql : WorkflowActionTemplateBase
    {
        public WorkflowActionTemplateRunSql()
        {
            Name = "SQLScript";
            Descriptor = Localizable.FlowTemplates.SQLScript;
            Image = IconManager.GetImage(nameof(Localizable.Images.RunSQLFile));
        }

        public override Type[] GetEditorPages()
        {
            // The connection page comes first, before the script page.
            return new[]
            {
                typeof(WizardpageDataflowDbInfoAndSharedConnectionWPF),
                typeof(WizardPageRunSqlWPF)
            };
        }
    }
}
