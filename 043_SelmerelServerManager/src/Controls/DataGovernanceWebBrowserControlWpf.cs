/*
 * Gathers the signed-in user's name, role, access token and current server address, then writes
 * them into the embedded web view's localStorage by running one setItem script per key. The role
 * comes from the current server's user list: the entry that matches both the user's name and email
 * is chosen, and the text of the first "string" element in its XML is read. BuildLocalStorageModel
 * assembles the model, and SetLocalStorageItems then sends the scripts in a fixed order, awaiting
 * each before the next.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.ServerManager.Controls
{
	/// <summary>
	/// Represents a WPF control that displays a web browser.
	/// </summary>
	public class DataGovernanceWebBrowserControlWpf : WebViewBrowserControlWPF
	{
		private bool _isLocalStorageSet;

		private async Task SetItemsInLocalStorage()
		{
			var localStorageModel = await BuildLocalStorageModel();
			await SetLocalStorageItems(localStorageModel);
		}

		private async Task<DataGovernanceWebBrowserLocalStorageModel> BuildLocalStorageModel()
		{
			// A missing user, blank XML or a document with no "string" element all end as an empty
			// role, and the ?? also covers a null InnerText.
			var userRole = TryGetUserRole(await GetUserRoleFromCurrentServerAsync()) ?? string.Empty;

			return CreateLocalStorageModel(userRole);
		}

		private static async Task<string> GetUserRoleFromCurrentServerAsync()
		{
			var allUsers        = await JaldaLinContext.Client.Servers.Current.GetAllUsersAsync();
			var currentUsername = JaldaLinContext.Client.UserContext.Name;
			var currentEmail    = JaldaLinContext.Client.UserContext.Email;

			// Both name and email must match; if several users match the first one is used, and if
			// none does the result is null.
			var authenticatedUser = allUsers.FirstOrDefault(user => user.Name == currentUsername && user.EmailAddress == currentEmail);

			return authenticatedUser?.XmlData;
		}

		private static DataGovernanceWebBrowserLocalStorageModel CreateLocalStorageModel(string userRole)
		{
			return new()
			{
				UserName        = JaldaLinContext.Client.UserContext.Name,
				UserRole        = userRole,
				UserAccessToken = JaldaLinContext.UserAccess.AuthToken
			};
		}

		private static string? TryGetUserRole(string userRole)
		{
			if (string.IsNullOrWhiteSpace(userRole))
			{
				return string.Empty;
			}

			var xml = new XmlDocument();
			// LoadXml throws XmlException on malformed XML, and nothing here catches it.
			xml.LoadXml(userRole);

			var nodes = xml.GetElementsByTagName("string");

			return nodes.Count > 0 ? nodes[0]?.InnerText : string.Empty;
		}

		private async Task SetLocalStorageItems(
			DataGovernanceWebBrowserLocalStorageModel localStorageModel)
		{
			await WebView.InvokeScript(GenerateLocalStorageItem(string.Empty, string.Empty));
			await WebView.InvokeScript(GenerateLocalStorageItem(
				DataGovernanceWebBrowserConstant.LocalStorageKeyUserName,
				localStorageModel.UserName));
			await WebView.InvokeScript(GenerateLocalStorageItem(
				DataGovernanceWebBrowserConstant.LocalStorageKeyUserRoles,
				localStorageModel.UserRole));
			await WebView.InvokeScript(GenerateLocalStorageItem(
				DataGovernanceWebBrowserConstant.LocalStorageKeyAccessToken,
				localStorageModel.UserAccessToken));
			await WebView.InvokeScript(GenerateLocalStorageItem(
				DataGovernanceWebBrowserConstant.LocalStorageKeyGlobalUri,
				localStorageModel.ServerUri));
			await WebView.InvokeScript(GenerateLocalStorageItem(
				DataGovernanceWebBrowserConstant.LocalStorageKeyIsTimeOut,
				localStorageModel.IsTimeOut.ToString()));
			await WebView.InvokeScript(GenerateLocalStorageItem(
				DataGovernanceWebBrowserConstant.LocalStorageKeyIsLorlaviaDesktop,
				localStorageModel.IsDesktop.ToString()));
		}

		private static string GenerateLocalStorageItem(string key, string value)
		{
			// With addDoubleQuotes set to true, each argument is escaped and wrapped in double
			// quotes, so key name and value bob produce localStorage.setItem("name", "bob"), and a
			// quote inside a value cannot end the string literal.
			return $"localStorage.setItem({System.Web.HttpUtility.JavaScriptStringEncode(key, true)}, {System.Web.HttpUtility.JavaScriptStringEncode(value, true)})";
		}
	}
}
