/*
 * Opens the Find All window and is bound to Ctrl+Shift+F. The command is enabled only while a
 * project is open and the lineage manager reports Ready. Perform passes the lineage graph and the
 * current project to a new FormFindAllWPF. Because the form is shown modeless, each run opens
 * another window.
 */
using Selmerel.Transfer;
using Selmerel.Versioning;
using Selmerel.TransferFlowUI;
using Selmerel.TransferFlowUI.Find_Item;
using Selmerel.Localization;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
	internal class ProjectCommandFindAll : ProjectCommandBase
	{
		#region Constructors (1)
		public ProjectCommandFindAll()
		{
			Name = "FindAll";
			Descriptor = Localizable.Commands.ProjectCommandFindAll;
			ShortcutKeys.Add(AKeys.Control | AKeys.Shift | AKeys.F);
            var image = GetImage(Localizable.Images.Find16_Image);
            ToolbarImage = image;
            MenuImage = image;
        }
		#endregion Constructors

		#region Overriden Methods (2)
		public override bool Enabled => Controller.Project != null && LineageManager.Instance.Ready;

		protected override void Perform()
		{
			LineageGraph graph = LineageManager.Instance.GetGraph(false);
			FormFindAllWPF frm = new FormFindAllWPF(new FindProperties
			{
				Graph = graph,
				Project = Controller.Project,
			});
			frm.Show();
		}
		#endregion Overriden Methods
	}
}
