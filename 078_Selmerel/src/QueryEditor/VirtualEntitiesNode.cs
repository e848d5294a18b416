/*
 * Tree node that lists the database's tables as virtual entity nodes. Fill asks the provider for
 * table objects and skips level and hierarchy dimension entries. It pairs each remaining table
 * with the entity cache info of the same name, read over a newly opened connection.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using Table=Selmerel.Core.Table;

namespace Selmerel.QueryEditor
{
	internal class VirtualEntitiesNode : TableObjectsNode
	{
		#region Constructors

		public VirtualEntitiesNode(TreeViewBaseWPF treeView) : base(DbBrowser.VirtualEntities, TableObjectTypes.Table, treeView)
		{
			base.TableObjectTpes = TableObjectTypes.Table;
		}

		#endregion

		#region Methods

		private Dictionary<string, EntityCacheInfo> GetCacheInfos(DatabaseInfo dbInfo)
		{
			var cacheInformationProvider = dbInfo.GetProvider() as ISupportsCaching;

			using (var connection = dbInfo.CreateAndOpenConnection())
			{
				// ToDictionary keys by entity name and throws on a duplicate name, an exception
				// that the DbProviderException handler in Fill does not catch.
				return cacheInformationProvider.GetCacheInfos(connection, dbInfo.Database)
					.ToDictionary(item => item.Name, item => item);
			}
		}

		public override void Fill(DatabaseInfo dbInfo)
		{
			IDbProvider provider = dbInfo.GetProvider();

			try
			{
				TreeItems.Clear();
				TableInfoList tableInfoList = provider.GetTableObjects(dbInfo, TableObjectTpes);

				Dictionary<string, EntityCacheInfo> cacheInfoList = GetCacheInfos(dbInfo);

				EntityCacheInfo cacheInfo = null;
				
				foreach (TableInfo item in tableInfoList
						.Where(table => table.DimensionType != DimensionType.Level && 
										table.DimensionType != DimensionType.Hierarchy))
				{
					if (cacheInfoList != null)
					{
						// TryGetValue sets cacheInfo to null when no entry matches, so a table
						// never carries over the previous table's cache info.
						cacheInfoList.TryGetValue(item.Name, out cacheInfo);
					}
					Add(new VirtualEntityNode(item, TreeView, cacheInfo, dbInfo));
				}
			}
			catch (DbProviderException ex)
			{
				InfoBox.ShowError(ex);
			}
		}

		#endregion

		#region Properties

		public DatabaseInfo DbInfo { get; set; }

		#endregion

		protected override void AddNode(TableInfo tableInfo)
		{
			Add(new VirtualEntityNode(tableInfo, TreeView));
		}
	}
}
