/*
 * Turns a list of ApiClientLogItem into a DataTable with one column per public instance property
 * declared directly on ApiClientLogItem. The constructor builds the columns once through
 * reflection. ToDataTable clears the rows and adds one row per item, reading property values in
 * the same order GetPropertiesInfo returns them, so values line up with columns by position. Every
 * call returns the same DataTable instance.
 */
using Selmerel.Core;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Selmerel.Transfer.Server
{
    public class ApiClientLogItemList:List<ApiClientLogItem>
    {
        /// <summary>
        /// Owned by this list and reused across calls, so a table returned earlier is the same
        /// object and changes when ToDataTable runs again.
        /// </summary>
        private readonly DataTable _DataTable;

        public ApiClientLogItemList() 
        {
            _DataTable = new DataTable();
            Initialize();
        }

        public DataTable ToDataTable()
        {
            // Clearing first makes repeated calls show the current list contents instead of
            // appending the same rows again.
            _DataTable.Rows.Clear();
            ForEach(AddRow);
            return _DataTable;
        }

        private void AddRow(ApiClientLogItem item)
        {
            // Properties are read again for each row; the order must match the one used in
            // Initialize, or values would land in the wrong columns.
            var properties = GetPropertiesInfo();
            var values = SetApiLogItemValues(properties, item);
            
            _DataTable.Rows.Add(values);
        }
        private object[] SetApiLogItemValues(PropertyInfo[] properties, ApiClientLogItem apiClientLogItem)
        {
            var objArray = new object[properties.Length];
            // x follows the property index, so a skipped entry still leaves its slot in place and
            // later values keep their column positions.
            var x = 0;
            foreach(var info in properties)
            {
                if (info != null) 
                    objArray[x] =  info.GetValue(apiClientLogItem);
                x++;
            }

            return objArray;
        }

        private void Initialize()
        {
            var properties = GetPropertiesInfo();
            properties.ForEach(x =>
            {
                _DataTable.Columns.Add(x.Name, x.PropertyType);
            });
        }
        static internal PropertyInfo[] GetPropertiesInfo()
        {
            // DeclaredOnly leaves out inherited properties, so members from base types of
            // ApiClientLogItem get no column and no value.
            return typeof(ApiClientLogItem).GetProperties(BindingFlags.Instance |
                                                     BindingFlags.Public | 
                                                     BindingFlags.DeclaredOnly);

        }

    }
}
