using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Defines the rename view command.
	/// </summary>
	internal class DbBrowserCommandRenameView : DbBrowserCommandViewBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserCommandRenameView"/> class.
		/// </summary>
		public DbBrowserCommandRenameView()
		{
			// Name is the command's identifier, separate from the localized Descriptor shown to
			// the user.
			Name			= "RenameView";
			Descriptor		= Localizable.Commands.DbBrowserCommandRenameView;
        }
		/// <summary>
		/// Performs the rename view command.
		/// </summary>
		/// <param name="view">An instance of a <see cref="TableInfo"/> object.</param>
		protected override void PerformViewCommand(TableInfo view)
		{
			// Enablement comes from the view base, which requires a selected view and DDL support.
			NotYetImplemented();
		}
	}
}
