/*
 * Data grid for the sequence list, with single full-row selection, no adding or deleting rows in
 * the grid, and columns that the owner adds itself instead of generating them.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using Selmerel.Transfer.Dataflow;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.TransferControls
{
	public class SequenceGridWPF : SelmerelDataGridWpf
	{
		const string _MenuName = "SequencesGridPopupMenu";
		
		public SequenceGridWPF(SequenceMaintenanceControlWPF validationRulesControl)
		{
			RulesControl = validationRulesControl;
			MRUTag = "SequencesGrid";
			SelectionMode = DataGridSelectionMode.Single;
			SelectionUnit = DataGridSelectionUnit.FullRow;
			CanUserAddRows = false;
			CanUserDeleteRows = false;
			AutoGenerateColumns = false;
		}

        public SequenceMaintenanceControlWPF RulesControl { get; }

        /// <summary>
        /// Overridden empty, so this grid shows no popup menu.
        /// </summary>
        public override void ShowPopupMenu()
        {
        }
    }
}
