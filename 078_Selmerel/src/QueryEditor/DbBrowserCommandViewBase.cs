using Selmerel.Core;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Defines the base class of the query editor browser view commands.
	/// </summary>
	internal abstract class DbBrowserCommandViewBase : DbBrowserCommandBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserCommandViewBase"/> class.
		/// </summary>
		public DbBrowserCommandViewBase()
		{
			// Fallback name; derived commands overwrite it.
			Name			= "ViewBase";
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets a value indicating whether the query editor command 
		/// is enabled.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				// Requires the browser tree and a selected view; DbInfo is assumed to be non-null.
				return (DbBrowserControlTree != null && SelectedView != null &&
					DbInfo.GetProvider().SupportsDdl);
			}
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// Performs the view command.
		/// </summary>
		protected override void Perform()
		{
			var view = SelectedView;

			// Subclasses receive SelectedView without a further null check; they rely on Enabled
			// having been true.
			PerformViewCommand(view);
		}

		/// <summary>
		/// Performs the view command.
		/// </summary>
		/// <param name="view">An instance of a <see cref="TableInfo"/> object.</param>
		protected abstract void PerformViewCommand(TableInfo view);
		#endregion
	}
}
