/*
 * Re-reads the entities of the selected actions into the data-model view, then repairs the model,
 * and shows any failure in an error box.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.IDE;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
	public class DataModel2CommandRefreshEntities : DataModel2CommandBase
	{
		public DataModel2CommandRefreshEntities()
		{
			this.Descriptor = Localizable.Commands.DatamodelCommandRefreshEntities;
			var image = IconManager.GetImage(Localizable.Images.Refresh16);
			MenuImage = image;
			ToolbarImage = image;
			ShortcutKeys.Add(AKeys.R | AKeys.Alt | AKeys.Shift);
		}

		public override bool Enabled
		{
			get
			{
				// Needs a view, at least one action and database info; when the view is null,
				// short-circuiting skips both casts.
				return (DataModelView != null
						&& ((DataModelDocument)DataModelView.DataModelDiagramDocument.FlowDocument).Actions.Count > 0
						&& ((DataModelDocument)DataModelView.DataModelDiagramDocument.FlowDocument).DbInfo != null);
			}
		}

		protected override void Perform()
		{
			 try
			 {
				 // RepairModel runs only after the refresh succeeds, because an exception from the
				 // refresh jumps straight to the catch.
				 DataModelView.RefreshDataModelEntities(SelectedActions);
				 ((DataModelDocument)DataModelView.DataModelDiagramDocument.FlowDocument).RepairModel();
			 }
			catch (Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}
		}
	}
}
