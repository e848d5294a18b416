/*
 * Moves the selected actions of a dataflow document into a new subflow file. Perform gathers the
 * selection as an Extract transaction and asks the document whether extraction is allowed, showing
 * its message if not. It then asks for a file path, has the document build the subflow and a
 * parent transaction, saves the subflow, and applies that transaction.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public class FlowCommandExtractSubflow : FlowCommandBase
{
	public FlowCommandExtractSubflow()
	{
		Descriptor = Localizable.Commands.FlowCommandExtractSubflow;
	}

	public override bool PopupEnabled => Document is DataflowDocument && SelectedActions.Length != 0;

	protected override void Perform()
	{
		if (Document is not DataflowDocument document)
		{
			return;
		}

		FlowDocumentTransaction transaction = GetSelectedItems(TransactionActionType.Extract);
		(bool canExtract, string message) = document.CanExtractSubflow(transaction);

		if (!canExtract)
		{
			InfoBoxWPF.ShowMessage(message);
			return;
		}

		string filePath = GetFileToWrite(Localizable.Strings.SubflowFilePath, FileType.DataflowToSubDiagramStync_File, "SubflowExtraction");
		if (string.IsNullOrWhiteSpace(filePath))
		{
			return;
		}

		try
		{
			(SubDataflowDocument subflow, FlowDocumentTransaction parentTransaction) = document.ExtractSubflow(transaction, filePath);
			// The subflow is saved before ApplyChanges, so a failed save leaves the parent
			// document unchanged.
			subflow.Save(filePath);
			document.ApplyChanges(parentTransaction);
		}
		catch (Exception e)
		{
			InfoBoxInvoker.ShowError(Form, e);
		}
	}
}
