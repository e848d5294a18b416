/*
 * Database connection page with shared connection support. Forward navigation is left entirely to
 * its editor control.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Controls;
using Selmerel.BaseControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "DatabaseConnectionPage", Title = "Database Connection", Tooltip = "Specify your database. Enter the database connection details and credentials for the database you want to use. Or, you can use an existing data source by selecting it from the Data Source dropdown.")]
    public class WizardpageDataflowDbInfoAndSharedConnectionWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(PageDataflowDbInfoAndSharedConnectionWPF);


        public override bool CanMoveNext
        {
            get
            {
                // The base page's CanMoveNext is not consulted. The as-cast yields null, and the
                // access throws, when the editor is not a PageDataflowDbInfoAndSharedConnectionWPF
                // or a type derived from it.
                return (editorControl as PageDataflowDbInfoAndSharedConnectionWPF).CanMoveNext;
            }
        }
    }
}
