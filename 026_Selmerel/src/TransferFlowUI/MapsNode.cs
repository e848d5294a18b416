/*
 * Tree node for a data model map that can be renamed in place, keeping the map, its list entry and
 * the node name in step.
 */
using Selmerel.BaseControls;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public class MapsNode : BaseNode
    {
        public DataModelMapList MapList { get; set; }
        public DataModelMap Map { get; set; }

        public MapsNode(DataModelMap map, DataModelMapList mapList) : base(map.Name)
        {
            Map = map;
            MapList = mapList;

            ImageKey = Localization.Localizable.Strings.TransferNew16;
            Renamable = true;
        }

        /// <summary>
        /// A cancelled edit or null label only restores the header from Name. Otherwise the map is
        /// renamed and written into MapList under the node's Text key, and Name changes last. On
        /// TransferException the old map name returns, the edit is cancelled and the error is
        /// shown.
        /// </summary>
        public override void HandleAfterEdit(RenameNodeEventArgs e)
        {
            if (e.CancelEdit ||
                e.Label == null)
            {
                HeaderText = Name;
                return;
            }

            string oldMapName = Map.Name;
            try
            {
                Map.Name = e.Label;
                MapList[Text] = Map;
                Name = e.Label;
            }
            catch (TransferException exception)
            {
                Map.Name = oldMapName;
                e.CancelEdit = true;
                InfoBoxWPF.ShowError(exception);
            }
        }
    }
}
