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
	/// Defines the show column lineage command.
	/// </summary>
	internal class DbBrowserCommandShowLineage : DbBrowserCommandColumnBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserCommandShowLineage"/> class.
		/// </summary>
		public DbBrowserCommandShowLineage()
		{
			// Uses the same Name as DbBrowserCommandShowLineageAtServer.
			Name			= "ShowColumnLineage";
			Descriptor		= Localizable.Commands.DbBrowserCommandShowLineage;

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

        protected bool IsProjectOpen => !string.IsNullOrWhiteSpace(JaldaLinContext.Client.DataViewer.CurrentlyOpenProject);

		#endregion

		#region Protected Methods


		/// <summary>
		/// Shows the lineage of the specified column.
		/// </summary>
		/// <param name="table">An instance of a <see cref="Table"/> object.</param>
		/// <param name="column">An instance of a <see cref="TableColumn"/> object.</param>
		protected override void PerformColumnCommand(Table table, TableColumn column)
		{
			try
			{
				// Works on a copy of DbInfo, so that setting TableInfo does not change the
				// browser's shared instance.
				var clonedInfo = new DatabaseInfo(DbInfo)
				{
					TableInfo = new TableInfo(table.FullName)
				};
			
				var resolver		= new PathResolver();
				var mappingPath		= resolver.GetColumnPath(clonedInfo, column);
				
				// Called with no flags; the impact variants pass true as the second argument.
				DocumentWindowLineageWpf.ShowLineage(mappingPath, false);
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
	/// Defines the show column lineageAtServer command.
	/// </summary>
	internal class DbBrowserCommandShowLineageAtServer : DbBrowserCommandColumnBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserCommandShowLineageAtServer"/> class.
		/// </summary>
		public DbBrowserCommandShowLineageAtServer()
		{
			// Uses the same Name as DbBrowserCommandShowLineage.
			Name			= "ShowColumnLineage";
			Descriptor		= Localizable.Commands.DbBrowserCommandShowLineageAtServer;

			ToolbarImage	= 
			MenuImage		= IconManager.GetImage(Localizable.Images.Lineage16);
        }


		/// <summary>
		/// Gets a value indicating whether the query editor command 
		/// is enabled.
		/// </summary>
		public override bool Enabled => false;

        #endregion

		#region Public Properties


		/// <summary>
		/// Gets a value indicating whether the query editor command
		/// is enabled in the popup menu.
		/// </summary>
		public override bool PopupEnabled => Enabled;

        #endregion

        #region Protected Methods


		/// <summary>
		/// Shows the lineage of the specified column.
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
				
				// Passes false as the second argument and true as the third, the same as the table
				// lineage-at-server command.
				DocumentWindowLineageWpf.ShowLineage(mappingPath, false, true);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}
		#endregion
	}
}
