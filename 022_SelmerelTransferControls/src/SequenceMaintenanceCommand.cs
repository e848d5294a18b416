using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Opens the sequence maintenance window, activating an open one instead of opening a second.
	/// </summary>
	public class SequenceMaintenanceCommand : CommandBase
	{
		public SequenceMaintenanceCommand()
		{
			Category = "Tools";
			Name = "SequenceMaintenance";
			Descriptor = Localizable.Commands.SequenceMaintenanceCommand;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.IconMissing16);
		}

		protected override void Perform()
		{
			foreach (var window in IdeManager.Instance.DockManagerDocumentWindows)
			{
				if (window is DocumentWindowSequencesWPF doc)
				{
					doc.Activate(true);
					return;
				}
			}

			IdeManager.Instance.CreateDocument(nameof(DocumentWindowSequencesWPF), true);
		}
	}
}
