/*
 * Toolbar variant of the entity delete command. It shows a different icon, has a looser enabled
 * rule, and reports deletion errors to the user instead of letting them escape.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Exception = System.Exception;

namespace Selmerel.TransferControls
{
    public class DataModelBrowserToolbarEntityDelete : DataModelBrowserEntityDelete
    {
        public DataModelBrowserToolbarEntityDelete()
        {
            Descriptor = Localizable.Commands.DatamodelEntityDelete;

            var image = IconManager.GetImage(Localizable.Images.Delete);

            ToolbarImage = image;
            MenuImage = image;
        }

        public override bool Enabled
        {
            // Only rejects date/time dimension tables. A null Table passes, because `null is not
            // X` is true.
            get => Table is not IDateTimeDimension;
        }

        protected override void Perform()
        {
            try
            {
                // With an empty tree nothing is deleted or refreshed.
                if (BrowserBaseControl.Tree.Nodes.Count > 0)
                {
                    BrowserBaseControl.Tree.DeleteNode();
                    // Recomputes which commands are enabled now that the selection has gone.
                    BrowserBaseControl.RefreshEnabledDisabled();
                }
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }
    }
}
