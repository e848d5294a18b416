/*
 * Extends the data model document window with a diagram context menu chosen by the current
 * selection, and with a data model menu added to the main menu.
 */
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.DataModel.Diagram;

namespace Selmerel.QueryEditor
{
    public class DocumentWindowDataModelWithContextMenu : DocumentWindowDataModel
    {
        /// <summary>
        /// A selected table takes precedence over a selected link; with neither selected, no menu
        /// appears.
        /// </summary>
        protected override void ShowContextMenu()
        {
            if (diagramViewDataModel.SelectedTable != null)
            {
                IdeManager.GetPopupMenu("DataModelEntityNodeContextMenu").Show(diagramViewDataModel, true);
            }
            else if(diagramViewDataModel.SelectedLink != null)
            {
                IdeManager.GetPopupMenu("DataModelLinkContextMenu").Show(diagramViewDataModel, true);
            }
        }

        protected override void AddCommandsToMainMenu()
        {
            base.AddCommandsToMainMenu();
            DataModelToolbarBuilder toolbarBuilder = new DataModelToolbarBuilder();

            // The menu built by DataModelToolbarBuilder is inserted at position 4, after the base
            // commands are added.
            AddCommandToMenu(toolbarBuilder.BuildDataModelMenu(), 4);
        }

        protected override void RemoveCommandsFromMainMenu()
        {
            base.RemoveCommandsFromMainMenu();
            // The entry is removed by its dotted menu path after the base commands are removed.
            RemoveCommandFromMenu(@"Data Model.Data Model");
        }
    }
}
