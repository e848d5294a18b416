/*
 * Edits one server-side user's list of per-role API products. Both public operations reload the
 * user from the server by id, change that user's product list for the current role in memory, and
 * then write the whole user back with UpdateClientUser. DeleteClientUser removes the entry whose
 * role name matches the role, while SaveUser copies the name and then replaces or appends a
 * product. When the server returns no user for the id, both operations stop without writing.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.ServerManager
{
	public class ClientUserManager
	{
		private User ClientUser;
		private Role CurrentRole;

		public static ITransferServerProxy Server
		{
			get
			{
				return JaldaLinContext.Client.Servers.Current;
			}
		}
		public ClientUserManager(User clientUser, Role CurrentRole)
		{
			this.ClientUser = clientUser;
			this.CurrentRole = CurrentRole;
		}

		public void DeleteClientUser()
		{
			var usersInDatabase = Server.LoadUser(ClientUser.Id);

			if (usersInDatabase == null)
			{
				return;
			}

			DeleteOrUpdateAPIProducts(usersInDatabase, CurrentRole);
		}

		private void DeleteOrUpdateAPIProducts(User clientInDatabase, Role CurrentRole)
		{
			var apiProductsFromDB = clientInDatabase.GetAPIProducts();

			// SingleOrDefault throws if two products share the role name. If no product matches,
			// the list is still written back unchanged.
			var apiProducttForSelectedRole = apiProductsFromDB.SingleOrDefault(cRole => cRole.Rolename == CurrentRole.Name);

			if (apiProducttForSelectedRole != null)
			{
				apiProductsFromDB.Remove(apiProducttForSelectedRole);
			}
			// When no products remain, the list is stored as null rather than as an empty list.
			clientInDatabase.SetAPIProducts(apiProductsFromDB.Count > 0 ? apiProductsFromDB : null);
			Server.UpdateClientUser(clientInDatabase);
		}
		public bool SaveUser()
		{
			// This load and the merge below sit outside the try, so their exceptions reach the
			// caller instead of the error box.
			var usersInDatabase = Server.LoadUser(ClientUser.Id);
			if (usersInDatabase != null)
			{
				UpdateAPIProducts(usersInDatabase, ClientUser);
				try
				{
					Server.UpdateClientUser(usersInDatabase);
					return true;
				}
				catch (Exception e)
				{
					InfoBoxWPF.ShowError(e);
					return false;

				}
			}
			return false;
		}

		private void UpdateAPIProducts(User clientInDatabase, User newClient)
		{
			if (newClient.Name != clientInDatabase.Name)
			{
				clientInDatabase.Name = newClient.Name;
			}

			var apiProducts = clientInDatabase.GetAPIProducts();
			// Only the first product of the edited user is read, and an empty list throws here.
			// The callers in UserManagementControlWPF set that list to a single entry for the
			// current role.
			var newRole = newClient.GetAPIProducts()[0];
			// Products are matched by role name. For example, stored [A, B] with a new B' gives
			// [A, B'], and a new C gives [A, B, C], so the user's other roles are kept.
			var index = apiProducts.FindIndex(c => c.Rolename == newRole.Rolename);
			if (index > -1)
			{
				apiProducts[index] = newRole;
				clientInDatabase.SetAPIProducts(apiProducts);
			}
			else
			{
				apiProducts.Add(newRole);
				clientInDatabase.SetAPIProducts(apiProducts);
			}
		}
	}
}
