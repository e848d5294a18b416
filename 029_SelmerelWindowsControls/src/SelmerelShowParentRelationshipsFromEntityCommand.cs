/*
 * Asks an EntityManagerGridWPF to show the parent relationships of the first selected row's
 * entity. The command is always enabled; Perform does nothing when the context control is another
 * grid type or nothing is selected.
 */
using System;
using System.Windows.Controls;
using System.Data;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
	public class SelmerelShowParentRelationshipsFromEntityCommand : SelmerelDataGridViewCommandsBase
	{
		public SelmerelShowParentRelationshipsFromEntityCommand()
		{
			Name = "Show Parent Relationships From Entity";
			Descriptor = Commands.ShowParentRelationshipsFromEntity;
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
			var grid = ContextControl as EntityManagerGridWPF;
			if (grid == null || grid.SelectedItems.Count == 0)
			{
				return;
			}

			// Uses the first selected row; an empty selection returns above.
			var dataRowView = grid.SelectedItems[0] as DataRowView;
			if (dataRowView != null)
			{
				// The value in the row's second column must be a boxed Guid, or the unboxing
				// throws. false requests parent relationships, whereas the child command passes
				// true.
				grid.RaiseShowRelationshipsFromEntity((Guid)dataRowView[1], false);
			}
		}
	}
}
