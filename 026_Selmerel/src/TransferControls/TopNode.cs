/*
 * Root tree node labelled with the document's file name, using the localized data model image key.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
	public class TopNode : BaseNode
	{
		public TopNode(string docName) : base(FilePath.GetFileName(docName))
		{
			AssignImages();
		}

		public override void AssignImages()
		{
			ImageKey = SelectedImageKey = Strings.DataModel;
		}
	}
}
