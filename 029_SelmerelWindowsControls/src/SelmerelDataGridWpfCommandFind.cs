/*
 * Opens a new grid search form on the current grid. The command is enabled only when the grid has
 * columns and items; errors are shown in an error box.
 */
using Selmerel.Core;
using Selmerel.WindowsControls.Selmerel_Grid;
using static Selmerel.WindowsControls.IconManager;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
	public class SelmerelDataGridWpfCommandFind : SelmerelDataGridWpfCommandsBase
	{
		public SelmerelDataGridWpfCommandFind()
		{
			Name = "SelmerelDataGridWpfCommandFind";
			Descriptor = Commands.SelmerelDataGridViewCommandFind;
			MenuImage = ToolbarImage = GetImage(Images.Find16_Image);
		}

		public override bool Enabled
		{
			get
			{
				return Grid != null && Grid.Columns.Count > 0 && Grid.Items.Count > 0;
			}
		}

		protected override void Perform()
		{
			try
			{
				// Each invocation creates a separate form.
				var form = new FormGridSearchWPF(Grid);
				form.Show();
			}
			catch (System.Exception exc)
			{
				InfoBoxInvoker.ShowError(Form, exc);
			}
		}
	}
}
