/*
 * Command that deletes the selected map after a Yes/No confirmation that shows the node's text. On
 * Yes, the map is removed from the document and the tree is refreshed.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
	public class DataModelBrowserDeleteMap:DataModelBrowserGeneralCommandBase
	{
		public DataModelBrowserDeleteMap()
		{
			Descriptor = Commands.DatamodelBrowserDeleteMap;
			MenuImage = ToolbarImage = IconManager.GetImage(Images.DeleteIcon);
		}
		
		protected override void Perform()
		{
			if (MessageBox.Show(string.Format(Messages.DeleteP01.Text, BrowserBaseControl.SelectedNode.Text), Strings.Delete, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
			{
				// Assumes the selected browser node is a TransferFlowUI.MapsNode; the cast throws
				// otherwise.
				DataModelDocument.DataModelMaps.Remove(((TransferFlowUI.MapsNode)BrowserBaseControl.SelectedNode).Map);
				BrowserBaseControl.RefreshTree();
			}
		}
	}
}
