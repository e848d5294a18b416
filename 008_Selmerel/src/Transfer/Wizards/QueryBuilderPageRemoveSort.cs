/*
 * Removes the selected sort item from the sort-order page; it keeps the type name set by the base
 * and replaces the icon.
 */
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
    public class QueryBuilderPageRemoveSort : QueryBuilderPageSortBase
    {
        public QueryBuilderPageRemoveSort()
        {
            Descriptor = Localizable.Commands.QueryBuilderPageRemoveSort;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Remove);
        }

        protected override void Perform()
        {
            LayoutPage.RemoveSelectedSortItem();
        }
    }
}
