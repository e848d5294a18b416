using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.WindowsControls;


namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Defines common database commands.
	/// </summary>
	internal abstract class DbBrowserDatabaseCommands : DbBrowserCommandBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserDatabaseCommands"/> class.
		/// </summary>
		protected DbBrowserDatabaseCommands()
		{
		}

        #endregion
	}
}
