/*
 * Database connection page whose forward navigation is decided entirely by its editor control.
 * Backward navigation keeps the base rule.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer;


namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "DatabaseConnectionPage", Title = "Database Connection", Tooltip = "Specify your database. Enter the database connection details and credentials for the database you want to use. Or, you can use an existing data source by selecting it from the Data Source dropdown.")]
    public class WizardPageDataflowDbInfoBaseWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(PageDataflowDbInfoBaseWPF);

        public override bool CanMoveBack
        {
            get
            {
                // Only passes through to the base page, so overriding it here changes nothing.
                return base.CanMoveBack;
            }
        }

        public override bool CanMoveNext
        {
                get
                {
                    // The base page's CanMoveNext is not consulted; the editor alone decides. If
                    // editorControl is not a PageDataflowDbInfoBaseWPF, the as-cast yields null
                    // and the property access throws.
                    return (editorControl as PageDataflowDbInfoBaseWPF).CanMoveNext;
                }
        }
    }
}
