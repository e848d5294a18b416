using System;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.DataModel;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.TransferControls;
using IconManager = Selmerel.WindowsControls.IconManager;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Defines the show table impact command.
	/// </summary>
	internal class DbBrowserCommandShowTableImpact : DbBrowserTableCommandBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserCommandShowTableImpact"/> class.
		/// </summary>
		public DbBrowserCommandShowTableImpact()
		{
			Name			= "ShowTableImpact";
			Descriptor		= Localizable.Commands.DbBrowserCommandShowTableImpact;

			ToolbarImage	= 
			MenuImage		= IconManager.GetImage(Localizable.Images.Lineage16);
        }

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets a value indicating whether the query editor command
		/// is enabled in the popup menu.
		/// </summary>
		public override bool PopupEnabled => false;

        /// <summary>
		/// Gets a value indicating whether the query editor command 
		/// is enabled.
		/// </summary>
		public override bool Enabled => PopupEnabled;

        #endregion

		#region Protected Methods

		/// <summary>
		/// Shows the impact of the specified table.
		/// </summary>
		/// <param name="tableInfo">An instance of a <see cref="TableInfo"/> object.</param>
		protected override void PerformTableCommand(TableInfo tableInfo)
		{
			try
			{
				// Works on a copy of DbInfo carrying the already checked tableInfo, so the
				// browser's shared DbInfo is not changed.
				var clonedInfo = new DatabaseInfo(DbInfo)
				{
					TableInfo = tableInfo
				};
			
				var resolver		= new PathResolver();
				var mappingPath		= resolver.GetTablePath(clonedInfo);
				// Passes true as the second argument, matching the column impact command.
				DocumentWindowLineageWpf.ShowLineage(mappingPath, true);
			}
			catch (Exception ex)
			{
				// Resolution or display failures are shown to the user and not thrown.
				InfoBoxWPF.ShowError(ex);
			}
		}
		#endregion
	}
	/// <summary>
	/// Defines the show table impactAtServer command.
	/// </summary>
	internal class DbBrowserCommandShowTableImpactAtServer : DbBrowserTableCommandBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserCommandShowTableImpactAtServer"/> class.
		/// </summary>
		public DbBrowserCommandShowTableImpactAtServer()
		{
			// The Name is taken from the runtime type name, unlike the literal names used by the
			// local variants.
			Name			= GetType().Name;
			Descriptor		= Localizable.Commands.DbBrowserCommandShowTableImpactAtServer;

			ToolbarImage	= 
			MenuImage		= IconManager.GetImage(Localizable.Images.Lineage16);
        }

        #endregion
		#region Public Properties

		/// <summary>
		/// Gets a value indicating whether the query editor command
		/// is enabled in the popup menu.
		/// </summary>
		public override bool PopupEnabled => false;

        /// <summary>
		/// Gets a value indicating whether the query editor command 
		/// is enabled.
		/// </summary>
		public override bool Enabled => false;

        protected bool IsProjectOpen => !string.IsNullOrWhiteSpace(JaldaLinContext.Client.DataViewer.CurrentlyOpenProject);

        #endregion

        #region Protected Methods

		/// <summary>
		/// Shows the impact of the specified table.
		/// </summary>
		/// <param name="tableInfo">An instance of a <see cref="TableInfo"/> object.</param>
		protected override void PerformTableCommand(TableInfo tableInfo)
		{
			try
			{
				var clonedInfo = new DatabaseInfo(DbInfo)
				{
					TableInfo = tableInfo
				};
			
				var resolver		= new PathResolver();
				var mappingPath		= resolver.GetTablePath(clonedInfo);
				// Passes true for both flags, matching the column impact-at-server command.
				DocumentWindowLineageWpf.ShowLineage(mappingPath, true,true);
			}
			catch (Exception ex)
			{
				// Resolution or display failures are shown to the user and not thrown.
				InfoBoxWPF.ShowError(ex);
			}
		}
		#endregion
	}
}
