/*
 * Defines the SQL file workflow template. It shares the database and shared connection page with
 * the SQL script template, followed by its own SQL file page.
 */
using System;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowActionTemplateRunSqlFile : WorkflowActionTemplateBase
    {
        public WorkflowActionTemplateRunSqlFile()
        {
            Name = "SQLFile";
            Descriptor = Localizable.FlowTemplates.SQLFile;
            Image = IconManager.GetImage("sql");
        }

        public override Type[] GetEditorPages()
        {
            // The connection page comes first, then the file page.
            return new[]
            {
                typeof(WizardpageDataflowDbInfoAndSharedConnectionWPF),
                typeof(WizardPageRunSqlFileWPF)
            };
        }
    }
}
