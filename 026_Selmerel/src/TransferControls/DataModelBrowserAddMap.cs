/*
 * Command that creates a new data model map under a unique default name and opens it in the
 * mapping dialog. When the dialog ends with OK, the map is added to the document's map list and
 * the browser tree is refreshed.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
	public class DataModelBrowserAddMap:DataModelBrowserGeneralCommandBase
	{
		public DataModelBrowserAddMap()
		{
			Descriptor = Commands.DatamodelBrowserAddNewMap;
			MenuImage=ToolbarImage = IconManager.GetImage(Images.TransferNew16, ImageMode.ToolbarButton);
		}
		protected override void Perform()
		{
			var map = new DataModelMap();
			string name = Strings.Map;
			map.Name = DataModelDocument.DataModelMaps.GetUniqueName(name);

			var formMapping = new FormMapping { Map = map };
			if (formMapping.ShowDialog()!=DialogResult.OK)return;
            
			// If TryAdd rejects the map, for example because the dialog gave it a name already in
			// use, the map is renamed to a unique name and added.
			if (!DataModelDocument.DataModelMaps.TryAdd(formMapping.Map))
            {
	            formMapping.Map.Name = DataModelDocument.DataModelMaps.GetUniqueName(formMapping.Map.Name);
                DataModelDocument.DataModelMaps.Add(formMapping.Map);
            }

            BrowserBaseControl.RefreshTree();
        }
	}
}
