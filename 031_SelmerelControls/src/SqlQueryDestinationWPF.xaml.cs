/*
 * An editor page for a dataflow destination that runs a SQL statement. It loads the statement and
 * transaction settings from the item's SqlQueryLayoutDestination into the SQL editor, a checkbox
 * and two radio buttons. User edits are written straight back to that layout.
 * _ChangedProgrammatically is set across RefreshView so the handlers ignore changes the refresh
 * makes itself. CanMoveNext validates by building the layout against the designer context and
 * reports any failure in a message box.
 */
using System;
using Selmerel.Transfer;
using System.Windows;
using System.Windows.Controls;

using Selmerel.Transfer.Dataflow;
using Selmerel.BaseControls;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.Sql_Editor;
using Selmerel.Localization;

namespace Selmerel.Controls
{
	/// <summary>
	/// Interaction logic for SqlQueryDestinationWPF.xaml
	/// </summary>
	public partial class SqlQueryDestinationWPF : BaseDataFlowItemEditorControlWPF
	{
		/// <summary>
		/// True only while RefreshView runs; every handler returns early while it is set.
		/// </summary>
		private bool _ChangedProgrammatically;
		#region Constructors

		public SqlQueryDestinationWPF()
		{
			InitializeComponent();
			// Click is raised by user interaction, not by assigning IsChecked in RefreshView.
			radioButtonConditionalCOmmit.Click += new RoutedEventHandler(radioButtonConditionalCOmmit_CheckedChanged);
			radioButtonCommitAtTheEnd.Click += new RoutedEventHandler(radioButtonCommitAtTheEnd_CheckedChanged);
			checkBoxUseTransaction.Click += new RoutedEventHandler(checkBoxUseTransaction_CheckedChanged);
			sqlEditor.TextChanged += new EventHandler(sqlEditor_TextChanged);
		}
	
		#endregion

		#region Private Properties

		/// <summary>
		/// Soft cast: yields null for another Action type, and QueryLayout would then throw.
		/// </summary>
		private DataflowItemDataDestinationSqlQuery Setting
		{
			get
			{
				return this.Action as DataflowItemDataDestinationSqlQuery;
			}
		}

	    private SqlQueryLayoutDestination QueryLayout
		{
			get
			{
				return Setting.Layout as SqlQueryLayoutDestination;
			}
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Each read can show a message box and rebuilds the layout.
		/// </summary>
		public bool CanMoveNext
		{
			get
			{
			    return IsValid(sqlEditor.Text);
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// The statement and its fields are kept in step: when the text differs, even only in letter
		/// case, the cached fields are cleared so the layout is rebuilt from the new query.
		/// </summary>
		private void sqlEditor_TextChanged(object sender, EventArgs e)
		{
			// Text loaded by RefreshView is skipped, so opening the page never clears the fields.
			if (this._ChangedProgrammatically)
				return;

			// Case-sensitive compare, so an edit that changes only letter case is stored too.
			if (string.Compare(QueryLayout.SqlStatement, sqlEditor.Text, false) != 0)
			{
				QueryLayout.SqlStatement = sqlEditor.Text;
                // Cleared fields are rebuilt the next time IsValid calls BuildLayout.
                QueryLayout.Fields.Clear();
			}
		}

		#endregion

		#region Private Methods

        private bool IsValid(string sqlStatement)
		{
            // Only null or empty text is rejected here; whitespace goes on to BuildLayout.
            if (string.IsNullOrEmpty(sqlStatement))
			{
                InfoBoxWPF.Show(Localizable.Messages.PleaseEnterSQLStatement.Text);
				return false;
			}

			try
			{
				// Builds from QueryLayout.SqlStatement, which the TextChanged handler keeps in
				// step with the editor; any exception is shown and counts as invalid.
				QueryLayout.BuildLayout(base.DesignerContext);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
				return false;
			}

			return true;
		}

		protected override void RefreshView()
		{
			// Set before base.RefreshView so changes made by the base and by the assignments below
			// are ignored by the handlers.
			this._ChangedProgrammatically = true;
			base.RefreshView();
			sqlEditor.Text = this.QueryLayout.SqlStatement;
			// A provider without transactions disables the checkbox, but its checked state still
			// shows the stored option.
			checkBoxUseTransaction.IsEnabled = this.QueryLayout.DbInfo.GetProvider().SupportsTransactions;
			checkBoxUseTransaction.IsChecked = this.QueryLayout.WriterOptions.UseTransactions;
			// A commit action other than these two leaves both radio buttons unchecked.
			radioButtonCommitAtTheEnd.IsChecked = QueryLayout.WriterOptions.TransactionCommitAction == TransactionCommitAction.CommitAtEnd;
			radioButtonConditionalCOmmit.IsChecked = QueryLayout.WriterOptions.TransactionCommitAction == TransactionCommitAction.CommitAtEndIfNoRecordErrors;
			SetControlVisibility();
			this._ChangedProgrammatically = false;
		}

		private void checkBoxUseTransaction_CheckedChanged(object sender, EventArgs e)
		{
			if (_ChangedProgrammatically)
				return;
			QueryLayout.WriterOptions.UseTransactions = checkBoxUseTransaction.IsChecked.Value;
			// The commit radio buttons follow the newly stored option.
			SetControlVisibility();
		}

		private void SetControlVisibility()
		{
			// Reads the stored option, not the checkbox, so enablement matches the layout even
			// during RefreshView.
			radioButtonCommitAtTheEnd.IsEnabled = radioButtonConditionalCOmmit.IsEnabled =
				((SqlQueryLayoutDestination) Setting.Layout).WriterOptions.UseTransactions;
		}

		private void radioButtonCommitAtTheEnd_CheckedChanged(object sender, EventArgs e)
		{
			if (this._ChangedProgrammatically)
				return;

			// Only the button that became checked writes the action; unchecking stores nothing.
			if (radioButtonCommitAtTheEnd.IsChecked.Value)
				QueryLayout.WriterOptions.TransactionCommitAction = TransactionCommitAction.CommitAtEnd;
		}

		private void radioButtonConditionalCOmmit_CheckedChanged(object sender, EventArgs e)
		{
			if (this._ChangedProgrammatically)
				return;

			if(radioButtonConditionalCOmmit.IsChecked.Value)
				QueryLayout.WriterOptions.TransactionCommitAction = TransactionCommitAction.CommitAtEndIfNoRecordErrors;
		}

		#endregion

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			label1.Text = Localizable.Controls.WizardPageSqlQueryDestination_label1_Text;
			sqlEditor.BatchTerminatorToken = Localizable.Controls.WizardPageSqlQueryDestination_sqlEditor_BatchTerminatorToken;
			groupBoxCommitOptions.Header = Localizable.Controls.WizardPageSqlQueryDestination_groupBoxCommitOptions_Text;
			checkBoxUseTransaction.Content = Localizable.Controls.WizardPageSqlQueryDestination_checkBoxUseTransaction_Text;
			radioButtonCommitAtTheEnd.Content = Localizable.Controls.WizardPageSqlQueryDestination_radioButtonCommitAtTheEnd_Text;
			radioButtonConditionalCOmmit.Content = Localizable.Controls.WizardPageSqlQueryDestination_radioButtonConditionalCOmmit_Text;
		}
	}
}
