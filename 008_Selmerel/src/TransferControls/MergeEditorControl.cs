/*
 * Adds no controls or handlers to JoinMergeBaseEditorControl; it only names itself and relabels
 * the two inherited sort check boxes with localized text.
 */
using Selmerel.Localization;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
    public class MergeEditorControl : JoinMergeBaseEditorControl
    {
        public MergeEditorControl()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MergeEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "MergeEditorControl";
            this.ResumeLayout(false);

        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            checkBoxSortLeft.Text = Localizable.Controls.JoinMergeBaseEditorControl_checkBoxSortInput1_Text;
            checkBoxSortRight.Text = Localizable.Controls.JoinMergeBaseEditorControl_checkBoxSortInput2_Text;
        }
    }
}
