using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Defines the validate data command.
	/// </summary>
	internal class DbBrowserCommandValidateData : DbBrowserDatabaseCommands
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserCommandValidateData"/> class.
		/// </summary>
		public DbBrowserCommandValidateData()
		{
			Name		= "DbBrowserCommandValidateData";
			Descriptor	= Localizable.Commands.DbBrowserCommandValidateData;
        }
		#region Public Properties

		/// <summary>
		/// Gets a value indicating whether the popup menu command is
		/// enabled in the database browser.
		/// </summary>
		public override bool PopupEnabled		=> DbInfo.GetProvider() is IAdmDbProvider;


        #endregion
		#region Protected Methods

		/// <summary>
		/// Performs the validate data command.
		/// </summary>
		protected override void Perform()
		{
			var provider = DbInfo.GetProvider();

			try
			{
				// Checks the provider type again at run time, because Perform can be reached
				// without the popup check.
				if (provider is not IAdmDbProvider conn)
					return;

				FormModelValidationOptionsWPF formModelValidationOptionsWpf = new FormModelValidationOptionsWPF();
				formModelValidationOptionsWpf.WindowStartupLocation = WindowStartupLocation.CenterScreen;

				// ShowDialog returns a nullable bool, and only an explicit true continues; cancel
				// or close stops here.
				if (formModelValidationOptionsWpf.ShowDialog() != true)
				{
					return;
				}


				// The connection is opened before validation starts and disposed in the finally
				// block, even when the start fails.
				var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.Command);

				long sessionId;

				try
				{
					var validationOptions = formModelValidationOptionsWpf.DataModelIntegrityValidationContextOptions;

					sessionId = conn.StartDataValidation(DbInfo, validationOptions);


					var traceClient = new TraceMonitorClient();
					// The trace title combines the session id and the database name, for example
					// "42 - Validating Sales".
					traceClient.MonitorTraceSession(sessionId, $"{sessionId} - Validating {DbInfo.Database}", string.Empty);
				}
				finally
				{
					connection?.Dispose();
				}
			}
			catch (Exception ex)
			{
				// Any failure, including dialog or connection errors, is shown to the user and not
				// thrown.
				InfoBoxWPF.ShowError(ex);
			}
		}
		#endregion
	}
}
