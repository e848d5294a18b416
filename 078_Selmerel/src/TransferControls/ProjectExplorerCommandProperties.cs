/*
 * Edits project properties in a dialog, enabled only while a project is open. The dialog works on
 * an XML-serialized clone, so the live project is changed only through EditProperties. That call
 * receives the clone's RegressionProperties, and only when the dialog result is true.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	class ProjectExplorerCommandProperties : ProjectExplorerCommandBase
	{
		public override bool PopupEnabled
		{
			get
			{
				return Controller.Project != null;
			}
		}

		public ProjectExplorerCommandProperties()
		{
			Descriptor = Commands.ProjectExplorerCommandProperties;
			var image = IconManager.GetImage(Images.ProjectExplorerProperties);
			ToolbarImage = image;
			MenuImage = image;
		}

		protected override void Perform()
		{
			try
			{
				var dlg = new FormProjectPropertiesWpf
				{
					Project = Controller.Project.CloneWithXmlSerialization()
				};
				dlg.ShowDialog();
				if (!dlg.DialogResult.Value)
					return;
				Controller.EditProperties(dlg.Project.RegressionProperties);
			}
			catch (TransferException e)
			{
				InfoBoxInvoker.ShowError(base.Form, e);
			}
		}
	}
}
