/*
 * An editor page for a SQL query source that shows the item's statement in a SQL editor. Edits are
 * not synced as they are typed: the statement is stored into the SqlQueryLayout only when
 * CanMoveNext is read. At that point, if the text changed, the user is asked whether to clear the
 * existing fields so they are rebuilt.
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
	/// Interaction logic for SqlQuerySourceWPF.xaml
	/// </summary>
	public partial class SqlQuerySourceWPF : BaseDataFlowItemEditorControlWPF
	{
		private bool _ChangedProgrammatically;
	    #region Constructors

		public SqlQuerySourceWPF()
		{
			InitializeComponent();
			sqlEditor.TextChanged += new EventHandler(sqlEditor_TextChanged);
		}
        #endregion

		/// <summary>
		/// Soft cast: null for another Action type, which would make the Layout access below throw.
		/// </summary>
		private DataflowItemDataSourceSqlQuery Setting
		{
			get
			{
				return this.Action as DataflowItemDataSourceSqlQuery;
			}
		}

		/// <summary>
		/// Reading this can show up to two dialogs and stores the statement.
		/// </summary>
		public bool CanMoveNext
		{
			get
			{
			    if(!IsValid(sqlEditor.Text))
			        return false;

			    var queryLayout = (SqlQueryLayout)Setting.Layout;
			    // Case-sensitive compare: changing only select to SELECT counts as a change.
			    if (string.Compare(queryLayout.SqlStatement, sqlEditor.Text, false) != 0)
			    {
			        queryLayout.SqlStatement = sqlEditor.Text;
                    // The statement is stored whatever the answer; No keeps the old fields.
                    if (InfoBoxWPF.ShowYesNoWithCaption(Localizable.Messages.RebuildSourceFieldsLayoutPromptMessage.Text, "Source Fields") == MessageBoxResult.Yes)
			            queryLayout.Fields.Clear();
			    }
			    return true;
			}
		}

		#region Event Handlers

		private void sqlEditor_TextChanged(object sender, EventArgs e)
		{
			if (this._ChangedProgrammatically)
				return;
		}
        #endregion

		#region Private Methods

		private bool IsValid(string sqlStatement)
		{
            // Only null or empty text fails; there is no syntax check here.
            if (string.IsNullOrEmpty(sqlStatement))
			{
                InfoBoxWPF.Show(Localizable.Messages.PleaseEnterSQLStatement.Text);
				return false;
			}

			return true;
		}

		protected override void RefreshView()
		{
            // Keeps TextChanged from acting on the text loaded below.
            _ChangedProgrammatically = true;
			base.RefreshView();
			var queryLayout = (SqlQueryLayout)this.Setting.Layout;
			sqlEditor.Text = queryLayout.SqlStatement;
            _ChangedProgrammatically = false;
		}
		#endregion
	}
}
