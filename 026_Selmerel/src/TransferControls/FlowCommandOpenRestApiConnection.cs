/*
 * Opens the shared API connection file named by the selected REST OpenAPI action. It first
 * requires an open project. It then compares each shared connection's file name, without its
 * extension and ignoring case, with the action's connection name, and opens the first match. If
 * none matches it shows a validation warning; errors appear in an error box.
 */
using System.IO;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class FlowCommandOpenRestApiConnection : FlowCommandBase
{
	public FlowCommandOpenRestApiConnection()
	{
		Name = GetType().Name;
		Descriptor = Localizable.Commands.FlowCommandOpenRestApiConnection;
	}

	protected override void Perform()
	{
		try
		{
			if (!CheckIfProjectOpen())
			{
				return;
			}

			bool found = false;
			var sharedConnectionName = (SelectedAction?.ItemData as DataflowItemDataRestOpenApi)?.SharedConnectionName;

			List<SharedResourceFilePath> apiConnections = JaldaLinContext.ProjectController?.GetAllSharedApiConnections();

			// With no connection name, or an action that is not a REST OpenAPI step, nothing is
			// opened and no warning appears.
			if (!string.IsNullOrEmpty(sharedConnectionName))
			{
				foreach (SharedResourceFilePath apiConnection in apiConnections)
				{
					// For example, a file named Orders.api matches the connection name "ORDERS".
					if (Path.GetFileNameWithoutExtension(apiConnection.Path).ToLower().Equals(sharedConnectionName.ToLower()))
					{
						found = true;

                        JaldaLinContext.ProjectController?.OpenFile(apiConnection.Path);

						break;
					}
				}

				HandleNotFound(sharedConnectionName, found);
			}
		}
		catch (Exception e)
		{
			InfoBoxInvoker.ShowError(Form, e);
		}
	}

	/// <summary>
	/// Takes the search result so that the caller can run it unconditionally after the loop.
	/// </summary>
	private static void HandleNotFound(string sharedConnectionName, bool found)
	{
		if (!found)
		{
			InfoBoxWPF.ShowValidation(
				string.Format(Localizable.Messages.CannotFindRestConnectionForRestClient.Text, sharedConnectionName));
		}
	}

	private static bool CheckIfProjectOpen()
	{
		if (IdeManager.Instance.ProjectController?.CurrentProjectPath == null)
		{
			InfoBoxWPF.ShowValidation(Localizable.Messages.AProjectMustBeOpenToExecuteThisCommand.Text);
			return false;
		}
		return true;
	}
}
