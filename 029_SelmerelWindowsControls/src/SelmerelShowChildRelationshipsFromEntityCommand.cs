/*
 * Asks an EntityManagerGridWPF to show the child relationships of the first selected row's entity.
 * The command is always enabled; Perform does nothing when the control is another grid type or the
 * selection is empty.
 */
using Selmerel.IDE;
using System;
using System.Data;
using System.Windows.Controls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
	public class SelmerelShowChildRelationshipsFromEntityCommand : SelmerelDataGridWpfCommandsBase
	{
		public SelmerelShowChildRelationshipsFromEntityCommand()
		{
			Name = "Show Child Relationships From Entity";
			Descriptor = Commands.ShowChildRelationshipsFromEntity;
		}

		public override bool PopupEnabled
		{
			get
			{
				return true;
			}
		}

		public override bool Enabled
		{
			get
			{
				return PopupEnabled;
			}
		}

		protected override void Perform()
		{
			// Any other context control type is ignored.
			var grid = ContextControl as EntityManagerGridWPF;
			if (grid == null || grid.SelectedItems.Count == 0)
			{
				return;
			}

			// Uses the first selected row.
			var dataRowView = grid.SelectedItems[0] as DataRowView;
			if (dataRowView != null)
			{
				// The value in the row's second column must be a boxed Guid, or the unboxing
				// throws. true requests child relationships.
				grid.RaiseShowRelationshipsFromEntity((Guid)dataRowView[1], true);
			}
		}
	}
}
