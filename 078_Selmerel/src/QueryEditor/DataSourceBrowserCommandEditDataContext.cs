/*
 * Lets the user edit the data context of the shared-action document behind the selected data
 * source node. Enabled requires a source of type file, database or REST API and a layout with at
 * least one element in the project's archive metadata. Perform loads the document from disk, edits
 * a serialized copy in a modal form and writes the copy back only when the form returns true.
 */
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.QueryEditor
{
	public class DataSourceBrowserCommandEditDataContext : DbBrowserCommandBase
	{
		public DataSourceBrowserCommandEditDataContext()
		{
			Descriptor =
				new LocalizableCommand { MenuItemText = "Edit Data Context", TooltipText = "Edit Data Context" };
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.GearMulti);
		}

		public override bool Enabled => SupportsDataContext() && HasLayout();

		private bool HasLayout()
		{
			// Looks up metadata by the node's relative path, while Perform loads the file by its
			// FilePath.
			string atlPath = DataSourceBrowserControl?.GetSelectedNode()?.RelativeFilePath;

			if (string.IsNullOrEmpty(atlPath))
				return false;

			IProjectController projectController = Core.JaldaLinContext.ProjectController;

			// Any null along the chain gives a null count, and null > 0 is false in C#, so missing
			// metadata disables the command just as an empty element list does.
			int? elementsCount = projectController?
				.GetArchive()?
				.AtlSharedItemsProvider?
				.GetAtlItemMeta(atlPath)?
				.Elements.Count;


			return elementsCount > 0;
		}

		private bool SupportsDataContext()
		{
			SourceType? type = DataSourceBrowserControl?.GetSelectedNode()?.GetSourceType();
			// A null type, from no control or no selected node, matches none of the three patterns
			// and gives false.
			return type is SourceType.File or SourceType.Database or SourceType.RestApi;
		}

		protected override void Perform()
		{
			try
			{
				var atlPath = DataSourceBrowserControl?.GetSelectedNode()?.FilePath;
				if (string.IsNullOrEmpty(atlPath) || !IdeManager.Instance.ProjectController.FileExists(atlPath))
					return;

				var atlDocument = new SharedActionPersister()
					.LoadXmlFromFile(atlPath);

				// clone it because we don't want to change is unless user saves changes
				atlDocument = atlDocument.CloneWithXmlSerialization();
				// The copy is renamed to the file path, and that copy is what gets saved.
				atlDocument.Name = atlPath;

				// Only the first action is edited; a document with no actions gives null and stops
				// at the check below.
				var atlAction = atlDocument.Actions.FirstOrDefault();

				if (atlAction?.ItemData is not IHasLayout hasLayout || hasLayout.Layout is not ISupportsDataContext)
					return;

				var contextForm = GetDataContextForm(hasLayout, atlDocument, atlAction.Name);

				// Only a true result saves the copy back to the same path; otherwise the copy is
				// dropped and the file is left as it was.
				bool dataContextUpdated = contextForm.ShowDialog() == true;

				if (dataContextUpdated)
					new SharedActionPersister().SaveXmlToFile(atlDocument, atlPath);

			}
			catch (Exception ex)
			{
				// Errors from loading, cloning, the dialog and saving all end up here in an error
				// box.
				InfoBoxWPF.ShowError(ex);
			}
		}

		private DataContextFormWPF GetDataContextForm(IHasLayout itemData, SharedAction document, string actionName)
		{
			DataContextFormWPF form = new(document, actionName)
			{
				WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
				ItemData              = itemData
			};

			return form;
		}

	}
}
