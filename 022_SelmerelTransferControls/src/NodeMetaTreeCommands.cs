/*
 * Commands that edit the EDI meta tree shown in a NodeMetaTreeWpf. They add segment, element,
 * composite element and group references, delete a node, and move nodes up or down. Every command
 * works on Tree: its SelectedNode decides enablement, and Perform forwards to the matching tree
 * method. The add commands require the selection to be an ObjectNode. Delete and the moves accept
 * any selected node that has a parent.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.BaseControls;

namespace Selmerel.TransferControls
{
    public abstract class NodeMetaTreeCommandBase : CommandBase
    {
        public NodeMetaTreeCommandBase()
        {			
			this.Category = "NodeMetaTree";
            this.MenuImage = this.ToolbarImage = IconManager.GetImage(Localizable.Images.Transfer16);
        }

		/// <summary>
		/// Tree is the control that every command in this file reads and acts on, so it must be set
		/// before use.
		/// </summary>
		public NodeMetaTreeWpf Tree { get; set; }

		public EdiNodeMetaEditorWpf EdiNodeMetaEditor { get; set; }

        public IMetaObject SelectedMeta { get; set; }

        /// <summary>
        /// True only when Tree is set and its selected node is an ObjectNode. It returns false,
        /// rather than throwing, when Tree is null.
        /// </summary>
        public bool IsObjectSelected
        {
            get
            {
                return this.Tree != null
                    && this.Tree.SelectedNode != null
                    && this.Tree.SelectedNode is ObjectNode;
            }
        }

		/// <summary>
		/// Popup availability equals Enabled, and virtual dispatch picks up each subclass's
		/// override.
		/// </summary>
		public override bool PopupEnabled
		{
			get
			{
				return this.Enabled;
			}
		}

        /// <summary>
        /// This is the base rule for delete and the moves: some node must be selected. Unlike
        /// IsObjectSelected, it reads Tree directly, so Tree must be assigned before Enabled is
        /// queried.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return this.Tree.SelectedNode != null;
            }
        }
    }

    public class MetaTreeCommandAddSegmentRef : NodeMetaTreeCommandBase
    {
        public MetaTreeCommandAddSegmentRef()
        {			
			this.Descriptor = Localizable.Commands.MetaTreeCommandAddSegmentRef;
            this.MenuImage = this.ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.IconMissing16, ImageMode.PreserveColors);
        }

        /// <summary>
        /// Needs an ObjectNode selected; any other node kind, or no selection at all, disables the
        /// command.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return IsObjectSelected;
            }
        }

        protected override void Perform()
        {
            Tree.AddSegment();
        }
    }

    public class MetaTreeCommandAddElementRef : NodeMetaTreeCommandBase
    {
        public MetaTreeCommandAddElementRef()
        {			
			this.Descriptor = Localizable.Commands.MetaTreeCommandAddElementRef;
            this.MenuImage = this.ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.IconMissing16, ImageMode.PreserveColors);
        }

        public override bool Enabled
        {
            get
            {
                return IsObjectSelected;
            }
        }

        protected override void Perform()
        {
            Tree.AddElement();
        }
    }

	public class MetaTreeCommandAddEdiGroup : NodeMetaTreeCommandBase
	{
		public MetaTreeCommandAddEdiGroup()
		{
			this.Descriptor = Localizable.Commands.MetaTreeCommandAddEdiGroup;
			this.MenuImage = this.ToolbarImage = IconManager.GetImage(Localizable.Images.IconMissing16, ImageMode.PreserveColors);
		}

		public override bool Enabled
		{
			get
			{
				return IsObjectSelected;
			}
		}

		protected override void Perform()
		{
			Tree.AddEdiGroup();
		}
	}

    public class MetaTreeCommandAddCompositeElementRef : NodeMetaTreeCommandBase
    {
        public MetaTreeCommandAddCompositeElementRef()
        {			
			this.Descriptor = Localizable.Commands.MetaTreeCommandAddCompositeElementRef;
            this.MenuImage = this.ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.IconMissing16, ImageMode.PreserveColors);
        }

        public override bool Enabled
        {
            get
            {
                return IsObjectSelected;
            }
        }

        protected override void Perform()
        {
            Tree.AddCompositeElement();
        }
    }

	public class MetaTreeCommandDeleteMeta : NodeMetaTreeCommandBase
	{
		public MetaTreeCommandDeleteMeta()
		{			
			this.Descriptor = Localizable.Commands.MetaTreeCommandDeleteMeta;
            this.MenuImage = this.ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.RuleObject16, ImageMode.UseMask);
		}

		public override bool Enabled
		{
			get
			{
				// base.Enabled is evaluated first, so SelectedNode is known to be non-null before
				// ParentNode is read. A node without a parent, such as the tree's root, cannot be
				// deleted.
				return base.Enabled
					&& this.Tree.SelectedNode.ParentNode != null;
			}
		}

		protected override void Perform()
		{
			Tree.DeleteObject();
		}
	}

    public class MetaTreeCommandMoveUp : NodeMetaTreeCommandBase
    {
        public MetaTreeCommandMoveUp()
        {
            this.Descriptor = Localizable.Commands.MetaTreeCommandMoveUp;
            this.MenuImage = this.ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.UpArrow16, ImageMode.UseMask);
        }

        public override bool Enabled
        {
            get
            {
                // Three checks run in order: a node is selected, it has a parent, and the tree
                // agrees it can move up. Each later check relies on the earlier ones through
                // short-circuit evaluation.
                return base.Enabled
                    && this.Tree.SelectedNode.ParentNode != null
                    && this.Tree.CanMoveUp();
            }
        }

        protected override void Perform()
        {
            Tree.MoveUp();
        }
    }

    public class MetaTreeCommandMoveDown : NodeMetaTreeCommandBase
    {
        public MetaTreeCommandMoveDown()
        {
            this.Descriptor = Localizable.Commands.MetaTreeCommandMoveDown;
            this.MenuImage = this.ToolbarImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.DownArrow16, ImageMode.UseMask);
        }

        public override bool Enabled
        {
            get
            {
                // Mirrors move up but asks CanMoveDown; a node without a parent is never movable.
                return base.Enabled
                    && this.Tree.SelectedNode.ParentNode != null
                    && this.Tree.CanMoveDown();
            }
        }

        protected override void Perform()
        {
            Tree.MoveDown();
        }
    }
}
