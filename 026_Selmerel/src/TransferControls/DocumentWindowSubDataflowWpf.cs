/*
 * Document window for subflow files. It sets the file metadata and icon, builds the dataflow
 * toolbar outside design mode, and loads and saves through SubDataflowPersister.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public class DocumentWindowSubDataflowWpf : DocumentWindowDataflowBaseWpf, ISupportsVerify
{
	public DocumentWindowSubDataflowWpf(IDocumentWindow holder)
		: base(holder)
	{
		FileType = Localizable.DocDesc.Subflow.DocWinStr;
		FileTypes = [Selmerel.Core.FileType.SubflowFile];
		MruTag = "Dataflow";
		ImageSource = WindowsControls.IconManager.GetImage(Localizable.Images.Subflow16);

		if (!DesignMode)
		{
			BuildToolbar(DiagramViewDataflow);
		}
	}

	protected override IObjectPersister CreatePersister()
	{
		return new SubDataflowPersister();
	}

	protected override DiagramToolbarBuilder GetToolbarBuilder()
	{
		return new DataflowToolbarBuilder();
	}
}
