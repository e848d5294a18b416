/*
 * Shows and edits a move target index for a MovePropertiesBase it shares with
 * MoveCommandControlBaseWPF. The properties hold the index zero-based, while the numeric box shows
 * it one-based. Every path therefore adds one before it displays the value and subtracts one after
 * it reads or displays it.
 */
using Selmerel.BaseControls;
using System;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF
{
    public partial class MoveIndexControlWPF : BaseDataFlowItemEditorControlWPF
    {
        private DataPrepMove.MovePropertiesBase _movePropertiesBase;
        private bool _modifiedByRefresh;

        public MoveIndexControlWPF()
        {
            InitializeComponent();
            indexNumericUpDown.ValueChanged += IndexNumericUpDownOnValueChanged;
            indexNumericUpDown.LostFocus += IndexNumericUpDown_LostFocus;
        }

        /// <summary>
        /// For example, with five fields and a stored Index of 2: the increment gives 3, 3 is
        /// within 1..5, the box shows 3, and the decrement stores 2 again. The flag keeps the
        /// initial Value assignment from going through the ValueChanged handler.
        /// </summary>
        public void BuildInfo(DataPrepMove.MovePropertiesBase movePropertiesBase)
        {
            _modifiedByRefresh = true;
            _movePropertiesBase = movePropertiesBase;
            var fieldListCount = movePropertiesBase.FieldsList.Count;
            indexNumericUpDown.Minimum = 1;
            indexNumericUpDown.Maximum = fieldListCount;
            IncrementIndex();
            CheckIndexBounds();
            indexNumericUpDown.Value = movePropertiesBase.Index;
            DecrementIndex();
            _modifiedByRefresh = false;
        }

        private void IndexNumericUpDown_LostFocus(object sender, EventArgs e)
        {
            // Only when no placeholder is set, the one-based index is written as placeholder text.
            // The increment and decrement around it leave the stored index unchanged.
            if (string.IsNullOrEmpty(indexNumericUpDown.PlaceholderText))
            {
                IncrementIndex();
                UpdateNumericUpDownText();
                DecrementIndex();
            }
        }

        /// <summary>
        /// Stores the typed one-based value, then decrements it back to zero-based. An empty box
        /// leaves the stored index untouched.
        /// </summary>
        private void IndexNumericUpDownOnValueChanged(object sender, System.EventArgs e)
        {
            if (_modifiedByRefresh) return;
            if (indexNumericUpDown == null) return;
            if (!indexNumericUpDown.Value.HasValue) return;
            _movePropertiesBase.Index = (int)indexNumericUpDown.Value.Value;
            DecrementIndex();
        }

        private void UpdateNumericUpDownText()
        {
            _modifiedByRefresh = true;
            var Index = _movePropertiesBase.Index;
            indexNumericUpDown.PlaceholderText = Index.ToString();
            _modifiedByRefresh = false;
        }

        /// <summary>
        /// Clamps the index into Minimum..field count. An index below 1 becomes 1, and one above
        /// the count becomes the count.
        /// </summary>
        private void CheckIndexBounds()
        {
            if (_movePropertiesBase.Index < indexNumericUpDown.Minimum)
            {
                _movePropertiesBase.Index = Convert.ToInt32(indexNumericUpDown.Minimum);
                return;
            }

            if (_movePropertiesBase.Index <= _movePropertiesBase.FieldsList.Count) return;
            _movePropertiesBase.Index = _movePropertiesBase.FieldsList.Count;
        }

        /// <summary>
        /// Stops at the field count, so an index already equal to or above the count is not raised.
        /// </summary>
        private void IncrementIndex()
        {
            if (_movePropertiesBase.Index >= _movePropertiesBase.FieldsList.Count) return;
            _movePropertiesBase.Index++;
        }

        /// <summary>
        /// Never drops the index below zero.
        /// </summary>
        private void DecrementIndex()
        {
            if (_movePropertiesBase.Index < 1) return;
            _movePropertiesBase.Index--;
        }
    }
}
