/*
 * An options page for a SQL query source. It binds the reader's TrimStrings flag to a checkbox and
 * hands the dataflow item to a dynamic layout control. _ChangedProgrammatically stops the checkbox
 * handler from writing back while RefreshView sets the box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Transfer;

using Selmerel.Transfer.Dataflow;
using Selmerel.BaseControls;
using Selmerel.Localization;

namespace Selmerel.Controls
{
	/// <summary>
	/// Interaction logic for SqlQuerySourceOptionsWPF.xaml
	/// </summary>
	public partial class SqlQuerySourceOptionsWPF : BaseDataFlowItemEditorControlWPF
	{
		private bool _ChangedProgrammatically;
		#region Constructors

		public SqlQuerySourceOptionsWPF()
		{
			InitializeComponent();
		}
       #endregion

		#region Private Properties

		/// <summary>
		/// Hard cast, re-evaluated on each access, so it always follows the current Action.
		/// </summary>
		private DbReaderOptions Options
		{
			get
			{
				return ((DataflowItemDataSourceSqlQuery) this.Action).DbLayout.ReaderOptions;
			}
		}

	    #endregion

		#region Private Methods

		protected override void RefreshView()
		{
            _ChangedProgrammatically = true;
            checkBoxTrimStrings.IsChecked = this.Options.TrimStrings;
            // Action must implement ISupportsDynamicLayout, or this cast throws.
            dynamicLayoutControl1.Item = (ISupportsDynamicLayout)this.Action;
			_ChangedProgrammatically = false;
		}
		#endregion

		#region Event Handlers

		private void CheckBoxTrimStrings_CheckedChanged(object sender, RoutedEventArgs e)
		{
			if (_ChangedProgrammatically)
				return;
			// Writes straight into the layout's reader options.
			this.Options.TrimStrings = checkBoxTrimStrings.IsChecked.Value;
		}
		#endregion
	}
}
