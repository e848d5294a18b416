/*
 * Removes the selected filter item from the query builder page; it is enabled only when the page
 * is set and reports that a filter element can be deleted.
 */
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
    public class QueryBuilderPageRemoveFilter1 : QueryBuilderPageCommandBase
    {
        public QueryBuilderPageRemoveFilter1()
        {
            Name = "QueryBuilderPageRemoveFilter";
            Descriptor = Localizable.Commands.QueryBuilderPageRemoveFilter;
        }

        public override bool Enabled => LayoutPage != null && LayoutPage.CanDeleteFilterElement;

        protected override void Perform()
        {
            this.LayoutPage.RemoveSelectedItem();
        }
    }
}
