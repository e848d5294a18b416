/*
 * Collects PublishingLogItem objects and renders them as a DataTable. The table's columns are the
 * item's declared public properties, and row values are read in the same reflection order, so
 * column i always receives property i.
 */
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Selmerel.Core;

namespace Selmerel.DataTransfer.Server
{
    public class PublishingLogItemList : NamedObjectList<PublishingLogItem>
    {
        /// <summary>
        /// The same table instance is returned by every ToDataTable call, with its rows cleared and
        /// refilled each time.
        /// </summary>
        private DataTable _DataTable;

        public PublishingLogItemList()
        {
            _DataTable = new DataTable();
            Intialize();
        }

        public DataTable ToDataTable()
        {
            _DataTable.Rows.Clear();
            List.OfType<PublishingLogItem>().ForEach(AddRow);
            return _DataTable;
        }

        private void AddRow(PublishingLogItem item)
        {
            // Properties are fetched again for each row; their order matches the column order set
            // up in Intialize.
            var prop = GetPropertiesInfo();
            var columns = new object[prop.Length];
            for (var i = 0; i < prop.Length; i++)
            {
                if (prop[i] != null)
                {
                    columns[i] = prop[i].GetValue(item);
                }
            }
            _DataTable.Rows.Add(columns);
        }

        private void Intialize()
        {
            GetPropertiesInfo().ForEach(x => _DataTable.Columns.Add(x.Name, x.PropertyType));
        }

        internal static PropertyInfo[] GetPropertiesInfo()
        {
            // DeclaredOnly leaves out the properties inherited from NamedBase; PublishingLogWriter
            // uses this same list for its insert parameters.
            return typeof(PublishingLogItem).GetProperties(BindingFlags.Instance | BindingFlags.Public |BindingFlags.DeclaredOnly);
        }
    }
}
