/*
 * Binds a SQL editor to WhereClauseUserQuery of a DynamoDB source. RefreshView loads the stored
 * text, and each edit stores the trimmed text back. If Action is another item type, the cast
 * throws.
 */
using Selmerel.BaseControls;
using Selmerel.Transfer.Dataflow;
using System;

namespace Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.Source_and_Destination
{
    public partial class PageFileDynamodDbPartiqlWhereWPF : BaseDataFlowItemEditorControlWPF
    {
        private DataflowItemDataSourceDynamoDb _DynamoDbSource => (DataflowItemDataSourceDynamoDb)Action;

        public PageFileDynamodDbPartiqlWhereWPF()
        {
            InitializeComponent();
            sqlEditorWhereClause.TextChanged += SqlEditorWhereClause_TextChanged;
        }

        private void SqlEditorWhereClause_TextChanged(object sender, EventArgs e)
        {
            // Trimmed on every change, so stored text has no surrounding whitespace.
            _DynamoDbSource.WhereClauseUserQuery = sqlEditorWhereClause.Text.Trim();
        }

        protected override void RefreshView()
        {
            sqlEditorWhereClause.Text = _DynamoDbSource.WhereClauseUserQuery;
        }
    }
}
