/*
 * Toolbar Go button that applies the role resource editor's grid filter, using the keyword the
 * search text box has already stored on the editor. It does nothing while that keyword is null or
 * empty, and passes any exception to the server exception handler.
 */
using System;
using Selmerel.Localization;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ToolbarButtonShowSearchResultsAccessGrid : WPFBarButtonCommand
    {
        public ToolbarButtonShowSearchResultsAccessGrid(EditRoleResourceControlWPF editRoleResource) :
            base("Resources", Localizable.Strings.ShowSearch, Localizable.Menu.Go)
        {
            Text = Localizable.Menu.Go;
            Image = IconManager.GetImage(Localizable.Images.SearchResults);
            Click += ToolbarButtonShowSearchResultsForAccessGrid_Click;
            ToolTipEnabled = true;
            ToolTipText = Localizable.Menu.ShowSearchResults;

            EditRoleResource = editRoleResource;
        }

        EditRoleResourceControlWPF EditRoleResource { get; }

        private void ToolbarButtonShowSearchResultsForAccessGrid_Click(object sender, SelmerelBarCommandLinkEventArgs e)
        {
            try
            {
                // An empty keyword skips filtering rather than showing every row; removing a
                // search is left to the clear-search button.
                if (string.IsNullOrEmpty(EditRoleResource.KeywordSearchForGrid))
                    return;

                // A new filter object is built over the editor on each click, so no filter state
                // is kept in this button.
                var filter = new EditRoleResourceGridFilter(EditRoleResource);
                    filter.ApplyFilter();
            }
            catch (Exception ex)
            {
                ServerCommandBase.HandleServerException(ex);
            }
        }
    }
}
