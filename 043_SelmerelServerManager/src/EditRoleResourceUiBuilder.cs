using System.Drawing;
using System.Windows.Forms;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class EditRoleResourceUiBuilder
    {
        public EditRoleResourceUiBuilder() 
        {
        }

        public static void AssignColumns(SelmerelDataGridView currentDataGrid)
        {
            //add column for the URL of the resource
            var urlColumn = new DataGridViewTextBoxColumn { HeaderText = @"URL", Name = @"URL" };
            currentDataGrid.Columns.Add(urlColumn);

            //hidden column for the complete URL of the resource
            var truncatedUrlColumn = new DataGridViewTextBoxColumn
            {
                HeaderText = @"URLComplete",
                Name = @"URLComplete",
                Visible = false
            };

            // The hidden column holds the full URL while the visible URL column may show a
            // shortened form, so lookups should read this one.
            currentDataGrid.Columns.Add(truncatedUrlColumn);

            //add column for the Description of the resource
            var descriptionColumn = new DataGridViewTextBoxColumn { HeaderText = @"Description", Name = @"Description" };
            currentDataGrid.Columns.Add(descriptionColumn);

            //add column for the HTTP Method attached with the resource
            var methodColumn = new DataGridViewImageColumn { HeaderText = @"Method", Name = @"Method" };
            // A 1x1 bitmap stands in for null so empty method cells show nothing instead of the
            // grid's default missing-image icon.
            methodColumn.DefaultCellStyle.NullValue = new Bitmap(1,1);
            currentDataGrid.Columns.Add(methodColumn);

            //add column for permission on the resource
            var permissionColumn = new DataGridViewImageColumn { HeaderText = @"Permission", Name = @"Permission" };

            // Column order here sets display order: URL, hidden full URL, Description, Method,
            // Permission.
            currentDataGrid.Columns.Add(permissionColumn);
        }
    }
}
