/*
 * After a yes/no prompt, removes the current mapping set's maps for the selected destination path
 * and raises the mapper-replaced notification.
 */
using System.Windows.Forms;

using Selmerel.Core;

using Selmerel.Localization;

using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public class CommandDeleteAllMapsForSelectedMetaObject : MapEditorCommandBase
	{
		public CommandDeleteAllMapsForSelectedMetaObject()
		{
			Descriptor = Localizable.Commands.CommandDeleteAllMapsForSelectedMetaObject;
		}

		public override bool Enabled
		{
			get
			{
				// Enabled only when a destination path is selected and that path is not an
				// element, so having no selection disables it.
				return MapEditor.SelectedDestinationPath != null && !MapEditor.SelectedDestinationPath.IsElement;
			}
		}


		protected override void Perform()
		{
			if (InfoBox.ShowYesNo(Form, Localizable.Messages.AllmapsforthisobjectwillbedeletedDoyouwishtoproceed.Text) != DialogResult.Yes)
				return;

			MapViewManager.CurrentMappingSet.RemoveMappers(MapEditor.SelectedDestinationPath, false);
			this.MapViewManager.RaiseRecordMapperReplaced();
		}
	}
}
