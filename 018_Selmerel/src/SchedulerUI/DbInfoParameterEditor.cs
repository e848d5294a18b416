/*
 * Modal property-grid editor for a DatabaseInfo parameter. It opens the WPF connection dialog,
 * starting from the current value, or from the stored "Lookup" default if there is no current
 * value, or from an empty data source. When the user confirms, it stores the choice as the new
 * "Lookup" default and returns it.
 */
namespace Selmerel.SchedulerUI
{
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Windows.Forms.Design;
	using Selmerel.Core;
	using Selmerel.Persistence;
	using Selmerel.WindowsControls;
	using Selmerel.WindowsControls.ScheduleUI;

	internal class DbInfoParameterEditor : UITypeEditor
	{
		#region Methods (2) 

		// Public Methods (2) 

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Modal style makes the grid show an ellipsis button that calls EditValue.
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			// Without the Windows Forms editor service no dialog is shown, and the value falls
			// through unchanged.
			if (edSvc != null)
			{
                var FmConnectionDialog = new FormConnectionCollWPF
                {
                    DataProviderTypeFilter = Common.GetFilterForSupportedProviders(),
					MruTag = DefaultManager.ConnectionMru
				};
				FmConnectionDialog.LoadRecentItems();
                FmConnectionDialog.AskForDatabaseName = true;
				FmConnectionDialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                FmConnectionDialog.TestConnectionBeforeClosing = false;

                // Choice of starting connection: a DatabaseInfo value wins, then the saved
                // "Lookup" default, then a blank DataSource, so the dialog never receives null.
                DataSource currentInstance = null;
                var defaultDbInfo = value as DatabaseInfo;
				if (defaultDbInfo == null)
				{
					var dbInfo = DefaultManager.GetDefaultDbInfo("Lookup");
                    if (dbInfo != null)
                    {
						currentInstance = new DataSource(dbInfo);
					}
				}
				else
				{
					currentInstance = new DataSource(defaultDbInfo);
				}

				if (currentInstance == null)
				{
					currentInstance = new DataSource();
				}
				
				FmConnectionDialog.CurrentInstance = currentInstance;
				FmConnectionDialog.ShowSchema = true;
				if (FmConnectionDialog.ShowDialog() == true)
				{
					// Saving the choice as the default means the next edit of an empty parameter
					// opens on this connection.
					DefaultManager.SetDefaultDbInfo("Lookup", FmConnectionDialog.CurrentInstance.DatabaseInfo);
					// Returns a new DatabaseInfo built from the dialog's instance rather than
					// handing back the dialog's own object.
					return new DatabaseInfo(FmConnectionDialog.CurrentInstance.DatabaseInfo);
				}
			}

			// Reached on cancel or when no editor service is available, leaving the property as it
			// was.
			return value;
		}

		#endregion Methods 
	}
}
