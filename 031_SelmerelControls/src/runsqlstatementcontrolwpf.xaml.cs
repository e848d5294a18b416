/*
 * Shows and edits the SQL command text of a workflow step. RefreshView loads the text from the
 * step into the SQL editor. sqlEditorSqlStatement_TextChanged stores each edit straight back into
 * the step and has no suspension check.
 */
using System;
using System.ComponentModel;
using Selmerel.Localization;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Controls
{
	public partial class RunSqlStatementControlWPF
	{
		public RunSqlStatementControlWPF()
		{
			InitializeComponent();
			sqlEditorSqlStatement.FileTypes = 0;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WorkflowItemDataRunSqlStatement Action
		{
			// Null when the base action is a different step type.
			get => base.Action as WorkflowItemDataRunSqlStatement;
			set => base.Action = value;
		}

		private void sqlEditorSqlStatement_TextChanged(object sender, EventArgs e)
		{
			Action.SqlCommandText = sqlEditorSqlStatement.Text;
		}

		protected override void RefreshView()
		{
			base.RefreshView();

			// Nothing is loaded while suspended; otherwise the finally block leaves _Suspended
			// false once the text is set.
			if (_Suspended)
			{
				return;
			}

            try
			{
				sqlEditorSqlStatement.Text = Action.SqlCommandText;
			}
			finally
			{
				_Suspended = false;
			}
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			groupBoxSqlStatement.Header = Localizable.Controls.RunSqlStatementControl_groupBoxSqlStatement_Text;
			sqlEditorSqlStatement.BatchTerminatorToken = Localizable.Controls.RunSqlStatementControl_sqlEditorSqlStatement_BatchTerminatorToken;
		}
	}
}
