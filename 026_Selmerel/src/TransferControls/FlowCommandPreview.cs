/*
 * Preview command named PreviewActionItem that uses the first-record preview type of
 * FlowCommandPreviewBase.
 */
using Selmerel.Localization;

using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public class FlowCommandPreview : FlowCommandPreviewBase
{
	public FlowCommandPreview()
	{
		Name = "PreviewActionItem";
		Descriptor = Localizable.Commands.FlowCommandPreview;
	}

	protected override Core.DataPreviewType PreviewType => Core.DataPreviewType.FirstRecord;
}
