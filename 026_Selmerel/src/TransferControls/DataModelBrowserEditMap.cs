/*
 * Command that edits the selected map through the mapping dialog. The dialog works on a copy, and
 * the stored map is replaced only when the user confirms with OK, after which the tree is
 * refreshed.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
	public class DataModelBrowserEditMap:DataModelBrowserGeneralCommandBase
	{
		public DataModelBrowserEditMap()
		{
			Descriptor = Commands.DatamodelBrowserEditMap;
			MenuImage = ToolbarImage = IconManager.GetImage(Images.Edit);
		}
		protected override void Perform()		
		{
			// The XML serialization round trip gives the dialog a separate copy, so changes made
			// before a Cancel never reach the stored map.
			var map = XmlConverter.CloneWithXmlSerialization(((TransferFlowUI.MapsNode)BrowserBaseControl.SelectedNode).Map);

            var formMapping = new FormMapping { Map = map, StartPosition = FormStartPosition.CenterParent };
            if (formMapping.ShowDialog()==DialogResult.OK)
            {
                // Removes the stored map by its original name (the dialog may have renamed the
                // clone), then re-adds the clone under a name made unique.
                DataModelDocument.DataModelMaps.Remove(((TransferFlowUI.MapsNode)BrowserBaseControl.SelectedNode).Map.Name);
                // Making the name unique after the old map is removed lets the map keep its own
                // name if nothing else uses it.
                formMapping.Map.Name =  DataModelDocument.DataModelMaps.GetUniqueName(formMapping.Map.Name);                
                DataModelDocument.DataModelMaps.Add(formMapping.Map);
                BrowserBaseControl.RefreshTree();
            }
		}
	}
}
