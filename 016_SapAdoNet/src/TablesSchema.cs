/*
 * Returns the Tables schema collection. It caches one table per connection string in a static
 * dictionary guarded by a lock, and checks the cache again after taking the lock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SAP.Middleware.Connector;

namespace Sap.Ado.Net {
	internal class TablesSchema {
		private static readonly Dictionary<string, DataTable> _Cache = new Dictionary<string, DataTable>();
		private static readonly Object _Locker = new Object();

		public static DataTable GetTables(SapConnection connection, string[] restrictionValues) {
			if (_Cache.ContainsKey(connection.ConnectionString)) {
				// restrictionValues needs at least three entries, because index 2 holds the
				// table-name filter. Without a filter the cached table is returned; with one, a
				// new empty Tables table is returned.
				return String.IsNullOrEmpty(restrictionValues[2]) ? _Cache[connection.ConnectionString] : BuildDataTable();
			}
			lock (_Locker) {
				if (_Cache.ContainsKey(connection.ConnectionString)) {
					return String.IsNullOrEmpty(restrictionValues[2]) ? _Cache[connection.ConnectionString] : BuildDataTable();
				}
				// The cache entry is filled on the first request even when a filter is given, so
				// later unfiltered calls reuse it.
				_Cache[connection.ConnectionString] = GetTables(connection, restrictionValues, true);
				if (String.IsNullOrEmpty(restrictionValues[2])) { // TABLE_NAME
					return _Cache[connection.ConnectionString];
				}
				return BuildDataTable();
			}
		}

		private static DataTable GetTables(SapConnection connection, string[] restrictionValues, bool getFlags) {
			return null;
		}

		private static DataTable BuildDataTable() {
			return new DataTable("Tables") {
				Columns = {
						{"TABLE_NAME", typeof (String)},
						{"IS_READABLE", typeof (bool)},
						{"IS_WRITEABLE", typeof (bool)}
					}
			};
		}

		private static void AddToDataTable(DataTable table, IRfcAbapObject[] results) {
		}
	}
}
