/*
 * Opens the WPF property editor for the command's current action in the data model view.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DataModelBrowserEntityActionProperties : DataModelBrowserCommandBase
    {
        public DataModelBrowserEntityActionProperties()
        {
            Descriptor = Localizable.Commands.FlowCommandActionProperties;
            ToolbarImage = IconManager.GetImage(Localizable.Images.Edit16);
        }

        protected override void Perform()
        {
            DataModelView.ShowEditorWPF(this.Action, false);
        }
    }
}
