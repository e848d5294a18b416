/*
 * Opens a new, empty data model document by creating a DbDataModel, having IdeManager create a
 * context-menu data model window around it, and making that model the window's current instance.
 */
using Selmerel.DataModel;
using Selmerel.DataModel.Diagram;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class DataModelCommandNew : DataModelCommandBase
    {
        public DataModelCommandNew()
        {
            Name = "NewDataModel";
            Descriptor = Localizable.Commands.DataModelCommandNew;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.DataModel16);
        }

        /// <summary>
        /// Returns true unconditionally, so this command is never disabled.
        /// </summary>
        public override bool Enabled => true;

        protected override void Perform()
        {
            // The same DbDataModel is assigned as the current instance after the window
            // is created with it.
            var dataModel = new DbDataModel();
            var documentWindow = (DocumentWindowDataModelWithContextMenu)IdeManager.CreateNewFileDocument(nameof(DocumentWindowDataModelWithContextMenu), dataModel);
            documentWindow.CurrentInstance = dataModel;
        }
    }
}
