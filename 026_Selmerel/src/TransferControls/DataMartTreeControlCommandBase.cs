/*
 * Defines toolbar and menu commands for a data mart tree, grouped under one category. Each
 * subclass sets its icon in its constructor and, when performed, calls one node operation on
 * DataMartSettings.DataMartTreeControl, so DataMartSettings must be assigned before any of them
 * runs.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DataMartTreeControlCommandBase : CommandBase
    {
        public DataMartSettingsControl DataMartSettings { get; set; }

        public DataMartTreeControlCommandBase()
        {
            Category = "Data Mart Tree";
        }

        /// <summary>
        /// The base command does nothing when performed.
        /// </summary>
        protected override void Perform()
        {
            
        }
    }

    public class DataMartRemoveCommand : DataMartTreeControlCommandBase
    {
        public DataMartRemoveCommand()
        {
            // The same image serves both the toolbar and the menu.
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.RemoveDatabase16);
        }
        protected override void Perform()
        {
            DataMartSettings.DataMartTreeControl.DeleteNode();
        }
    }
    public class DataMartRenameCommand : DataMartTreeControlCommandBase
    {
        public DataMartRenameCommand()
        {
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Rename16);
        }
        protected override void Perform()
        {
            DataMartSettings.DataMartTreeControl.EditCurrentNode();
        }
    }
    public class DataMartAddCommand : DataMartTreeControlCommandBase
    {
        public DataMartAddCommand()
        {
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.AddDatabase16);
        }
        protected override void Perform()
        {
            DataMartSettings.DataMartTreeControl.AddNewNode();
        }
    }
}
