using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Builds the sequence editor toolbar: add, save and remove, then the navigation pair; each
	/// command works on the given SequenceMaintenanceControlWPF.
	/// </summary>
	public class SequencesToolbarBuilder : ToolBarBuilderBase
	{
		public SequencesToolbarBuilder(SequenceMaintenanceControlWPF control)
		{
			Control = control;
		}

		public SequenceMaintenanceControlWPF Control { get; }

		public void BuildRulesEditorToolbar(ISelmerelToolBar toolBar, SequenceGridWPF grid)
		{
			var barManager = IdeManager.BarManager;
			if (toolBar == null || Control == null)
				return;
			AddSequenceLink(toolBar, new SequenceCommandAddSequence(), false, barManager);
			AddSequenceLink(toolBar, new SequenceCommandSaveSequence(), false, barManager);
			AddSequenceLink(toolBar, new SequenceCommandRemoveSequence(), false, barManager);
			AddSequenceLink(toolBar, new SequenceCommandMoveToPrevious(), true, barManager);
			AddSequenceLink(toolBar, new SequenceCommandMoveToNext(), false, barManager);

			toolBar.BarManager = barManager;
		}

		private void AddSequenceLink(ISelmerelToolBar toolBar, SequenceCommandBase command, bool beginAGroup, ISelmerelBarManager barManager)
		{
			command.Control = Control;
			AddPopupMenuLink(toolBar.CommandLinks, command, beginAGroup, barManager);
		}
	}

	public abstract class SequenceCommandBase : CommandBaseWPF
	{
		public SequenceCommandBase()
		{
			Category = "Sequence";
			Name = GetType().Name;
			Descriptor = Localizable.Commands.SequenceCommandBase;
		}

		public SequenceMaintenanceControlWPF Control { get; set; }

		public override bool PopupEnabled => Enabled;
	}

	public class SequenceCommandAddSequence : SequenceCommandBase
	{
		public SequenceCommandAddSequence()
		{
			Descriptor = Localizable.Commands.SequenceCommandAddSequence;
			ToolbarImage = MenuImage = GetImage(Localizable.Images.Add);
		}

		public override bool Enabled => Control != null && Control.CanAddSequence;

		protected override void Perform()
		{
			Control.AddRule();
		}
	}

	public class SequenceCommandSaveSequence : SequenceCommandBase
	{
		public SequenceCommandSaveSequence()
		{
			Descriptor = Localizable.Commands.SequenceCommandSaveSequence;
			ToolbarImage = MenuImage = GetImage(Localizable.Images.Save16_Image);
		}

		public override bool Enabled => Control != null && Control.CanSaveSequence;

		protected override void Perform()
		{
			Control.SaveSequence();
		}
	}

	public class SequenceCommandRemoveSequence : SequenceCommandBase
	{
		public SequenceCommandRemoveSequence()
		{
			Descriptor = Localizable.Commands.SequenceCommandRemoveSequence;
			ToolbarImage = MenuImage = GetImage(Localizable.Images.Remove);
		}

		public override bool Enabled => Control != null && Control.CanDeleteSequence;

		protected override void Perform()
		{
			Control.RemoveSequence();
		}
	}

	public class SequenceCommandMoveToPrevious : SequenceCommandBase
	{
		public SequenceCommandMoveToPrevious()
		{
			Descriptor = Localizable.Commands.SequenceCommandMoveToPrevious;
			ToolbarImage = MenuImage = GetImage(Localizable.Images.left16);
		}

		public override bool Enabled => Control != null && Control.CanMoveToPreviousSequence;

		protected override void Perform()
		{
			Control.MoveToPreviousRule();
		}
	}

	public class SequenceCommandMoveToNext : SequenceCommandBase
	{
		public SequenceCommandMoveToNext()
		{
			Descriptor = Localizable.Commands.SequenceCommandMoveToNext;
			ToolbarImage = MenuImage = GetImage(Localizable.Images.right16);
		}

		public override bool Enabled => Control != null && Control.CanMoveToNextSequence;

		protected override void Perform()
		{
			Control.MoveToNextSequence();
		}
	}
}
