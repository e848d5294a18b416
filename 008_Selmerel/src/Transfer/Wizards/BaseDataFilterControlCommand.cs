/*
 * Toolbar and menu commands for the query builder wizard pages. A shared base sets the category, a
 * default name and a default icon, and holds the page the commands act on. A checkable subgroup
 * groups the show toggles. Most commands forward Perform to a method on LayoutPage, and the filter
 * and where-clause toggles read their Checked state from the page's flags, so LayoutPage must be
 * assigned before these commands are queried or run. The data-model refresh command holds a
 * different page type and is enabled only when a resolved data model path exists.
 */
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.Transfer;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
    public abstract class QueryBuilderPageCommandBase : CommandBase
    {
        public QueryBuilderPageCommandBase()
        {
            Category = "QueryBuilder";
            // GetType() returns the concrete subclass, so each command gets its own class name
            // unless its constructor assigns Name afterwards, as most subclasses here do.
            Name = GetType().Name;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.TransferNew16);
        }

        /// <summary>
        /// Property to store reference to the page so command can easily execute the required 
        /// command through reference. 
        /// </summary>
        public WizardPageFilterQuerySource LayoutPage { get; set; }

    }

    public abstract class QueryBuilderPageShowBase : QueryBuilderPageCommandBase
    {
        public QueryBuilderPageShowBase()
        {
            // All three show commands share this check group name and are checkable, which places
            // them in one group.
            CheckGroupName = "QueryBuilderPageShow";
            IsCheckable = true;
        }
    }


    public class QueryBuilderPageShowFilters : QueryBuilderPageShowBase
    {
        public QueryBuilderPageShowFilters()
        {
            Name = "QueryBuilderPageShowFilters";
            Descriptor = Localizable.Commands.QueryBuilderPageShowFilters;

            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Filter16);
        }

        /// <summary>
        /// Checked mirrors the page's current flag instead of keeping its own state, and it reads
        /// LayoutPage without a null check.
        /// </summary>
        public override bool Checked => this.LayoutPage.ShowFilterControl;

        protected override void Perform()
        {
            this.LayoutPage.ShowFilters();
        }
    }

    public class QueryBuilderPageShowSortOrder : QueryBuilderPageShowBase
    {
        public QueryBuilderPageShowSortOrder()
        {
            Name = "QueryBuilderPageShowSortOrder";
            Descriptor = Localizable.Commands.QueryBuilderPageShowSortOrder;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.SortOrder16);
        }

        protected override void Perform()
        {
        }
    }

    public class QueryBuilderPageShowWhereClause : QueryBuilderPageShowBase
    {
        public QueryBuilderPageShowWhereClause()
        {
            Name = "QueryBuilderPageShowWhereclause";
            Descriptor = Localizable.Commands.QueryBuilderPageShowWhereClause;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.WhereClause16);
        }

        public override bool Checked => this.LayoutPage.ShowWhereControl;

        protected override void Perform()
        {
            this.LayoutPage.ShowWhereClause();
        }
    }

    public class QueryBuilderPageAddFilter1 : QueryBuilderPageCommandBase
    {
        public QueryBuilderPageAddFilter1()
        {
            // The literal Name drops the trailing 1 of the class name and replaces the type name
            // set by the base.
            Name = "QueryBuilderPageAddFilter";
            Descriptor = Localizable.Commands.QueryBuilderPageAddFilter;
        }

        /// <summary>
        /// Always enabled, whether or not LayoutPage is set.
        /// </summary>
        public override bool Enabled => true;
        
        protected override void Perform()
        {
            LayoutPage.AddFilter();
        }
    }

    /// <summary>
    /// Derives from CommandBase directly, so it sets its own category and name and holds a
    /// WizardPageDataModelBase instead of the query builder page.
    /// </summary>
    public class QueryBuilderPageRefreshDataModel : CommandBase
    {
        public QueryBuilderPageRefreshDataModel()
        {
            Name = GetType().Name;
            Category = "QueryBuilder";
            Descriptor = Localizable.Commands.QueryBuilderPageRefreshDataModel;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Refresh16);
        }

        public WizardPageDataModelBase LayoutPage { get; set; }

        /// <summary>
        /// False when no page is set, the page has no DataModelLayout, or that layout's resolved
        /// path is null; only all three present enables the refresh.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                if (LayoutPage == null)
                {
                    return false;
                }

                return LayoutPage.DataModelLayout != null 
                       && LayoutPage.DataModelLayout.DataModelPathResolved != null;
            }
        }

        protected override void Perform()
        {
            this.LayoutPage.RefreshDataModel();
        }
    }
}
