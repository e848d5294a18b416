/*
 * Holds the values written to the web view's localStorage, defaulting to empty strings, not timed
 * out, and desktop.
 */
using Selmerel.Core;

namespace Selmerel.ServerManager.Controls
{
	public class DataGovernanceWebBrowserLocalStorageModel
	{
		public bool IsTimeOut { get; set; }

		/// <summary>
		/// Read from the current server on every access and lowercased, so the URI is not stored in
		/// the model.
		/// </summary>
		public string ServerUri => JaldaLinContext.Client.Servers.Current.ServerUri.ToLower();

		public string UserName { get; set; } = string.Empty;

		public string UserRole { get; set; } = string.Empty;

		public string UserAccessToken { get; set; } = string.Empty;

		public bool IsDesktop { get; set; } = true;
	}
}
