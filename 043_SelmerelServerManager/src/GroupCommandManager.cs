/*
 * Carries out the commands for a selected API product group in the server browser: adding,
 * deleting and copying API products, and opening document windows for a role's users and
 * resources, for subscription requests and for the users list. Add and copy show a modal form and
 * add a tree node only when the form returns a product. Delete asks first, then deletes the
 * product on the current server, notifies resource windows and removes the node.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.ServerManager.Controls;
using Selmerel.ServerManager.Controls.WPF;
using Selmerel.WindowsControls;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.ServerManager;

public class GroupCommandManager
{
	private readonly ServerBrowserControlWPF _View;

	public GroupCommandManager(ServerBrowserControlWPF control)
	{
		_View = control;
	}

	public void AddNewAPIProduct()
	{
		var group = _View.SelectedNode;

		var apiReleasePackageForm = new FormAddNewApiProductWPF();

		apiReleasePackageForm.ShowDialog();

		var apiReleasePackage = apiReleasePackageForm.GetNewAPIProduct();

		if (apiReleasePackage != null)
		{
			group.Items.Add(new TreeSubNodeAPIProducts(apiReleasePackage));
		}

		// The group is expanded even when the form returns nothing.
		group.IsExpanded = true;
	}

	public void DeleteAPIProduct()
	{
		var group = _View.SelectedNode;

		var result = InfoBoxWPF.ShowYesNo(null, Localizable.Strings.DeleteAPIProduct);

		if (result == MessageBoxResult.Yes)
		{
			JaldaLinContext.Client.Servers.Current.DeleteAPIProduct(((Role)group.Tag).Id);
			
			EditResourceWindowNotifier.RoleRemoved(group.Tag as Role);
			_View.RemoveFromTree(group);
		}
	}

	internal void CopyAPIProduct()
	{
		var treenode = _View.SelectedNode;
		// The clone's Id is reset to 0 and its Name is cleared, so the form works on a copy that
		// is not tied to the original role's Id or name.
		var role = ((Role)treenode.Tag).CloneWithXmlSerialization(false);

		role.Id = 0;
		role.Name = string.Empty;

		var copyAPIProductUIWindow = new FormEditAPIProductInfoWPF(role);
		copyAPIProductUIWindow.ShowDialog();

		// The copy is added under the parent of the selected node, beside the original.
		if (copyAPIProductUIWindow.GetCopiedAPIProduct() != null)
		{
			(treenode.Parent as TreeViewNode).Items.Add(
				new TreeSubNodeAPIProducts(copyAPIProductUIWindow.GetCopiedAPIProduct()));
		}
	}

	internal void EditUsersAndResources(Role role)
	{
		var uiId = string.Format(Localizable.Strings.EditRoleResourceFor, role.Name);
		var userAccess = DocumentWindowsHelper.OpenWithType(typeof(DocumentWindowClientAuthenticationWPF), uiId) as DocumentWindowClientAuthenticationWPF;

		// A null result from OpenWithType, or a window of another type, ends the call without
		// setting the role.
		if (userAccess == null)
		{
			return;
		}

		userAccess._CurrentRoleInformation = role;
	}

	internal void OpenClientRequestWindow()
	{
		var requestWindow = DocumentWindowsHelper.OpenWithType(typeof(DocumentWindowClientPermissionWPF), "Subscription Requests") as DocumentWindowClientPermissionWPF;
		requestWindow?.ShowData();
	}

	internal void OpenClientUsersList()
	{
		var userList = DocumentWindowsHelper.OpenWithType(typeof(DocumentWindowClientUsersListWPF), "Users List") as DocumentWindowClientUsersListWPF;

		if (userList == null)
		{
			return;
		}

		userList.Text = "Users List";
	}
}
