/*
 * Keeps a SQL editor and a SQL-statement map item in sync. RefreshView loads the item's statement
 * into the editor while _ModifiedByRefresh is set, so the text-changed event it raises is ignored.
 * A user edit copies the editor text to the item and flags the item's output layout for
 * rebuilding. GetOutputLayout asks the item to build that layout against the designer context.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls.Sql_Editor;
using Selmerel.WindowsControls;
using System;
using System.Windows;
using System.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using System.ComponentModel;
using Selmerel.Localization;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for SqlStatementMapEditorControlWPF.xaml
    /// </summary>
    public partial class SqlStatementMapEditorControlWPF : BaseDataFlowItemEditorControlWPF
    {
        public SqlStatementMapEditorControlWPF()
        {
            InitializeComponent();
            // The handler is attached to the inner editor's document event, which fires for
            // programmatic text changes as well as typing.
            this.sqlEditor._Editor.DocumentTextChanged += sqlEditor_DocumentModified;
        }

        private DataflowItemDataSqlStatementMap2 CurrentInstance
            => Action as DataflowItemDataSqlStatementMap2;

        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;
            base.RefreshView();
            sqlEditor.Text = CurrentInstance.SqlStatement;
            _ModifiedByRefresh = false;
        }

        protected void sqlEditor_DocumentModified(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            CurrentInstance.SqlStatement = this.sqlEditor.Text;
            // Each edit marks the layout as stale, since changed SQL can change the output
            // columns.
            CurrentInstance.NeedsRebuildingLayout = true;
        }

        public BaseLayout GetOutputLayout()
        {
            return CurrentInstance.BuildLayout(DesignerContext);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            textBoxSQLDescription.Content = Localizable.Controls.SqlStatementMapEditorControl_textBoxSQLDescription_Text;
            label5.Content = Localizable.Controls.SqlStatementMapEditorControl_label5_Text;
        }
    }
}
