/*
 * Extends a data-source connection dialog with a second tab of options for copying one table.
 * PreserveSystemGeneratedKeys, CopyIndexes and WhereClause hold the option state: the control
 * event handlers write them as the user edits, and RefreshView copies them back into the controls.
 * A single Move button switches between the two tabs. Both its click handler and the tab control's
 * SelectedIndexChanged handler set its caption, so the caption also updates when the user clicks a
 * tab header.
 */
using System;
using System.Windows.Forms;
using Selmerel.Localization;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.WindowsControls;
using Selmerel.Persistence;

namespace Selmerel.QueryEditor
{
    public partial class FormCopySingleTable : FormDataSourceCollWithTableInfo
    {
        /// <summary>
        /// Move button captions: Next while the first tab is shown, Previous while the second is.
        /// </summary>
        protected const string _Next = "Next >>";
        protected const string _Previous = "<< Previous";

        public FormCopySingleTable()
        {
            Text = Localizable.Strings.CopyTable;
            MruTag = "CopyTable";
            InitializeComponent();

            if (DesignMode) return;
            // FillDataSources runs on Load, after InitializeComponent has built the controls.
            Load += FormCopySingleTable_Load;
        }

        public bool PreserveSystemGeneratedKeys { get; set; }

        public bool CopyPKConstraints { get; set; }

        public bool CopyIndexes { get; set; }

        public string WhereClause { get; set; }

        private void FormCopySingleTable_Load(object sender, EventArgs e)
        {
            if (DesignMode) return;
            FillDataSources();
        }

        private void FillDataSources() {
        }

        /// <summary>
        /// Setting the controls raises their change events, which write the values back; a
        /// WhereClause of " id &gt; 5 " comes back trimmed as "id &gt; 5".
        /// </summary>
        public override void RefreshView()
        {
            richTextBoxWhereClause.Text = WhereClause;
            checkBoxSysgenKey.Checked = PreserveSystemGeneratedKeys;
            checkBoxIndexes.Checked = CopyIndexes;
        }

        /// <summary>
        /// Index 0 moves to tab 1 and any other index back to 0; setting SelectedIndex also fires
        /// tabControl_SelectedIndexChanged, which sets the same caption.
        /// </summary>
        protected virtual void bitmapButtonMove_Click(object sender, EventArgs e)
        {
            if (tabControl.SelectedIndex == 0)
            {
                tabControl.SelectedIndex = 1;
                bitmapButtonMove.Text = _Previous;
            }
            else
            {
                tabControl.SelectedIndex = 0;
                bitmapButtonMove.Text = _Next;
            }
        }

        private void richTextBoxWhereClause_TextChanged(object sender, EventArgs e)
        {
            // Whitespace-only input leaves WhereClause as an empty string.
            WhereClause = richTextBoxWhereClause.Text.Trim();
        }

        private void checkBoxSysgenKey_CheckedChanged(object sender, EventArgs e)
        {
            PreserveSystemGeneratedKeys = checkBoxSysgenKey.Checked;
        }

        private void checkBoxIndexes_CheckedChanged(object sender, EventArgs e)
        {
            CopyIndexes = checkBoxIndexes.Checked;
        }

        protected virtual void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabControl.SelectedIndex == 0)
            {
                bitmapButtonMove.Text = _Next;
            }
            else
            {
                bitmapButtonMove.Text = _Previous;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            bitmapButtonOK.Text = Localizable.Controls.FormCopySingleTable_bitmapButtonOK_Text;
            tabPageConnectionInfo.Text = Localizable.Controls.FormCopySingleTable_tabPageConnectionInfo_Text;
            tabPageCopyOptions.Text = Localizable.Controls.FormCopySingleTable_tabPageCopyOptions_Text;            
            groupBoxWhereClause.Text = Localizable.Controls.FormCopySingleTable_groupBoxWhereClause_Text;
            groupBoxCopy.Text = Localizable.Controls.FormCopySingleTable_groupBoxCopy_Text;
            checkBoxIndexes.Text = Localizable.Controls.FormCopySingleTable_checkBoxIndexes_Text;
            groupBoxPreserve.Text = Localizable.Controls.FormCopySingleTable_groupBoxPreserve_Text;
            checkBoxSysgenKey.Text = Localizable.Controls.FormCopySingleTable_checkBoxSysgenKey_Text;
            // The localized Move caption is applied whichever tab is currently selected.
            bitmapButtonMove.Text = Localizable.Controls.FormCopySingleTable_bitmapButtonMove_Text;
            Text = Localizable.Controls.FormCopySingleTable_Text;
        }        
    }
}
