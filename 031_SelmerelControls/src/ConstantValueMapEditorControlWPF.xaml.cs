/*
 * Edits the constant value of a constant value map item through one text box. Each text change
 * writes the text into the item's Value, and RefreshView copies Value back into the box with
 * _ModifiedByRefresh raised so that assignment is not written back again.
 */
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using System;
using Selmerel.Transfer;

namespace Selmerel.Controls
{
    using static Selmerel.Localization.Localizable;

    public partial class ConstantValueMapEditorControlWPF
    {
        public ConstantValueMapEditorControlWPF()
        {
            InitializeComponent();
            textBoxValue.TextChanged += textBoxValue_TextChanged;
        }

        /// <summary>
        /// The as-cast gives null when Action is another type; the handler checks for this, and
        /// RefreshView then shows an empty box.
        /// </summary>
        private DataflowItemDataConstantValueMap TransformationObject => Action as DataflowItemDataConstantValueMap;

        private void textBoxValue_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            if (TransformationObject is null)
            {
                return;
            }

            TransformationObject.Value = textBoxValue.Text;
        }

        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;

            textBoxValue.Text = TransformationObject?.Value;

            _ModifiedByRefresh = false;
        }
        
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            groupBoxValue.Header = Localizable.Controls.ConstantValueMapEditorControl_groupBoxValue_Text;
        }
    }
}
