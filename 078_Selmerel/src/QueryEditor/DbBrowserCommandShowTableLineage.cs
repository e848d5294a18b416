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
	/// Defines the show table lineage command.
	/// </summary>
	internal class DbBrowserCommandShowTableLineage : DbBrowserTableCommandBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserCommandShowTableLineage"/> class.
		/// </summary>
		public DbBrowserCommandShowTableLineage()
		{
			Name			= "ShowTableLineage";
			Descriptor		= Localizable.Commands.DbBrowserCommandShowTableLineage;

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

        protected bool IsProjectOpen => !string.IsNullOrWhiteSpace(JaldaLinContext.DataViewer.CurrentlyOpenProject);

        #endregion

        #region Protected Methods

		/// <summary>
		/// Shows the lineage of the specified table.
		/// </summary>
		/// <param name="tableInfo">An instance of a <see cref="TableInfo"/> object.</param>
		protected override void PerformTableCommand(TableInfo tableInfo)
		{
			try
			{
				// Assigns the table to a copy, so that the browser's shared DbInfo keeps its own
				// TableInfo.
				var clonedInfo = new DatabaseInfo(DbInfo)
				{
					TableInfo = tableInfo
				};
			
				var resolver	= new PathResolver();

				var mappingPath	= resolver.GetTablePath(clonedInfo);
				// Called with no flags, the same as the column lineage command.
				DocumentWindowLineageWpf.ShowLineage(mappingPath, false);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}
		#endregion
	}
	/// <summary>
	/// Defines the show table lineageAtServer command.
	/// </summary>
	internal class DbBrowserCommandShowTableLineageAtServer : DbBrowserTableCommandBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DbBrowserCommandShowTableLineageAtServer"/> class.
		/// </summary>
		public DbBrowserCommandShowTableLineageAtServer()
		{
			// The Name is taken from the runtime type name.
			Name			= GetType().Name;
			Descriptor		= Localizable.Commands.DbBrowserCommandShowTableLineageAtServer;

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

        protected bool IsProjectOpen => !string.IsNullOrWhiteSpace(JaldaLinContext.DataViewer.CurrentlyOpenProject);

		#endregion
        #region Protected Methods

		/// <summary>
		/// Shows the lineage of the specified table.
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
				
				// Passes false as the second argument and true as the third.
				DocumentWindowLineageWpf.ShowLineage(mappingPath, false,true);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}
		#endregion
	}
}
