/*
 * Shows the add new item dialog. When the user confirms, it creates a new document of the chosen
 * type and uses the created file name, without its extension, as the document's identifier.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.IDE;
using System.Windows.Media;

namespace Selmerel.QueryEditor
{
	internal class QueryEditorCommandCreateNewDocument : QueryEditorCommandBase
	{
		public QueryEditorCommandCreateNewDocument()
		{
			this.Descriptor = Localizable.Commands.QueryEditorCommandCreateNewDocument;
			
			
			ImageSource smallImage = IconManager.GetImage(Localizable.Images.Item16,ImageMode.Grayscale);
			object largeImage = smallImage;
			ToolbarImage = smallImage;
			MenuImage = largeImage;
		}

		/// <summary>
		/// Enabled regardless of the selected document, because it does not use the query editor.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				return true;
			}
		}

		protected override void Perform()
		{
			FormAddNewProjectItemWPF form = new FormAddNewProjectItemWPF(true);
			if (form.ShowDialog() == true)
			{
				FileType newDocumentType = form.DocumentType;
				string newDocumentGuid = FilePath.GetFileNameWithoutExtension(form.CreatedItemFileName);
				IdeManager.Instance.CreateNewDocument(newDocumentGuid, newDocumentType);
			}
		}
	}
}
