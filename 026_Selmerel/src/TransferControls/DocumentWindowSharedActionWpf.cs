/*
 * Document window for shared action files. It sets the file type, the MRU tag and the icon, builds
 * the toolbar from the dataflow view outside design mode, and persists through
 * SharedActionPersister.
 */
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.IDE;

namespace Selmerel.TransferControls;

public class DocumentWindowSharedActionWpf : DocumentWindowDataflowBaseWpf
{
	public DocumentWindowSharedActionWpf(IDocumentWindow holder)
		: base(holder)
	{
		FileType = Localization.Localizable.DocDesc.SharedAction.DocWinStr;
		FileTypes = [Selmerel.Core.FileType.SharedActionsFile];
		MruTag = "&Shared Action";
		ImageSource = WindowsControls.IconManager.GetImage(Localization.Localizable.Images.SharedAction);

		if (!DesignMode)
		{
			BuildToolbar(DiagramViewDataflow);
		}
	}

	protected override IObjectPersister CreatePersister()
	{
		return new SharedActionPersister();
	}
}
