using System;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Defines the show column impact command.
	/// </summary>
	internal class DbBrowserCommandShowImpact : DbBrowserCommandColumnBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserCommandShowImpact"/> class.
		/// </summary>
		public DbBrowserCommandShowImpact()
		{
			// Uses the same Name as DbBrowserCommandShowImpactAtServer, so the Name alone does not
			// tell the two apart.
			Name			= "ShowColumnImpact";
			Descriptor		= Localizable.Commands.DbBrowserCommandShowImpact;

			ToolbarImage	= 
			MenuImage		= IconManager.GetImage(Localizable.Images.Lineage16);
        }

		#endregion


		#region Public Properties

		/// <summary>
		/// Gets a value indicating whether the query editor command
		/// is enabled in the popup menu.
		/// </summary>
		public override bool PopupEnabled => Enabled;

        /// <summary>
		/// Gets a value indicating whether the query editor command 
		/// is enabled.
		/// </summary>
		public override bool Enabled => false;

        /// <summary>
        /// Reads DataViewer through JaldaLinContext directly, while ShowLineage goes through
        /// Client.
        /// </summary>
        protected bool IsProjectOpen => !string.IsNullOrWhiteSpace(JaldaLinContext.DataViewer.CurrentlyOpenProject);

		#endregion

		#region Protected Methods


		/// <summary>
		/// Shows the impact of the specified column.
		/// </summary>
		/// <param name="table">An instance of a <see cref="Table"/> object.</param>
		/// <param name="column">An instance of a <see cref="TableColumn"/> object.</param>
		protected override void PerformColumnCommand(Table table, TableColumn column)
		{
			try
			{
				// Copies the DbInfo and points the copy at the selected table, so the browser's
				// shared DbInfo is left unchanged.
				var clonedInfo = new DatabaseInfo(DbInfo)
				{
					TableInfo = new TableInfo(table.FullName)
				};
			
				var resolver		= new PathResolver();
				var mappingPath		= resolver.GetColumnPath(clonedInfo, column);
				
				// Passes true as the second argument; the lineage variant passes no flags.
				DocumentWindowLineageWpf.ShowLineage(mappingPath, true);
			}
			catch (Exception ex)
			{
				// Any failure while resolving or showing the lineage is shown to the user, not
				// thrown.
				InfoBoxWPF.ShowError(ex);
			}
		}
		#endregion
	}
	/// <summary>
	/// Defines the show column impactAtServer command.
	/// </summary>
	internal class DbBrowserCommandShowImpactAtServer : DbBrowserCommandColumnBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserCommandShowImpactAtServer"/> class.
		/// </summary>
		public DbBrowserCommandShowImpactAtServer()
		{
			// Uses the same Name as DbBrowserCommandShowImpact.
			Name			= "ShowColumnImpact";
			Descriptor		= Localizable.Commands.DbBrowserCommandShowImpactAtServer;

			ToolbarImage	= 
			MenuImage		= IconManager.GetImage(Localizable.Images.Lineage16);
        }

		#endregion


		#region Public Properties

		/// <summary>
		/// Gets a value indicating whether the query editor command
		/// is enabled in the popup menu.
		/// </summary>
		public override bool PopupEnabled => Enabled;

        /// <summary>
		/// Gets a value indicating whether the query editor command 
		/// is enabled.
		/// </summary>
		public override bool Enabled => false;

		#endregion

		#region Protected Methods


		/// <summary>
		/// Shows the impact of the specified column.
		/// </summary>
		/// <param name="table">An instance of a <see cref="Table"/> object.</param>
		/// <param name="column">An instance of a <see cref="TableColumn"/> object.</param>
		protected override void PerformColumnCommand(Table table, TableColumn column)
		{
			try
			{
				var clonedInfo = new DatabaseInfo(DbInfo)
				{
					TableInfo = new TableInfo(table.FullName)
				};
			
				var resolver		= new PathResolver();
				var mappingPath		= resolver.GetColumnPath(clonedInfo, column);
				
				// Differs from the local variant only in the third argument, true.
				DocumentWindowLineageWpf.ShowLineage(mappingPath, true, true);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}
		#endregion
	}
}
