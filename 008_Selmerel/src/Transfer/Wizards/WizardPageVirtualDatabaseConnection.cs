/*
 * Defines the database connection page for a virtual database. The page only names its editor
 * control type. That editor restricts each DatabaseInfo it receives to the SQL Server and Oracle
 * providers and then hands it to the base editor.
 */
using System;
using System.Collections.Generic;
using Selmerel.Controls;
using Selmerel.Transfer;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "DatabaseConnectionPage", 
        Title = "Database Connection", 
        Tooltip = "Specify your database. Enter the database connection details and credentials for the database you want to use. " +
            "Or, you can use an existing data source by selecting it from the Data Source dropdown.")]
    public class WizardPageVirtualDatabaseConnection : WizardpageDataflowDbInfoAndSharedConnectionWPF
    {
        protected override Type EditorControlType => typeof(PageDataflowVirtualDbInfoAndSharedConnectionWPF);
    }

    /// <summary>
    /// Connection editor of the virtual database page.
    /// </summary>
    public class PageDataflowVirtualDbInfoAndSharedConnectionWPF : PageDataflowDbInfoAndSharedConnectionWPF
    {
        protected override void AssignDbInfo(DatabaseInfo dbInfo)
        {
            // The filter is set before the base call, so the base assignment already sees the
            // two-provider list. Any earlier filter on this dbInfo is replaced by a new list.
            dbInfo.providerFilter = new List<DataProviderType>
            {
                DataProviderType.SqlServer,
                DataProviderType.Oracle
            };

            base.AssignDbInfo(dbInfo);
        }
    }
}
