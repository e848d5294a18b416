/*
 * Collects publishing log items and converts them into a DataTable whose columns are the item's
 * declared public instance properties, found by reflection. Both the column order and the order of
 * row values come from GetPropertiesInfo, which the log writer also uses to name its insert
 * parameters.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    public class PublishingLogItemList : NamedObjectList<PublishingLogItem>
    {
        private readonly DataTable _DataTable;
        public PublishingLogItemList()
        {
            _DataTable = new DataTable();
            Intialize();
        }

        /// <summary>
        /// Each call clears the rows, refills them and returns the same table instance, so a table
        /// returned earlier changes with it.
        /// </summary>
        public DataTable ToDataTable()
        {
            _DataTable.Rows.Clear();
            List.OfType<PublishingLogItem>().ForEach(AddRow);
            return _DataTable;
        }

        private void AddRow(PublishingLogItem item)
        {
            var propertyInfoList = GetPropertiesInfo();
            var values = new object[propertyInfoList.Length];

            for (int i = 0; i < propertyInfoList.Length; i++)
            {
                if (propertyInfoList[i] != null)
                    values[i] = propertyInfoList[i].GetValue(item);
            }

            _DataTable.Rows.Add(values);
        }

        private void Intialize()
        {
            var propertyInfoList = GetPropertiesInfo();
            propertyInfoList.ForEach(x =>
            {
                _DataTable.Columns.Add(x.Name, x.PropertyType);
            });
        }

        /// <summary>
        /// DeclaredOnly leaves out properties inherited from NamedBase, so only the properties
        /// declared on PublishingLogItem become columns and parameters.
        /// </summary>
        internal static PropertyInfo[] GetPropertiesInfo()
        {
            return typeof(PublishingLogItem).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        }
    }
}
