/*
 * Lists sequences as read-only rows in which only one whole row can be selected, and users cannot
 * add or delete rows. It keeps the maintenance control passed to its constructor and returns it
 * through RulesControl.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class SequenceGrid : SelmerelDataGridView
    {
        private const string _MenuName = "SequencesGridPopupMenu";
        /// <summary>
        /// Set once in the constructor and returned unchanged by RulesControl.
        /// </summary>
        private readonly SequenceMaintenanceControl _RulesControl;

        public SequenceGrid(SequenceMaintenanceControl validationRulesControl)
        {
            _RulesControl = validationRulesControl;
            MRUTag = "SequencesGrid";

            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            MultiSelect = false;
            ReadOnly = true;

            RowHeadersWidthSizeMode =
                DataGridViewRowHeadersWidthSizeMode.DisableResizing;
        }

        public SequenceMaintenanceControl RulesControl => _RulesControl;

        /// <summary>
        /// An empty override, so right-clicking this grid opens no popup menu.
        /// </summary>
        protected override void ShowPopupMenu() { }
    }
}
