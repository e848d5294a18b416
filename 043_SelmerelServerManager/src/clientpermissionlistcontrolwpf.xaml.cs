/*
 * Lists pending client requests for API product access in a grid and lets an operator grant or
 * refuse each one. The constructor wires the selection handler, builds the toolbar and defines the
 * columns. Rows are added only when RefreshItems or ShowAllPermissionsRequired is called. A click
 * in either button column sends the selected request to GrantAccess or RevokeAccess, chosen by
 * column header. When that action goes through, both methods delete the request on the server and
 * reload the whole grid.
 */
using Selmerel.BaseControls;
using Selmerel.WindowsControls;
using System.Linq;
using System.Windows.Controls;

namespace Selmerel.ServerManager
{
	/// <summary>
	/// Interaction logic for ClientPermissionListControlWPF.xaml
	/// </summary>
	public partial class ClientPermissionListControlWPF : BaseUserControlWPF
	{
		/// <summary>
		/// Row type for the grid: it carries every field of a request plus two caption strings that
		/// the button columns bind to.
		/// </summary>
		private class ClientRole : Core.ClientRolesPermission
		{
			public string GrantAccess { get; set; }

			public string DenyAccess { get; set; }
		}

		public ClientPermissionListControlWPF()
        {
            InitializeComponent();
			selmerelDataGridViewPermissions.SelectedCellsChanged += SelmerelDataGridViewPermissions_SelectedCellsChanged;
			BuildToolBar();
			BuildGrid();
        }


		private void SelmerelDataGridViewPermissions_SelectedCellsChanged(object sender, System.Windows.Controls.SelectedCellsChangedEventArgs e)
		{
            var selectedPermission = (Selmerel.Core.ClientRolesPermission)selmerelDataGridViewPermissions.SelectedItem;
            if (selectedPermission == null || selmerelDataGridViewPermissions.CurrentColumn == null)
                return;

            // The header text must match the names passed to AddColumn in BuildGrid; a renamed
            // column without matching cases sends its clicks to the default branch, which does
            // nothing.
            switch (selmerelDataGridViewPermissions.CurrentColumn.Header)
            {
                case "Grant Access":
					GrantAccess(selectedPermission);
                    break;
                case "Revoke Access":
					RevokeAccess(selectedPermission);
                    return;
                default:
                    return;
            }
        }

        private void GrantAccess(Core.ClientRolesPermission permission)
        {
            var apiProduct = new Core.APIProduct
            {
                Rolename = permission.RoleName,
                IsActivated = true
            };

            // The user's API products are replaced by a list holding only the requested product,
            // marked activated, before the save.
            Core.User user = Server.LoadUser(permission.UserId);
			var apiProducts = new System.Collections.Generic.List<Core.APIProduct>(1){apiProduct};

			user.SetAPIProducts(apiProducts);

			// SingleOrDefault yields null when no role has this name and throws if more than one
			// does.
			var apiProductForUser = Server.LoadRoles().SingleOrDefault(r => r.Name == permission.RoleName);

			ClientUserManager clientUserManager = new ClientUserManager(user, apiProductForUser);

			var userEdited = clientUserManager.SaveUser();

			// The request is deleted only when SaveUser reports success, so after a failed save it
			// stays listed for another attempt.
			if (userEdited)
			{
                Server.DeleteRequestPermission(permission.Id);
                RefreshItems();
			}

            InfoBoxWPF.ShowMessage
                (string.Format(Localization.Localizable.Messages.PermissionGivenToUserP0WithAPIProductP1.Text,
                               permission.UserName, permission.RoleName));
        }

        private void BuildToolBar()
        {
            ClientGridToolBarBuilder gridToolbarBuilder = new ClientGridToolBarBuilder(this);
            gridToolbarBuilder.BuildClientPermissionToolbar(selmerelToolbar);
        }

        private void RevokeAccess(Core.ClientRolesPermission permission)
        {
			var denyAccessMessage = Localization.Localizable.Messages.ConfirmDenyAccessP0.Text;
			if (InfoBoxWPF.ShowYesNo(string.Format(denyAccessMessage, permission.RoleName))
                == System.Windows.MessageBoxResult.Yes)
            {
                Server.DeleteRequestPermission(permission.Id);
                RefreshItems();
            }
        }

        public void RefreshItems()
        {
            // Clearing first stops the reload from duplicating rows already shown.
            selmerelDataGridViewPermissions.Items.Clear();
            ShowAllPermissionsRequired();
        }

        public void ShowAllPermissionsRequired()
        {
            var requestedPermission = Server.GetAllClientRolesPermissions();
            foreach (var request in requestedPermission)
            {
				// Each request is copied into the private ClientRole row type for display.
				AddRow(new ClientRole
				{
					Id = request.Id,
					UserId = request.UserId,
					UserName = request.UserName,
					RoleName = request.RoleName,
					CreateDtTm = request.CreateDtTm
				});
			}
        }

		private void BuildGrid()
        {
			AddColumn("Client Name", "UserName");
			AddColumn("API Product", "RoleName");
			AddColumn("Requested time (UTC)", "CreateDtTm");
			AddColumn("Grant Access", "GrantAccess", true);
			AddColumn("Revoke Access", "DenyAccess", true);
		}

		/// <summary>
		/// Captions are set here, so each row added through this method shows text in both button
		/// columns.
		/// </summary>
		private void AddRow(ClientRole permission)
		{
			permission.GrantAccess = "Grant Access";
			permission.DenyAccess = "Deny Access";
			selmerelDataGridViewPermissions.Items.Add(permission);

		}

		private void AddColumn(string name, string binding, bool buttonColumn = false)
        {
            if (buttonColumn)
            {
				selmerelDataGridViewPermissions.AddButtonColumn(name, binding);
            }
            else
            {
				selmerelDataGridViewPermissions.AddTextColumn(name, binding, false);
			}
		}
	}
}
