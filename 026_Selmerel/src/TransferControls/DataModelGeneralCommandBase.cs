/*
 * Base for data-model diagram commands: gives typed access to the active diagram view and its
 * data-model document, and writes a copy of the current document under a new name, either through
 * the open project or to a folder the user picks. After the copy is written and opened, every view
 * is removed from the current document.
 */
using Selmerel.Transfer;
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.WindowsControls;
using System.Linq;

namespace Selmerel.TransferControls
{
	public abstract class DataModelGeneralCommandBase : DataModel2CommandBase
	{
		protected DataModelGeneralCommandBase() => Category = "DataModel";
		public DataModelDocument DataModelDocument => DataFlowView?.DataModel?.FlowDocument;
		public DiagramViewDataModelGeneralWpf DataFlowView => DiagramView as DiagramViewDataModelGeneralWpf;
		protected DiagramViewDataModelBaseWpf DataFlowViewBase => DiagramView as DiagramViewDataModelBaseWpf;
		/// <summary>
		/// True when the main action or any selected action carries date-dimension item data.
		/// </summary>
		protected bool IsDissectedDimension => Action.ItemData is AbstractDataModelItemDataDateDimension ||Actions.Any(a => a.ItemData is AbstractDataModelItemDataDateDimension);
		protected DataModelDocument DataModel => DataFlowViewBase.DiagramDocument.FlowDocument as DataModelDocument;
		protected void CreateDataModelDocument(string addendum)
		{
			// The project route is taken only when a project is open and it reports the document's
			// file as present; otherwise the user is asked for a folder.
			if (JaldaLinContext.Client.ProjectController?.CurrentProjectPath != null &&
			    JaldaLinContext.Client.ProjectController.FileExists(Document.Name))
				CreateDocumentInProject(addendum);
			else CreateDocumentAtLocation(addendum);
		}
		private void CreateDocumentAtLocation(string addendum)
		{
			// Any answer other than Yes aborts by throwing, as does an empty folder choice below.
			if (InfoBoxWPF.ShowYesNo(
				    $"No relevent project opened. Would you like to select a location to save the {addendum} file?") !=
			    System.Windows.MessageBoxResult.Yes)
				throw new System.Exception("Please open a relevant project or specify an output location.");

			var docName = FilePath.GetFileNameWithoutExtension(Document.Name) + addendum;
			var docDir = GetDirectory(System.IO.Path.GetDirectoryName(Document.Name), FileUsage.Write);

			if (string.IsNullOrEmpty(docDir))
				throw new System.Exception("Please open a relevant project or specify an output location.");

			// The name is the base name plus the addendum, e.g. "Sales" with "_IV" gives
			// "Sales_IV", made unique within the target folder.
			docName = FilePath.GetUniqueFileName(docDir, docName, FileType.InformationVaultModel);
			var finalPath = FilePath.Combine(docDir, docName);
			Document.Save(finalPath, null);
			IdeManager.Instance.CreateFileDocumentAndOpen(finalPath);

			// The names are copied to a list first so that RemoveView does not change the
			// collection being enumerated.
			Document.Views.Select(view => view.Name).ToList().ForEach(Document.RemoveView);
		}

		private void CreateDocumentInProject(string addendum)
		{
			var docDir = System.IO.Path.GetDirectoryName(Document.Name);
			var docName = FilePath.GetFileNameWithoutExtension(Document.Name) + addendum;

			docName = FilePath.GetUniqueFileName(docDir, docName, FileType.InformationVaultModel);
			var finalPath = FilePath.Combine(docDir, docName);
			var tempPath = System.IO.Path.Combine(TempFileManager.GetTempPath(), docName);
			string GetParentRelativeToProject() => System.IO.Path.GetDirectoryName(new UriPath(System.IO.Path.GetRelativePath(JaldaLinContext.ProjectController
				.CurrentProjectPath, finalPath).Replace("..\\","")).Path);

			// The copy is saved with a fresh Guid so it does not share the source's id, and the
			// source's id is put back right after saving.
			var sourceId = DataModelDocument.UniqueId;
			DataModelDocument.UniqueId = System.Guid.NewGuid();
			Document.Save(tempPath, null);
			DataModelDocument.UniqueId = sourceId;
			// The temp file is added to the project under the final file's folder relative to the
			// project root, then opened from its final path; the temp copy is deleted last.
			JaldaLinContext.ProjectController.AddFile(tempPath, GetParentRelativeToProject());
			JaldaLinContext.ProjectController.OpenFile(finalPath);

			Document.Views.Select(view => view.Name).ToList().ForEach(Document.RemoveView);

			FilePath.DeleteFileIfExists(tempPath);
		}
	}
}
