/*
 * Asks the user to confirm, then removes from the current mapping set the mappers under the
 * destination node selected in the map editor, including its descendants. It then raises the
 * record-mapper-replaced notification on the view manager. The command is enabled only when a
 * destination node is selected and that node has at least one child node.
 */
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Deletes all mapping sets inside a node and its descendants
    /// </summary>
    public class CommandDeleteAllMapsWithDescendents : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandDeleteAllMapsWithDescendents()
        {
            Descriptor = Localizable.Commands.CommandDeleteAllMapsWithDescendents;
        }

        /// <summary>
        /// Returns the toolbar/menu availability
        /// </summary>
        public override bool Enabled
        {
            get
            {
                ObjectPath nodePath = MapEditor.SelectedDestinationPath;

                if (nodePath == null)
                    return false;

                // A selected node with no child nodes disables the command, even though the node
                // itself is selected.
                if (nodePath.Nodes.Count == 0)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Performs the command
        /// </summary>
        protected override void Perform()
        {
            DialogResult res = InfoBox.ShowYesNo(Form, Localizable.Messages.AllmapsforthisobjectanditsdescendentswillbedeletedDoyouwishtoproceed.Text);

            // Any answer other than Yes leaves every mapping unchanged.
            if (res != DialogResult.Yes)
                return;

            MapViewManager.CurrentMappingSet.RemoveMappers(MapEditor.SelectedDestinationPath, true);
            MapViewManager.RaiseRecordMapperReplaced();
        }
    }
}
