/*
 * Builds toolbar and popup-menu links for the condition rule editor and defines the command
 * classes those links run. Commands are created by reflection from their Type, so each needs a
 * public parameterless constructor. Toolbar commands receive the grid as ContextControl, and
 * ConditionRulesEditorCommandBase finds the editor through that grid's RulesControl. Running the
 * add command ends in ConditionControlBase.AddRule.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using QuaneniaSoftware.UIStudio.Bar;
using ToolBar = QuaneniaSoftware.UIStudio.Bar.ToolBar;

namespace Selmerel.TransferControls
{
	class ConditionToolbarBuilder : ToolBarBuilderBase
	{
		public ConditionToolbarBuilder(ConditionControlBase editor)
		{
			Editor = editor;
		}

		#region Properties
		public ConditionControlBase Editor { get; set; }
		#endregion    

		#region Creation/Command Helpers
		protected void AddRuleEditorLink(BarCommandLinkCollection commandLinks, Type commandClass, BarManager barManager)
		{
			AddRuleEditorLink(commandLinks, commandClass, barManager, false);
		}
		
		protected void AddRuleEditorLink(BarCommandLinkCollection commandLinks, Type commandClass, BarManager barManager, bool beginAGroup)
		{
			BarCommandLink link = MakeLink(CreateCommand(commandClass), barManager);
			link.BeginAGroup = beginAGroup;
			commandLinks.Add(link);
		}

		public ConditionRulesEditorCommandBase CreateCommand(Type commandClass)
		{
			// Activator requires a public parameterless constructor, and the cast throws unless
			// the type derives from ConditionRulesEditorCommandBase.
			var command = (ConditionRulesEditorCommandBase)Activator.CreateInstance(commandClass);
			return command;
		}

		#endregion

		#region Build Methods
	    public void BuildRulesEditorToolbar(ToolBar toolBar, FlowConditionRulesGrid control)
		{
			// A new BarManager is created on every call and is attached to the toolbar only after
			// both links are added; with a null argument it is never attached.
			var barManager = new BarManager();

			if (toolBar == null || control == null)
				return;

			AddValidationRuleMenuLink(toolBar.CommandLinks, typeof(ConditionRulesCommandAddRule), control, false, barManager);
            AddValidationRuleMenuLink(toolBar.CommandLinks, typeof(ConditionRulesCommandRemoveRule), control, false, barManager);
			toolBar.BarManager = barManager;
		}
        #endregion

        private void AddValidationRuleMenuLink(BarCommandLinkCollection commandLinks, Type type, FlowConditionRulesGrid control, bool beginAGroup, BarManager barManager)
        {
            ConditionRulesEditorCommandBase command = CreateCommand(type);
            // Setting ContextControl is required, because RuleEditor reaches the editor only
            // through this grid.
            command.ContextControl = control;

            AddPopupMenuLink(commandLinks, command, beginAGroup, barManager);
        }

        #region Build Toolbar methods

		internal void BuildRulesEditorPopupMenu(PopupMenuBase popupMenuBase)
		{
            // Add link to the Add New Rule command
            AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ConditionRulesCommandAddRule), false);

			// Add a link to the Remove Rule command
			AddPopupMenuLink(popupMenuBase.CommandLinks, typeof(ConditionRulesCommandRemoveRule), false);
		}
		#endregion
	}

	public abstract class ConditionRulesCommandBase : CommandBase
	{
		public abstract ConditionControlBase RuleEditor { get; }

		public ConditionRulesCommandBase()
		{
			// Every command here shares the "ConditionRules" category, and its name is its runtime
			// class name, for example ConditionRulesCommandAddRule.
			Category = "ConditionRules";
		    Name = GetType().Name;
            MenuImage = ToolbarImage = GetImage(Localizable.Images.TransferNew16);
        }
	}

	public abstract class ConditionRulesEditorCommandBase : ConditionRulesCommandBase
	{
		/// <summary>
		/// Gets a reference to the rules editor the command is associated with.
		/// </summary>
		public override ConditionControlBase RuleEditor
		{
			get
			{
				// Throws NullReferenceException when ContextControl is not a
				// FlowConditionRulesGrid.
				return (ContextControl as FlowConditionRulesGrid).RulesControl;
			}
		}
    }

    public class ConditionRulesCommandAddRule : ConditionRulesEditorCommandBase
    {
        public ConditionRulesCommandAddRule()
        {
            Descriptor = Localizable.Commands.ConditionRulesCommandAddRule;
            // Replaces the default image set by the base constructor.
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Rule16, ImageMode.ColorOver);
        }

        protected override void Perform()
        {
            RuleEditor.AddRule();
        }
    }
}
