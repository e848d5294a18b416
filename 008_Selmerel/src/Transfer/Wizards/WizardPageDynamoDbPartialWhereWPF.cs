/*
 * Wizard page that hosts the PartiQL where-clause editor used to filter DynamoDB source table
 * data, relying entirely on base page behaviour.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.Source_and_Destination;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(Title = "Where Clause", ImageName = "WhereClausePage", Tooltip = "Specify the PartiQL where clause to filter source table data.")]
    public class WizardPageDynamoDbPartialWhereWPF : WizardPageFlowBaseWPF
    {
        /// <summary>
        /// No CanMoveNext override, so moving on is decided by the base page alone.
        /// </summary>
        protected override Type EditorControlType => typeof(PageFileDynamodDbPartiqlWhereWPF);
    }
}
