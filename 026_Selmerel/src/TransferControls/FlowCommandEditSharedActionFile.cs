/*
 * Opens the selected shared action's file, by its UNC path, in the client's data viewer, with a
 * document context tied to the current document. It is enabled and offered only for shared actions
 * that are not catalog shared actions.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public class FlowCommandEditSharedActionFile : FlowCommandBase
{
	public FlowCommandEditSharedActionFile()
	{
		Descriptor = Localizable.Commands.FlowCommandEditSharedActionFile;
	}

	public override bool PopupEnabled =>
		SelectedAction is { IsSharedItem: true }
		&& !IsCatalogSharedAction();
	
	public override bool Enabled => 
		SelectedAction is { IsSharedItem: true }
		&& !IsCatalogSharedAction();

	protected override void Perform()
	{
		JaldaLinContext.Client.DataViewer.OpenFile(SelectedAction.SharedItemPath.UncPath, new FlowDocumentContext(Document, string.Empty));
	}
}
