/*
 * Preview command shown and offered only for R script actions, with a first-record preview type;
 * its other behaviour comes from FlowCommandPreviewBase.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public class FlowCommandFillOutputHeadersMenu : FlowCommandPreviewBase
{
	public FlowCommandFillOutputHeadersMenu()
	{
		Descriptor = Localizable.Commands.FlowCommandFillOutputHeaders;
	}

	public override bool PopupEnabled => SelectedAction?.ItemData is DataflowItemDataRScript;
	public override bool Visible => SelectedAction?.ItemData is DataflowItemDataRScript;
	protected override Selmerel.Core.DataPreviewType PreviewType => Selmerel.Core.DataPreviewType.FirstRecord;
}
