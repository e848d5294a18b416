/*
 * Defines the menu and toolbar commands for the meta-object tree and its layout editor. Each
 * command derives from a shared base that holds the tree, the layout editor control and the
 * selected meta object, all assigned from outside before use. The commands only compute Enabled or
 * Checked from that state and forward Perform to the tree or the control. Tree commands need an
 * ObjectNode to be selected. Layout commands read the control's capability flags, and the ones
 * that rewrite the layout ask for a yes/no confirmation first.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using static Selmerel.WindowsControls.ObjectTree;
using System.Threading.Tasks;
using System.Windows.Forms;
using Selmerel.Core;

namespace Selmerel.BaseControls.IDE
{
	/// <summary>
	/// Shared base that sets the "MetaTree" category and a default transfer icon; subclass
	/// constructors run after this one, so their image assignments replace that default.
	/// </summary>
	public abstract class MetaTreeCommandBase : CommandBase
	{
		public MetaTreeCommandBase()
		{
			Category = "MetaTree";
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Transfer16);
		}

		/// <summary>
		/// Not created here: commands that use the tree or the layout control need them assigned
		/// before Enabled or Perform runs.
		/// </summary>
		public MetaObjectTree Tree { get; set; }

		public LayoutEditorControl MetaObjectBuilderControl { get; set; }

		public IMetaObject SelectedMeta { get; set; }

		/// <summary>
		/// True only when a tree is attached and its selected node is an ObjectNode; no selection
		/// or any other node kind disables the tree commands.
		/// </summary>
		public bool IsObjectSelected
		{
			get { return Tree != null && Tree.SelectedNode != null && (Tree.SelectedNode is ObjectNode); }
		}

		/// <summary>
		/// Popup availability follows Enabled, so the popup and the toolbar report the same state.
		/// </summary>
		public override bool PopupEnabled => Enabled;
	}

	public class MetaTreeCommandAddReferenced : MetaTreeCommandBase
	{
		public MetaTreeCommandAddReferenced()
		{
			Descriptor = Localizable.Commands.MetaTreeCommandAddReferenced;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.RuleReferencedObject16, ImageMode.Add);
		}

		public override bool Enabled
		{
			get { return IsObjectSelected; }
		}

		protected override void Perform()
		{
			Tree.AddReferenced();
		}
	}

	public class MetaTreeCommandRenameObject : MetaTreeCommandBase
	{
		public MetaTreeCommandRenameObject()
		{
			Descriptor = Localizable.Commands.MetaTreeCommandRenameObject;
			// Clearing both images leaves this command without the default icon set by the base.
			ToolbarImage = MenuImage = null;
		}

		public override bool Enabled
		{
			get { return IsObjectSelected; }
		}

		protected override void Perform()
		{
			Tree.RenameSelectedNode();
		}
	}

	public class MetaTreeCommandAddChild : MetaTreeCommandBase
	{
		public MetaTreeCommandAddChild()
		{
			Descriptor = Localizable.Commands.MetaTreeCommandAddChild;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.RuleObjectCollection16, ImageMode.Add);
		}

		public override bool Enabled
		{
			get { return IsObjectSelected; }
		}

		protected override void Perform()
		{
			Tree.AddChild();
		}
	}

	public class MetaTreeCommandDeleteMeta1 : MetaTreeCommandBase
	{
		public MetaTreeCommandDeleteMeta1()
		{
			Descriptor = Localizable.Commands.MetaTreeCommandDeleteMeta;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.RuleObject16, ImageMode.InError);
		}

		public override bool Enabled
		{
			get
			{
				// Only the root node has no parent, so the root object can never be deleted
				// through this command.
				return IsObjectSelected && Tree.SelectedNode.Parent != null;
			}
		}

		protected override void Perform()
		{
			Tree.DeleteObject();
		}
	}

	public class MetaTreeCommandMoveElementUp : MetaTreeCommandBase
	{
		public MetaTreeCommandMoveElementUp()
		{
			Descriptor = Localizable.Commands.MetaTreeCommandMoveElementUp;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.UpArrow16);
		}

		public override bool Enabled
		{
			// Reads the layout control directly rather than the tree, so MetaObjectBuilderControl
			// must be set before this command's state is queried.
			get { return MetaObjectBuilderControl.CanMoveUp(); }
		}

		protected override void Perform()
		{
			MetaObjectBuilderControl.MoveFieldUp();
		}
	}

	public class MetaTreeCommandMoveElementDown : MetaTreeCommandBase
	{
		public MetaTreeCommandMoveElementDown()
		{
			Descriptor = Localizable.Commands.MetaTreeCommandMoveElementDown;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.DownArrow16);
		}

		public override bool Enabled
		{
			get { return MetaObjectBuilderControl.CanMoveDown(); }
		}

		protected override void Perform()
		{
			MetaObjectBuilderControl.MoveFieldDown();
		}
	}

	public class MetaTreeCommandToggleVisibility : MetaTreeCommandBase
	{
		public MetaTreeCommandToggleVisibility()
		{
			Descriptor = Localizable.Commands.MetaTreeCommandToggleVisibility;
			// IsCheckable makes the command show a check state, which comes from Checked.
			IsCheckable = true;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.RuleObject16);
		}

		public override bool Checked
		{
			// The check state is read live from the control, so it reflects TreeVisible however
			// that was last changed.
			get { return MetaObjectBuilderControl.TreeVisible; }
		}

		protected override void Perform()
		{
			// Flips the visibility; the new state shows up through Checked on the next query.
			MetaObjectBuilderControl.TreeVisible = !MetaObjectBuilderControl.TreeVisible;
		}
	}

	public class MetaTreeCommandRefreshLayout : MetaTreeCommandBase
	{
		public MetaTreeCommandRefreshLayout()
		{
			Name = "RefreshLayout";
			Descriptor = Localizable.Commands.MetaTreeCommandRefreshLayout;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Refresh16);
		}

		public override bool Enabled
		{
			get { return MetaObjectBuilderControl.CanRefreshLayout; }
		}

		protected override void Perform()
		{
			// Refreshing can discard layout edits, so it runs only after the user answers Yes.
			if (InfoBox.ShowYesNo(Localizable.Messages.YoumaylosesomeoftheChangesyoumadetothelayoutWouldyouliketoproceed.Text) == DialogResult.Yes)
			{
				MetaObjectBuilderControl.RefreshItemDataLayout();
			}
		}
	}

	public class MetaTreeCommandBuildLayoutFromSpec : MetaTreeCommandBase
	{
		public MetaTreeCommandBuildLayoutFromSpec()
		{
			Name = "MetaTreeCommandBuildLayoutFromSpec";
			Descriptor = Localizable.Commands.MetaTreeCommandBuildLayoutFromSpec;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.LayoutFromSpec16);
		}

		public override bool Enabled
		{
			get { return MetaObjectBuilderControl.CanBuildLayoutFromSpec; }
		}

		protected override void Perform()
		{
			if (InfoBox.ShowYesNo(Localizable.Messages.YoumaylosesomeoftheChangesyoumadetothelayoutWouldyouliketoproceed.Text) == DialogResult.Yes)
			{
				var layoutSpecBuilderDialog = new LayoutSpecBuilder
				{
					DesignerContext = MetaObjectBuilderControl.DesignerContext,
					ShowStartPositionIndexField = true,
					StartPosition = FormStartPosition.CenterParent
				};
				// One fresh LayoutSpecInfo is shared by the dialog and the item's layout, so
				// whatever the dialog writes is already on the layout when BuildLayout reads it;
				// the earlier spec is replaced before the dialog opens, even if it is later
				// cancelled.
				var layoutSpecInfo = new LayoutSpecInfo();
				layoutSpecBuilderDialog.LayoutSpecInfo = layoutSpecInfo;
				MetaObjectBuilderControl.ItemData.Layout.LayoutSpecInfo = layoutSpecInfo;
				layoutSpecBuilderDialog.ShowCustomButton = false;

				// Only an OK result builds the layout from the spec.
				if (layoutSpecBuilderDialog.ShowDialog() == DialogResult.OK)
				{
					MetaObjectBuilderControl.BuildLayout(LayoutBuildingModes.FromSpec);
				}

				// The refresh runs after the dialog closes, whether it was confirmed or cancelled.
				MetaObjectBuilderControl.RefreshItemDataLayout();
			}
		}
	}

	public class MetaTreeCommandBuildLayoutFromSamplefile : MetaTreeCommandBase
	{
		public MetaTreeCommandBuildLayoutFromSamplefile()
		{
			Name = "MetaTreeCommandBuildLayoutFromSpec";
			Descriptor = Localizable.Commands.MetaTreeCommandBuildLayoutFromSamplefile;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.LayoutFromSpec16);
		}

		public override bool Enabled
		{
			// Uses the same enabling flag, confirmation and refresh call as the refresh-layout
			// command.
			get { return MetaObjectBuilderControl.CanRefreshLayout; }
		}

		protected override void Perform()
		{
			if (InfoBox.ShowYesNo(Localizable.Messages.YoumaylosesomeoftheChangesyoumadetothelayoutWouldyouliketoproceed.Text) == DialogResult.Yes)
			{
				MetaObjectBuilderControl.RefreshItemDataLayout();
			}
		}
	}

	public class MetaTreeCommandDeleteGridRow : MetaTreeCommandBase
	{
		public MetaTreeCommandDeleteGridRow()
		{
			Name = "DeleteGridRow";
			Descriptor = Localizable.Commands.MetaTreeCommandDeleteGridRow;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Remove16);
		}

		protected override void Perform()
		{
			// Three checks run in order: a warning when the control exists and IsInherited is
			// false, then CanDeleteRow, then a confirmation; any one of them can stop the
			// deletion.
			if (!MetaObjectBuilderControl.IsNull() && !MetaObjectBuilderControl.IsInherited())
			{
				InfoBox.ShowWarning(MetaObjectBuilderControl.ParentForm, Localizable.Messages.ApiInheritedParameterDeleteWarning.Text);
				return;
			}

			if (!MetaObjectBuilderControl.CanDeleteRow())
			{
				return;
			}

			if (InfoBox.ShowYesNo(Localizable.Messages.ApiParameterDeleteConfirmation.Text) == DialogResult.Yes)
			{
				// Reached only after every check has passed and the user has answered Yes.
				MetaObjectBuilderControl.DeleteCurrentDataGridRow();
			}
		}
	}

    public class MetaTreeCommandGenerateLayoutViaSampleText : MetaTreeCommandBase
    {
        public MetaTreeCommandGenerateLayoutViaSampleText()
        {
            Name = "GenerateLayoutViaSampleText";
            Descriptor = Localizable.Commands.MetaTreeCommandGenerateLayoutViaSampleText;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.GenerateLayoutViaText);
        }

        protected override void Perform()
        {
            MetaObjectBuilderControl.GenerateLayoutViaSampleTextOptionSelected();
        }
    }

    public class MetaTreeCommandGenerateLayoutViaRunRequest : MetaTreeCommandBase
    {
        public MetaTreeCommandGenerateLayoutViaRunRequest()
        {
            Name = "GenerateLayoutViaRunRequest";
            Descriptor = Localizable.Commands.MetaTreeCommandGenerateLayoutViaRunRequest;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.GenerateLayoutViaRunRequest);
            // IsAsync marks the command as asynchronous, and its work is supplied by PerformAsync
            // instead of Perform.
            IsAsync = true;
        }

        protected override async Task PerformAsync()
        {
            // Awaiting ties the command's completion to the end of the control's run-request
            // layout generation.
            await MetaObjectBuilderControl.GenerateLayoutViaRunRequestSelected();
        }
    }
}
