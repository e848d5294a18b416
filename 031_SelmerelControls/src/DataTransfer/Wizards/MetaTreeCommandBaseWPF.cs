/*
 * An abstract base for meta-tree commands: it sets the MetaTree category and a default transfer
 * icon that subclasses replace, holds the tree and the layout editor they act on, and makes the
 * popup follow Enabled.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.Controls.DataTransfer.Wizards;

public abstract class MetaTreeCommandBaseWPF : CommandBaseWPF
{
	public MetaTreeCommandBaseWPF()
	{
		Category = "MetaTree";
		var img = IconManager.GetImage(Images.Transfer16);
		MenuImage = ToolbarImage = img;
    }

	public BaseControls.MetaObjectTreeWPF Tree { get; set; }

	public LayoutEditorControlWPF MetaObjectBuilderControl { get; set; }

	public IMetaObject SelectedMeta { get; set; }

	/// <summary>
	/// False when Tree is null or when the selected node is not an ObjectNode.
	/// </summary>
	public bool IsObjectSelected => Tree is { SelectedNode: BaseControls.ObjectNode };

	public override bool PopupEnabled => Enabled;
}
