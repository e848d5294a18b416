/*
 * Adds a sort item on the sort-order page, replacing the base's default name and icon with its
 * own.
 */
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
    public class QueryBuilderPageAddSort : QueryBuilderPageSortBase
    {
        public QueryBuilderPageAddSort()
        {
            Name = "QueryBuilderPageAddSort";
            Descriptor = Localizable.Commands.QueryBuilderPageAddSort;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.SortOrder16, ImageMode.NotifyOverlayStyle);
        }

        protected override void Perform()
        {
            LayoutPage.AddSort();
        }
    }
}
