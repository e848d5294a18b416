/*
 * A meta-tree command that deletes the selected object node through Tree.DeleteObject and is
 * offered only for non-root object nodes whose parent is not read-only.
 */
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls.DataTransfer.Wizards;

public class MetaTreeCommandDeleteMeta1WPF : MetaTreeCommandBaseWPF
{
	public MetaTreeCommandDeleteMeta1WPF()
	{
		Descriptor = Localizable.Commands.MetaTreeCommandDeleteMeta;
		var img = IconManager.GetImage(Localizable.Images.RuleObject16, Core.ImageMode.DisableAsync);
		MenuImage = ToolbarImage = img;
	}

	public override bool Enabled
	{
		get
		{
			return IsObjectSelected && Tree?.SelectedNode?.ParentNode != null && !IsParentReadOnly();
		}
	}

	/// <summary>
	/// Only a parent ObjectNode whose Meta is a BaseLayout can block deletion; any other parent
	/// counts as writable.
	/// </summary>
	public bool IsParentReadOnly()
	{
      if (Tree?.SelectedNode?.ParentNode is ObjectNode parent && parent.Meta is Transfer.BaseLayout baseLayout)
        {
			return baseLayout.IsReadOnly;
        }

        return false;
    }

	protected override void Perform()
	{
		Tree.DeleteObject();
    }
}
