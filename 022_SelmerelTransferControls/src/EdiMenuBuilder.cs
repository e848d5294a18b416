using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.BarControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Builds the EDI editors' toolbars and the node popup menus of the EDI meta tree; each
	/// command gets the control this builder was made for.
	/// </summary>
	public class EdiMenuBuilder : ToolBarBuilderBase
	{
		private readonly EdiMaintenanceControlWpf _MaintenanceControl;
		private readonly NodeMetaTreeWpf _Tree;
		private readonly EdiSegmentEditorWpf _SegmentEditor;
		private readonly FormValidationRuleWPF _ValidationRuleForm;

		public EdiMenuBuilder(EdiMaintenanceControlWpf control)
		{
			_MaintenanceControl = control;
		}

		public EdiMenuBuilder(NodeMetaTreeWpf tree)
		{
			_Tree = tree;
		}

		public EdiMenuBuilder(EdiSegmentEditorWpf segmentEditor)
		{
			_SegmentEditor = segmentEditor;
		}

		public EdiMenuBuilder(FormValidationRuleWPF validationRuleForm)
		{
			_ValidationRuleForm = validationRuleForm;
		}

		public void BuildToolbar(ISelmerelToolBar toolBar)
		{
			AddMaintenanceLink(toolBar, new EDIMaintenanceSaveItem(), false);
			AddMaintenanceLink(toolBar, new EDIMaintenanceDeleteItem(), false);
			AddMaintenanceLink(toolBar, new EDIMaintenanceVerifyItem(), true);
			toolBar.BarManager = IdeManager.BarManager;
		}

		public void BuildTreeToolbar(ISelmerelToolBar toolBar)
		{
			var links = toolBar.CommandLinks;
			AddPopupMenuLink(links, TreeCommand(new MetaTreeCommandAddEdiGroup()));
			AddPopupMenuLink(links, TreeCommand(new MetaTreeCommandAddSegmentRef()));
			AddPopupMenuLink(links, TreeCommand(new MetaTreeCommandAddCompositeElementRef()));
			AddPopupMenuLink(links, TreeCommand(new MetaTreeCommandAddElementRef()));
			AddPopupMenuLink(links, TreeCommand(new MetaTreeCommandDeleteMeta()), true);
			AddPopupMenuLink(links, TreeCommand(new MetaTreeCommandMoveUp()), true);
			AddPopupMenuLink(links, TreeCommand(new MetaTreeCommandMoveDown()));
			toolBar.BarManager = IdeManager.BarManager;
		}

		public void BuildValidationsToolbar(ISelmerelToolBar toolBar)
		{
			var links = toolBar.CommandLinks;
			AddPopupMenuLink(links, new EDIValidationCommandAdd { Control = _SegmentEditor });
			AddPopupMenuLink(links, new EDIValidationCommandEdit { Control = _SegmentEditor });
			AddPopupMenuLink(links, new EDIValidationCommandDelete { Control = _SegmentEditor });
			toolBar.BarManager = IdeManager.BarManager;
		}

		public void BuildValidationRulesEditorToolbar(ISelmerelToolBar toolBar)
		{
			var links = toolBar.CommandLinks;
			AddPopupMenuLink(links, new EDIValidationRuleCommandMoveUp { Control = _ValidationRuleForm });
			AddPopupMenuLink(links, new EDIValidationRuleCommandMoveDown { Control = _ValidationRuleForm });
			toolBar.BarManager = IdeManager.BarManager;
		}

		/// <summary>
		/// A message holds segments and groups.
		/// </summary>
		public PopupMenuBase BuildMessageNodeMenu()
		{
			var menu = PopupMenuBase.CreateInstance("EdiMessageNodePopupMenu", IdeManager);
			AddPopupMenuLink(menu.CommandLinks, TreeCommand(new MetaTreeCommandAddSegmentRef()));
			AddPopupMenuLink(menu.CommandLinks, TreeCommand(new MetaTreeCommandAddEdiGroup()));
			return menu;
		}

		/// <summary>
		/// A group holds segments and groups, and is itself moved or deleted within its parent.
		/// </summary>
		public PopupMenuBase BuildGroupNodeMenu()
		{
			var menu = PopupMenuBase.CreateInstance("EdiGroupNodePopupMenu", IdeManager);
			AddPopupMenuLink(menu.CommandLinks, TreeCommand(new MetaTreeCommandAddSegmentRef()));
			AddPopupMenuLink(menu.CommandLinks, TreeCommand(new MetaTreeCommandAddEdiGroup()));
			AddMoveAndDeleteLinks(menu);
			return menu;
		}

		public PopupMenuBase BuildSegmentRefNodeMenu()
		{
			var menu = PopupMenuBase.CreateInstance("EdiSegmentRefNodePopupMenu", IdeManager);
			AddMoveAndDeleteLinks(menu);
			return menu;
		}

		/// <summary>
		/// A segment holds elements and composite elements.
		/// </summary>
		public PopupMenuBase BuildSegmentNodeMenu()
		{
			var menu = PopupMenuBase.CreateInstance("EdiSegmentNodePopupMenu", IdeManager);
			AddPopupMenuLink(menu.CommandLinks, TreeCommand(new MetaTreeCommandAddElementRef()));
			AddPopupMenuLink(menu.CommandLinks, TreeCommand(new MetaTreeCommandAddCompositeElementRef()));
			return menu;
		}

		public PopupMenuBase BuildCompositeElementRefNodeMenu()
		{
			var menu = PopupMenuBase.CreateInstance("EdiCompositeElementRefNodePopupMenu", IdeManager);
			AddMoveAndDeleteLinks(menu);
			return menu;
		}

		/// <summary>
		/// A composite element holds elements.
		/// </summary>
		public PopupMenuBase BuildCompositeElementNodeMenu()
		{
			var menu = PopupMenuBase.CreateInstance("EdiCompositeElementNodePopupMenu", IdeManager);
			AddPopupMenuLink(menu.CommandLinks, TreeCommand(new MetaTreeCommandAddElementRef()));
			return menu;
		}

		public PopupMenuBase BuildElementNodeMenu()
		{
			var menu = PopupMenuBase.CreateInstance("EdiElementNodePopupMenu", IdeManager);
			AddMoveAndDeleteLinks(menu);
			return menu;
		}

		private void AddMoveAndDeleteLinks(PopupMenuBase menu)
		{
			AddPopupMenuLink(menu.CommandLinks, TreeCommand(new MetaTreeCommandDeleteMeta()), true);
			AddPopupMenuLink(menu.CommandLinks, TreeCommand(new MetaTreeCommandMoveUp()), true);
			AddPopupMenuLink(menu.CommandLinks, TreeCommand(new MetaTreeCommandMoveDown()));
		}

		private NodeMetaTreeCommandBase TreeCommand(NodeMetaTreeCommandBase command)
		{
			command.Tree = _Tree;
			return command;
		}

		private void AddMaintenanceLink(ISelmerelToolBar toolBar, EDIMaintenanceCommandBase command, bool beginAGroup)
		{
			command.Control = _MaintenanceControl;
			AddPopupMenuLink(toolBar.CommandLinks, command, beginAGroup);
		}
	}
}
