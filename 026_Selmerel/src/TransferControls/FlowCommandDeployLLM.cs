/*
 * Command shown and offered only for actions whose item data is an LLM fine-tune step. Without a
 * selected action Perform returns at once; otherwise it sets the document archive, then either
 * clones a dataflow document by XML serialization or puts the action into a new dataflow document.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public class FlowCommandDeployLLM : FlowCommandBase
{
    public FlowCommandDeployLLM()
    {
        Descriptor = Localizable.Commands.DeployLLM;
    }

    public override bool PopupEnabled => SelectedAction?.ItemData is DataflowItemDataLLMFinetune;
	public override bool Visible => SelectedAction?.ItemData is DataflowItemDataLLMFinetune;

	protected override void Perform()
    {
        if (SelectedAction == null)
        {
            return;
        }

        // Only TransferException is caught and shown here; any other exception passes to the
        // caller.
        try
        {
            SetDocumentArchive();

            if (Document is DataflowDocument dataflowDocument)
            {
                XmlConverter.CloneWithXmlSerialization(dataflowDocument, false);
            }
            else
            {
                var updatedDocument = new DataflowDocument();
                updatedDocument.Actions.Add(SelectedAction);
            }

        }
        catch (TransferException te)
        {
            InfoBoxWPF.ShowError(te);
        }
    }
}
