using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Transfer;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// Database connection page whose provider choices are limited to SQL Server and Oracle.
    /// </summary>
    [PageProperties(ImageName = "DatabaseConnectionPage", 
        Title = "Database Connection", 
        Tooltip = "Specify your database. Enter the database connection details and credentials for the database you want to use. " +
            "Or, you can use an existing data source by selecting it from the Data Source dropdown.")]
    public class WizardPageVirtualDatabaseConnection : WizardpageDataflowDbInfoAndSharedConnection
    {
        private IContainer components;

        protected override void AssignDbInfo(DatabaseInfo dbInfo)
        {
            // This replaces any provider filter already on dbInfo, and it is set before dbInfo is
            // handed to the control.
            dbInfo.providerFilter = new List<DataProviderType>
            {
                DataProviderType.SqlServer,
                DataProviderType.Oracle
            };

            base.AssignDbInfoToControl(dbInfo);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // WizardPageVirtualDatabaseConnection
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Margin = new Padding(4);
            this.Name = "WizardPageVirtualDatabaseSource";
            this.Size = new Size(635, 556);
            this.ResumeLayout(false);
        }
    }
}
