/*
 * Binds a union return type to an enum combo box in both directions: assigning CurrentEnumValue
 * pushes the value into the box, and a committed selection in the box is written back through the
 * same setter, which then gives the box the value it already shows.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepUnionWPF
{
    /// <summary>
    /// Interaction logic for DataPrepUnionOptionsControlWPF.xaml
    /// </summary>
    public partial class DataPrepUnionOptionsControlWPF : BaseUserControlWPF
    {
        private UnionReturnType _CurrentEnumValue;

        public DataPrepUnionOptionsControlWPF()
        {
            InitializeComponent();
            // The box is shown at All, but the backing field stays at the enum's default until the
            // setter or a selection change runs.
            InitializeEnumBox();
        }

        public UnionReturnType CurrentEnumValue {
            get
            {
                return _CurrentEnumValue;
            }
            set
            {
                _CurrentEnumValue = value;

                UpdateReturnEnumComboBox();
            }
        }

        private void UpdateReturnEnumComboBox()
        {
            ReturnEnumComboBox.CurrentEnumValue = CurrentEnumValue;
        }

        private void InitializeEnumBox()
        {
            ReturnEnumComboBox.EnumType = typeof(UnionReturnType);
            ReturnEnumComboBox.CurrentEnumValue = UnionReturnType.All;
            ReturnEnumComboBox.SelectionChanged += ReturnEnumComboBoxOnSelectionChangeCommitted;
        }

        private void ReturnEnumComboBoxOnSelectionChangeCommitted(object sender, EventArgs e)
        {
            CurrentEnumValue = (UnionReturnType)ReturnEnumComboBox.CurrentEnumValue;
        }
    }
}
