	/*
	 * Gets a chosen version of the item selected in the source control explorer. It first makes
	 * sure the server path has a local mapping, asking the user for a folder when needed, and then
	 * shows the get dialog. A get that reports false leads to the conflicting-changes view; every
	 * other outcome leads to the pending-changes view.
	 */
	using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.WindowsControls;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
	internal class SourceControlGetSpecificVersion : SourceControlCommandBase
	{
		public SourceControlGetSpecificVersion()
		{
			Descriptor = Localizable.Commands.SourceControlGetSpecificVersion;
			ToolbarImage = 
			MenuImage = IconManager.GetImage(Localizable.Images.GetSpecific16);
		}
		
		protected override void Perform()
		{
			try
			{
				var localPath = Provider.GetLocalPath(ExplorerControl.CurrentItem.ItemServerPath);
				if (string.IsNullOrEmpty(localPath))
				{
					FolderBrowserDialog folderBrowser = new FolderBrowserDialog();
					folderBrowser.Description = Localizable.Strings.PleaseSelectALocationMappingForThisItemInSourceControl;

					if (folderBrowser.ShowDialog() == DialogResult.OK)
					{
						Provider.MapPath(ExplorerControl.CurrentItem.ItemServerPath, folderBrowser.SelectedPath);
						localPath = Provider.GetLocalPath(ExplorerControl.CurrentItem.ItemServerPath);
					}
					else
					{
						return;
					}
				}
				var itemPaths = new string[] { localPath };
				
				// For example, if the provider returns false for the single local path,
				// ShowConflictingChanges receives that path. A cancelled dialog returns true and
				// leads to ShowPendingChanges(null).
				if (!GetSpecificVersion(itemPaths))
				{
					ProjectController.Instance.ShowConflictingChanges(itemPaths);
				}
				else 
				{
					ProjectController.Instance.ShowPendingChanges(null);
				}
			}
			catch (VcException ex)
			{
				InfoBox.ShowError(ex);
			}
		}

		/// <summary>
		/// Returns true for an empty path list, a cancelled dialog, or a provider error that was
		/// already shown to the user. Only a false from the provider counts as a failed get.
		/// </summary>
		private bool GetSpecificVersion(string[] itemPaths)
		{
			if (itemPaths.Length == 0) 
			{
				return true;
			}
			
			var getForm = new GetForm();
			bool wasGetPerformed;
			if (getForm.ShowDialog() == DialogResult.OK)
			{
				try
				{
					wasGetPerformed = Provider.GetSpecificVersion(itemPaths, true, getForm.CurrentGetOptions);
				}
				catch (VcException ex)
				{
					FormShowError.ShowError(ex);
					// Set to true so that the error does not also open the conflict view.
					wasGetPerformed = true;
				}
			}
			else
			{
				return true;
			}
			
			return wasGetPerformed;
		}
	}
}
