using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Defines a command base that performs a table command.
	/// </summary>
	internal abstract class DbBrowserTableCommandBase : DbBrowserCommandBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserTableCommandBase"/> class.
		/// </summary>
		protected DbBrowserTableCommandBase()
		{
		}

        #endregion
		#region Protected Methods

		/// <summary>
		/// Performs the table command.
		/// </summary>
		/// <param name="tableInfo">An instance of a <see cref="TableInfo"/> object.</param>
		protected abstract void PerformTableCommand(TableInfo tableInfo);

		/// <summary>
		/// Gets the table info by using the selected table.
		/// </summary>
		/// <returns>The <see cref="TableInfo"/> object.</returns>
		protected TableInfo GetTableInfo()
		{
			var tableInfo = SelectedTable;

			try
			{
				// Calls the provider with the selected table; tableInfo is not null-checked first.
				if (!DbInfo.GetProvider().DoesTableExist(DbInfo, tableInfo))
				{
					InfoBoxInvoker.ShowMessage(Form, string.Format(
						Localizable.Messages.DatabaseDriverCouldNotRetrieveTheTableP0.Text, tableInfo.FullName));
					return null;
				}
			}
			catch (Exception ex)
			{
				// Any exception from the existence check is shown, and null is returned so that
				// the command is skipped.
				InfoBoxWPF.ShowError(ex);
				return null;
			}

			return tableInfo;
		}

		/// <summary>
		/// Performs this command.
		/// </summary>
		protected override void Perform()
		{
			try
			{
				// Both the sync and async paths run the same existence check before the table
				// command.
				var tableInfo = GetTableInfo();
				if (tableInfo == null)
					return;

				PerformTableCommand(tableInfo);
			}
			catch (Exception ex)
			{	
				InfoBoxWPF.ShowError(ex);
			}
		}

		protected override async Task PerformAsync()
		{
			try
			{
				var tableInfo = GetTableInfo();
				if (tableInfo == null)
					return;

				// Unless a subclass overrides it, the default completes without doing anything, so
				// an async invocation has no effect.
				await PerformTableCommandAsync(tableInfo);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);	
			}
		}
		
		protected virtual async Task PerformTableCommandAsync(TableInfo tableInfo)
		{
			// The default implementation starts an empty action.
			await AsyncHelpers.Start(() =>
			{
			}, default);
		}
		#endregion
	}
}
