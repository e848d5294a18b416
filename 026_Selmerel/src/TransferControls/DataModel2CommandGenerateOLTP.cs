/*
 * Registers the generate-OLTP command with a name, descriptor, original-mode icon and Ctrl+Shift+O
 * shortcut, marks it asynchronous, and keeps it enabled whatever the document state.
 */
using System.Windows;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.IDE;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
	public class DataModel2CommandGenerateOLTP : DataModel2CommandBase
	{
		public DataModel2CommandGenerateOLTP()
		{
			this.Name = "GenerateOLTP";
			this.Descriptor = Localizable.Commands.DatamodelCommandGenerateOLTP;
			var image = IconManager.GetImage(Localizable.Images.GenerateOLTPScriptAI, ImageMode.Original);
			ToolbarImage = image;
			MenuImage = image;
			ShortcutKeys.Add(AKeys.O | AKeys.Control | AKeys.Shift);
		    IsAsync = true;
		}

		public override bool Enabled
		{
			get
			{
				// Always true, so the command is offered even with no data-model document open.
				return true;
			}
		}

		protected override async System.Threading.Tasks.Task PerformAsync()
		{
            
		}
	}
}
