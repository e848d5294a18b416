/*
 * Navigates the data model view to the item selected in the browser when the open diagram document
 * contains a task with that name.
 */
using System.Linq;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DataModelBrowserViewInDocument : DataModelBrowserCommandBase
    {
        public DataModelBrowserViewInDocument()
        {
            Descriptor = Localizable.Commands.DatamodelBrowserCommandGoto;
        }

        public override bool PopupEnabled
        {
            get
            {
                // Requires exactly one selected node. The ?? false makes the entry disabled when
                // the view or diagram document is missing.
                return base.Enabled && BrowserBaseControl.Tree.SelectedItems.Count == 1 &&
                       (DataModelView?.DiagramDocument?.Tasks.Any(o => o.Item.Name == BrowserBaseControl.SelectedNodeText) ?? false);
            }
        }

        protected override void Perform()
        {
            DataModelView.GoToItem(BrowserBaseControl.SelectedNodeText);
        }
    }
}
