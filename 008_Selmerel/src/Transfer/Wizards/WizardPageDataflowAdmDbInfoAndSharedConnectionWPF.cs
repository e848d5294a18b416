/*
 * Database connection page that reuses its parent's navigation check and only swaps the editor
 * control it creates.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Controls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "DatabaseConnectionPage", Title = "Database Connection", Tooltip = "Specify your database. Enter the database connection details and credentials for the database you want to use. Or, you can use an existing data source by selecting it from the Data Source dropdown.")]
    public class WizardPageDataflowAdmDbInfoAndSharedConnectionWPF : WizardpageDataflowDbInfoAndSharedConnectionWPF
    {
        /// <summary>
        /// The inherited CanMoveNext reads editorControl as
        /// PageDataflowDbInfoAndSharedConnectionWPF. This editor must therefore be that type or
        /// derive from it, or the check throws NullReferenceException.
        /// </summary>
        protected override Type EditorControlType => typeof(PageDataflowAdmDbInfoAndSharedConnectionWPF);
    }
}
