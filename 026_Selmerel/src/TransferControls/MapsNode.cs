/*
 * Browser node for one data model map that keeps the map's name and its key in the map list in
 * step with the node label. On a failed rename, the node cancels the edit and restores the map's
 * name from Name.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class MapsNode : BaseNode
    {
        public DataModelMapList MapList { get; set; }
        public DataModelMap Map { get; set; }

        public MapsNode(DataModelMap map,DataModelMapList mapList):base(map.Name)
        {
            Map = map;
            MapList = mapList;
			ImageKey = SelectedImageKey = Strings.TransferNew16;
            Renamable = true;                       
        }

        public override void HandleAfterEdit(NodeLabelEditEventArgs e)
		{
			if (e.CancelEdit || e.Label == null)
			{
				Text = Name;
				return;
			}
			
			try
			{
                // The map is renamed first, and the list is then assigned through its indexer
                // using the pre-edit Text as key; Name changes only after both succeed.
                Map.Name= e.Label;
				MapList[Text] = Map; 
				Name = e.Label;
			}
			catch (TransferException ex)
			{
				// On failure the edit is cancelled and the map gets back the last accepted name.
				e.CancelEdit = true;
				Map.Name = Name;
				InfoBox.ShowError(ex);
			}
		
		}


     

    }

}
