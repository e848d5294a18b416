/*
 * Binds a CQL editor to the where clause in a Cassandra source's reader options. RefreshView
 * copies the stored clause into the editor, and each text change writes the trimmed text back. If
 * Action is not a DataflowItemDataSourceCassandra, the cast throws.
 */
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.SQL_Query
{
    /// <summary>
    /// Interaction logic for PageFileCassandraCqlWhereWPF.xaml
    /// </summary>
    public partial class PageFileCassandraCqlWhereWPF : BaseDataFlowItemEditorControlWPF
    {
        private DataflowItemDataSourceCassandra _CassandraSource => (DataflowItemDataSourceCassandra)Action;

        public PageFileCassandraCqlWhereWPF()
        {
            InitializeComponent();
            sqlEditorWhereClause.TextChanged += richTextBoxWhereClause_TextChanged;
        }

        void richTextBoxWhereClause_TextChanged(object sender, EventArgs e)
        {
            // Trimming happens on every change, so the stored clause never keeps leading or
            // trailing whitespace, even while the editor still shows it.
            _CassandraSource.ReaderOptions.WhereClause = sqlEditorWhereClause.Text.Trim();
        }

        protected override void RefreshView()
        {
            sqlEditorWhereClause.Text = _CassandraSource.ReaderOptions.WhereClause;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            // Uses the same localized batch terminator token as the generic where-clause page.
            sqlEditorWhereClause.BatchTerminatorToken = Localizable.Controls.WizardPageWhereClause_sqlEditorWhereClause_BatchTerminatorToken;
            groupBoxWhereClause.Text = Localizable.Controls.WizardPageCQLWhereAdditionalCQL;
        }
    }
}
