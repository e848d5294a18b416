/*
 * Starts an in-place rename of the one selected browser node, when the current table allows
 * renaming that element.
 */
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public class DataModelBrowserEntityRename : DataModelBrowserCommandBase
    {
        public DataModelBrowserEntityRename()
        {
            Descriptor = Localizable.Commands.DatamodelEntityRename;
        }

        public override bool PopupEnabled
        {
            // The table is asked about the path after ValidatePathByEntityGroupType. Under
            // entity-type grouping, "A.B.C" is checked as "B.C". The checks before it ensure a
            // single selection and a table that is not a date/time dimension.
            get => Table != null &&
                Table is not IDateTimeDimension &&
                BrowserBaseControl.Tree.SelectedItems.Count == 1 &&
                Table.CanRenameElement(ValidatePathByEntityGroupType(BrowserBaseControl.Tree.SelectedNode.FullPath));
        }

        public override bool Enabled
        {
            get => this.PopupEnabled;
        }

        protected override void Perform()
        {
            BrowserBaseControl.Tree.RenameNode();
        }
    }
}
