/*
 * Binds a SQL editor to the where-clause text of a QueryLayout. Assigning a layout copies its
 * clause into the editor and enables the control, and each text change writes the editor text back
 * into the layout. A null layout empties the editor and disables the control.
 */
using System;
using System.ComponentModel;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls.Sql_Editor;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for FilterWhereClauseControlWPF.xaml
    /// </summary>
    public partial class FilterWhereClauseControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Starts as a new, empty layout created in the constructor. Replacing it through the
        /// property also reloads the editor.
        /// </summary>
        private QueryLayout _QueryLayout;

        public FilterWhereClauseControlWPF()
        {
            InitializeComponent();
            _QueryLayout = new QueryLayout();
            // The handler is attached after the layout exists, so early text changes already have
            // a layout to write into.
            sqlEditorWhereClause.TextChanged += sqlEditorWhereClause_TextChanged;
        }


        /// <summary>
        /// The property is hidden from the designer's property grid and from designer
        /// serialization, so the layout is only assigned in code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public QueryLayout QueryLayout
        {
            get => _QueryLayout;
            set
            {
                _QueryLayout = value;
                // Any assignment, including null, reloads the editor text and the enabled state.
                RefreshClause();
            }
        }

        private void sqlEditorWhereClause_TextChanged(object sender, EventArgs e)
        {
            // QueryLayout can be null after the setter runs; the control is then disabled, but code
            // can still change the text, so nothing is stored.
            if (QueryLayout == null) return;
            QueryLayout.WhereClause = sqlEditorWhereClause.Text;
        }

        protected void RefreshClause()
        {
            if (QueryLayout != null)
            {
                sqlEditorWhereClause.Text = _QueryLayout.WhereClause;
                IsEnabled = true;
                return;
            }

            // Without a layout, the editor is emptied so no clause from an earlier layout stays
            // visible.
            sqlEditorWhereClause.Text = string.Empty;
            IsEnabled = false;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            // The batch terminator token is taken from the localized control strings each time
            // strings are localized.
            sqlEditorWhereClause.BatchTerminatorToken =
                Localizable.Controls.FilterWhereClauseControl_sqlEditorWhereClause_BatchTerminatorToken;
        }
    }
}
