/*
 * A grid context-menu command that deletes the selected rows through the rest layout editor. It is
 * enabled only when the context control is a SelmerelDataGridWpf with at least one column, row
 * deletion allowed and at least one selected row.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    public class SelmerelDataGridViewCommandRemoveRestParameter : CommandBaseWPF
    {
        public SelmerelDataGridViewCommandRemoveRestParameter()
        {
            Name = "DeleteGridRow";
            Descriptor = Localizable.Commands.MetaTreeCommandDeleteGridRow;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Remove16);
        }

        /// <summary>
        /// Must be assigned before Perform runs, because the deletion is delegated to it.
        /// </summary>
        public RestLayoutEditorControlWPF MetaObjectBuilderControl;

        /// <summary>
        /// Null whenever the context control is not a SelmerelDataGridWpf.
        /// </summary>
        public SelmerelDataGridWpf Grid => ContextControl as SelmerelDataGridWpf;

        public override bool PopupEnabled
        {
            get
            {
                var grid = Grid;
                if (grid != null)
                {
                    if (grid.Columns != null && grid.Columns.Count > 0 && grid.CanUserDeleteRows)
                    {
                        var items = grid.SelectedItems;
                        if (items != null)
                            return items.Count > 0;
                    }
                }
                return false;
            }
        }

        protected override void Perform()
        {
            MetaObjectBuilderControl.DeleteSelectedRestParameterRows(Grid);
        }
    }
}
