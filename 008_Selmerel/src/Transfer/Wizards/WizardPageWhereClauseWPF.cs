/*
 * Wizard page for entering an SQL where clause that filters source table data; it only supplies
 * the editor control type.
 */
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.SQL_Query;
using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(Title = "Where Clause", ImageName = "WhereClausePage", Tooltip = "Specify the SQL where clause to filter source table data.")]
    public class WizardPageWhereClauseWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(PageFileWhereClauseWPF);
    }
}
