/*
 * Document window for real-time dataflow files. The constructor creates the real-time diagram view
 * first, because the toolbar built later reads that view through a cast. Opening a file installs a
 * fresh RDataflowDocument before base.Open loads into it, and adds the path to the recent-files
 * list only on success. When the current instance changes, invalid maps are removed before the
 * base handler runs.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public class DocumentWindowRDataflowWpf : DocumentWindowDataflowBaseWpf,
	ISupportsPushdown,
	ISupportsVerify
{
	/// <summary>
	/// The as cast returns null if DiagramView is not a DiagramViewRtFlowWpf.
	/// InitializeDiagramControl must therefore run before this is used.
	/// </summary>
	protected DiagramViewRtFlowWpf DiagramViewRDataflow => DiagramView as DiagramViewRtFlowWpf;

	public DocumentWindowRDataflowWpf(IDocumentWindow holder)
		: base(holder)
	{
		// Must run before BuildToolbar below, which reads DiagramViewRDataflow.
		InitializeDiagramControl();

		FileType = Localizable.DocDesc.RealTimeDataflow.DocWinStr;
		FileTypes = [Selmerel.Core.FileType.RdataflowFile];

		MruTag = Localization.Localizable.Mru.RestApi;
		ImageSource = WindowsControls.IconManager.GetImage(Localizable.Images.Apiflow);

		if (!DesignMode)
		{
			BuildToolbar(DiagramViewRDataflow);
		}
	}

	/// <summary>
	/// A new empty RDataflowDocument is set as CurrentInstance before loading. If base.Open returns
	/// false, that instance stays and the MRU list is left unchanged.
	/// </summary>
	public override bool Open(string filePath, IFileContext context = null)
	{
		CurrentInstance = new RDataflowDocument();
		var retValue = base.Open(filePath, context);

		if (retValue)
		{
			AddToMruList(filePath);
		}

		return retValue;
	}

	public override async Task<bool> OpenAsync(string filePath, IFileContext context = null)
	{
		CurrentInstance = new RDataflowDocument();
		var retValue = base.Open(filePath, context);

		if (retValue)
		{
			AddToMruList(filePath);
		}

		return retValue;
	}

	protected override IObjectPersister CreatePersister()
	{
		return new RDataflowPersister();
	}

	protected override void AttachCommonCommands()
	{
		base.AttachCommonCommands();
		// Adds the run-settings and run-API-flow commands to those attached by the base window.
		AttachCommand(
			"Wizard.RunSetting",
			"Apiflow.RunApiFlow"
		);
	}

	protected override DiagramToolbarBuilder GetToolbarBuilder()
	{
		return new RDataflowToolbarBuilder();
	}

	/// <summary>
	/// The as cast skips cleanup when the instance is null or some other type. Cleanup happens
	/// before base handling, so the base sees the document with invalid maps already removed.
	/// </summary>
	protected override void OnCurrentInstanceChanged()
	{
		(CurrentInstance as RDataflowDocument)?.RemoveInvalidMaps();

		base.OnCurrentInstanceChanged();
	}

	private void InitializeDiagramControl()
	{
		DiagramView = new DiagramViewRtFlowWpf();
	}
}
