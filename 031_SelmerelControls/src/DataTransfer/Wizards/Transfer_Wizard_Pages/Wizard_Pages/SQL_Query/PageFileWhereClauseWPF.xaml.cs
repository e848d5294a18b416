/*
 * Binds a SQL where-clause editor to WhereClause on the reader options of any data item that has a
 * layout. RefreshView loads the stored clause into the editor, and each edit stores the trimmed
 * text back. Both directions cast the reader options to DbReaderOptions, so a layout with any
 * other reader options type throws.
 */
using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using Selmerel.WindowsControls.Sql_Editor;

namespace Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.SQL_Query
{
    /// <summary>
    /// Interaction logic for PageFileWhereClauseWPF.xaml
    /// </summary>
    public partial class PageFileWhereClauseWPF : BaseDataFlowItemEditorControlWPF
    {
        public DataflowItemDataWithLayout ItemData => (DataflowItemDataWithLayout)Action;

        public PageFileWhereClauseWPF()
        {
            InitializeComponent();
            sqlEditorWhereClause.TextChanged += richTextBoxWhereClause_TextChanged;
        }

        /// <summary>
        /// Trimmed on every change, so surrounding whitespace is never kept in WhereClause.
        /// </summary>
        void richTextBoxWhereClause_TextChanged(object sender, EventArgs e)
        {
            ((DbReaderOptions)ItemData.Layout.ReaderOptions).WhereClause = sqlEditorWhereClause.Text.Trim();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            sqlEditorWhereClause.BatchTerminatorToken = Localizable.Controls.WizardPageWhereClause_sqlEditorWhereClause_BatchTerminatorToken;
        }

        protected override void RefreshView()
        {
            // The cast throws InvalidCastException when the layout's reader options are not
            // DbReaderOptions.
            sqlEditorWhereClause.Text = ((DbReaderOptions)ItemData.Layout.ReaderOptions).WhereClause;
        }
    }
}
