/*
 * Wizard page hosting the editor for choosing the MongoDB keys used for sorting, relying entirely
 * on the base page.
 */
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.NoSql;
using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MongoDb", Title = "MongoDb Options", Tooltip = "Pick MongoDb Keys To Sort")]
    public class WizardPageMongoSortWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(
            MongoDbSortEditorControlWPF);
    }
}
