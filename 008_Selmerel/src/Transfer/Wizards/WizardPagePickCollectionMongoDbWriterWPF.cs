/*
 * Wizard page for picking the destination MongoDB collection. It may advance only when the base
 * page allows it and a non-blank collection name is set.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.NoSql;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MongoDb", Title = "MongoDb Pick Collection", Tooltip = "MongoDb Pick Collection")]
    public class WizardPagePickCollectionMongoDbWriterWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(
            MongoDbWriterPickCollectionEditorControlWPF);

        public override bool CanMoveNext
        {
            get
            {
                // The base check runs first, so its own validation and messages take precedence.
                if (!base.CanMoveNext)
                {
                    return false;
                }

                // The direct cast requires ItemData to be a MongoDB destination. A name of only
                // whitespace counts as no selection.
                if (string.IsNullOrWhiteSpace(((DataflowItemDataDestinationMongoDb)ItemData).MongoCollectionName))
                {
                    InfoBoxWPF.ShowError(Messages.MongoCollectionMustBeSelected.Text);
                    return false;
                }

                return true;
            }
        }
    }
}
