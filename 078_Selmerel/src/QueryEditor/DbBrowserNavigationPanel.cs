/*
 * Hosts one DbBrowserControlTree in a navigation bar panel and keeps the panel title in step with
 * the tree selection. AddDataSource creates the tree for a given DatabaseInfo, docks it to fill
 * the panel and sets the title. From then on, each AfterSelect rebuilds the title from the
 * selected node's database info.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;

namespace Selmerel.QueryEditor
{
	public class DbBrowserNavigationPanel : SelmerelNavigationBarPanel
	{
		#region Construction

		public DbBrowserNavigationPanel()
		{
			InitializeComponent();

			this.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Content;
		}

		#endregion

		#region Properties

		public DbBrowserControlTree ControlTree { get; private set; }

		#endregion

		public void AddDataSource(DatabaseInfo dbInfo)
		{
			ControlTree = new DbBrowserControlTree();
			ControlTree.TreeDbInfo = dbInfo;
			ControlTree.Dock = DockStyle.Fill;
			TabStop = false;

			Controls.Add(ControlTree);
			SetTitle();
			ControlTree.AfterSelect += Tree_AfterSelect;
		}

		private void Tree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			SetTitle();
		}

		/// <summary>
		/// Needs ControlTree set, so it runs only after AddDataSource. With Server "srv", Database
		/// "db" and a selected table whose SchemaTableName is "dbo.Orders", the title is
		/// "srv.db.dbo.Orders"; a server ending in '/' is joined to the database without a dot.
		/// </summary>
		private void SetTitle()
		{
			string title = string.Empty;
			DatabaseInfo dbInfo = null;

			if (ControlTree.SelectedNode == null)
			{
				dbInfo = ControlTree.TreeDbInfo;
			}
			else
			{
				dbInfo = ControlTree.GetDbInfoForNode(ControlTree.SelectedNode);
			}

			if (dbInfo == null)
			{
				title = string.Empty;
			}
			else if (string.IsNullOrEmpty(dbInfo.Database))
			{
				if (string.IsNullOrEmpty(dbInfo.Server))
				{
					title = EnumProcessor.GetDescription(typeof(DataProviderType), dbInfo.DataProvider);
				}
				else
				{
					title = dbInfo.Server;
				}
			}
			else
			{
				string server = dbInfo.Server;
				if (!string.IsNullOrEmpty(server) && server[server.Length - 1] != '/'
					&& dbInfo.Database[0] != '/')
					server += ".";
				title = server + dbInfo.Database;

				TableInfo table = ControlTree.SelectedTable;
				if (table != null)
				{
					if (dbInfo.Database[dbInfo.Database.Length-1] != '/')
					{
						title += ".";
					}
					title += table.SchemaTableName;
				}
			}

			Text = title;

			// Only a 50-pixel-high strip across the top of the panel is invalidated.
			Rectangle rec = new Rectangle(0, 0, Width,50);
			Invalidate(rec);
		}

		#region Component Designer

		private IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion
	}
}
