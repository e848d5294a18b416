/*
 * Wizard pages for run-program and run-SQL steps; each only names its editor control type for
 * WizardPageFlowBase and adds no checks of its own.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Run Program Properties", Tooltip = "Run Program Job Properties")]
    public class WizardPageRunProgram : WizardPageFlowBase
    {
        protected override Type EditorControlType
        {
            get
            {
                return typeof(RunProgramControl);
            }
        }
    }

    [PageProperties(ImageName = "MapPage", Title = "Run Sql Properties", Tooltip = "Run Sql Properties")]
    public class WizardPageRunSql : WizardPageFlowBase
    {
        protected override Type EditorControlType
        {
            get
            {
                return typeof(RunSqlStatementControl);
            }
        }
    }
}
