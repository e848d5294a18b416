/*
 * Base for sort-order page commands: it sets the query builder category, the type name as Name and
 * a default icon, and holds the page the subclasses call into.
 */
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
    public abstract class QueryBuilderPageSortBase : CommandBase
    {
        public QueryBuilderPageSortBase()
        {
            Category = "QueryBuilder";
            Name = GetType().Name;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.TransferNew16);
        }

        public WizardPageSortOrder LayoutPage { get; set; }
    }
}
