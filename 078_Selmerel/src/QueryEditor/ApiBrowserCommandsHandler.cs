/*
 * Static helpers that do three jobs for a RestApiSet: open its shared REST connection file, copy
 * an operation's URL to the clipboard, and edit the set's title and connection through a dialog.
 * Lookups go through JaldaLinContext.ProjectController. GetConnectionInfo is the shared step that
 * both the URL copy and the property edit use to read connection data by name. The URL copy runs
 * as one chain: build the base path, merge in connection parameters, then write the URL with query
 * placeholders. Any exception in that chain is shown in an error box.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.IDE;
using Selmerel.WindowsControls.RestApi;
using System;
using System.IO;
using System.Windows;

namespace Selmerel.QueryEditor {
	public class ApiBrowserCommandsHandler
	{	

		/// <summary>
		/// Compares the set's ApiSharedConnection, ignoring case, with each shared connection's
		/// file name without extension, and opens the first match in the project. When nothing
		/// matches, a validation message names the connection and the set path. An empty or null
		/// name skips both the search and the message. Example: the name "Orders" matches a file
		/// named ORDERS with any extension.
		/// </summary>
		internal static void OpenConnection(RestApiSet apiSet)
		{
			var found = false;

			var path = apiSet.ApiSharedConnection;

			var restConnections = JaldaLinContext.ProjectController?.GetAllSharedApiConnections();

			if (!string.IsNullOrEmpty(path))
			{
				foreach (var item in restConnections)
				{
					var title = Path.GetFileNameWithoutExtension(item.Path);
					if (!title.ToLower().Equals(path.ToLower()))
						continue;

					GetSact(item);

					found = true;
					JaldaLinContext.ProjectController?.OpenFile(item.Path);

					break;
				}

				HandleNotFound(apiSet, found);
			}
		}

        private static DataflowItemDataSharedRestApiConnection GetSact(SharedResourceFilePath item)
        {
            // Loads the shared resource XML at the item's path and returns its item data as a
            // shared REST connection. The result is null when loading returns nothing or the data
            // is another type.
            var persister = new SharedActionPersister(null, false, null);
            var sharedItem = persister.LoadXmlFromFile(item.Path);

            var sharedRestApiConnection = sharedItem?.ItemData as DataflowItemDataSharedRestApiConnection;
            return sharedRestApiConnection;
        }

        private static void HandleNotFound(RestApiSet apiSet, bool found)
		{
			if (!found)
			{
				InfoBoxWPF.ShowValidation(string.Format(Localizable.Messages.CannotFindRestConnection.Text, apiSet.ApiSharedConnection, apiSet.Fullpath));
			}
		}

		internal static void CopyPathToClipBoard(RestApiSet selectedPaneApiSet, TreeViewNode selectedNode)
		{

			try
			{
				string completePath = GetUrlWithoutParams(selectedPaneApiSet, selectedNode);

				RestParameterPropertiesList restParameters = (selectedNode?.Tag as RestOperation).RestParameterPropertiesList;

				VerifySharedConnectionParams(restParameters, selectedPaneApiSet);

				MakeUrl(restParameters, completePath);
			}
			catch (Exception exc)
			{
				InfoBoxWPF.ShowError(exc.Message);
			}
		}

		/// <summary>
		/// Adds each connection-level parameter whose name is not already in the operation's list,
		/// so an operation parameter with the same name wins. Nothing changes when the set has no
		/// connection info or that info has no parameters.
		/// </summary>
		private static void VerifySharedConnectionParams(RestParameterPropertiesList paramsList, RestApiSet selectedPaneApiSet)
		{
			var connectionInfo = GetConnectionInfo(selectedPaneApiSet);

			if (connectionInfo == null)
				return;

			RestParameterPropertiesList connParameters = connectionInfo.Parameters;

			if (connParameters == null)
				return;

			connParameters.ForEach(obj =>
			{
				if (!paramsList.Contains(obj.Name))
					paramsList.Add(obj);
			});
		}

		/// <summary>
		/// An empty base path shows the BaseUrlIsEmpty message instead of touching the clipboard.
		/// </summary>
		private static void MakeUrl(RestParameterPropertiesList restParameters, string completePath)
		{
			if (!string.IsNullOrEmpty(completePath))
			{
				CopyUrl(restParameters, completePath);
			}
			else
			{
				InfoBoxWPF.ShowValidation(Localizable.Messages.BaseUrlIsEmpty.Text);
			}
		}

		/// <summary>
		/// Uses the path as a template and appends one query parameter for each Query-located
		/// entry, in list order, whose value is its data type in angle brackets. Example: a
		/// parameter page with DataType Integer gets the value &lt;Integer&gt;. The clipboard is
		/// cleared first, so a failure before SetText leaves it empty.
		/// </summary>
		private static void CopyUrl(RestParameterPropertiesList restParameters, string completePath)
		{
			var queryParameter = new Url() { Template = completePath };

			Clipboard.Clear();

			if (restParameters != null)
			{
				restParameters.ForEach(item =>
				{
					if (item.ParameterType == RestParameterLocationType.Query)
					{
						queryParameter.AddQueryParameter(item.Name, "<" + item.DataType.ToString() + ">", false);
					}
				});
			}

			Clipboard.SetText(queryParameter?.GetFullUrl(true, false));
		}

		private static string GetUrlWithoutParams(RestApiSet selectedPaneApiSet, TreeViewNode selectedNode)
		{
			RestOperation operation = (selectedNode?.Tag as RestOperation);
			var resourcePath = operation?.ResourcePath;

			return DecorateOperationNode.GetCompleteUrl(selectedPaneApiSet.BaseUrl, resourcePath);
		}

		/// <summary>
		/// Shows the properties dialog prefilled with the set's connection and title. It returns
		/// the new title only when the user presses OK and changed at least one of the two values.
		/// Otherwise it returns an empty string and leaves the set as it was.
		/// </summary>
		internal static string EditProperties(RestApiSet apiSet)
		{
			var apiPropertiesForm = new FormRestApiConnPropertiesWPF()
			{
				ApiConnection = apiSet.ApiSharedConnection,
				ApiName = apiSet.Title
			};

			apiPropertiesForm.ShowDialog();

			if (apiPropertiesForm.MessageBoxResult != MessageBoxResult.OK)
				return string.Empty;

			if (!IsAnyChange(apiSet, apiPropertiesForm))
				return string.Empty;

			SetUpdated(apiSet, apiPropertiesForm);

			return apiPropertiesForm.ApiName;
		}

		/// <summary>
		/// The connection name must be stored before GetConnectionInfo runs, because the lookup
		/// reads it from the set. BaseUrl and AuthInfo become null when no connection is found.
		/// </summary>
		private static void SetUpdated(RestApiSet apiSet, FormRestApiConnPropertiesWPF apiPropertiesForm)
		{
			apiSet.Title = apiPropertiesForm.ApiName;
			apiSet.ApiSharedConnection = apiPropertiesForm.ApiConnection;
			var connectionInfo = GetConnectionInfo(apiSet);
			apiSet.BaseUrl = connectionInfo?.BaseUrl;
			apiSet.AuthInfo = connectionInfo?.AuthenticationInfo;
		}

		public static RestApiConnectInfo GetConnectionInfo(RestApiSet apiSet)
		{
			return JaldaLinContext.ProjectController?.GetApiSharedConnection(apiSet.ApiSharedConnection);
        }

		/// <summary>
		/// String != is an ordinal comparison, so a change in letter case alone counts as a change.
		/// </summary>
		private static bool IsAnyChange(RestApiSet restApiSet, FormRestApiConnPropertiesWPF apiPropertiesForm)
		{
			return restApiSet.Title != apiPropertiesForm.ApiName ||
				   restApiSet.ApiSharedConnection != apiPropertiesForm.ApiConnection;
		}
	}
}
