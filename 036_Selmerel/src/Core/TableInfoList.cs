using Selmerel.Core;
using System;
using System.Collections.Generic;

namespace Selmerel.Core
{
    /// <summary>
    /// List of TableInfo entities.
    /// </summary>
    [Serializable()]
    public class TableInfoList : NamedObjectList<TableInfo>
    {
        /// <summary>Default constructor</summary>
        public TableInfoList()
        {
        }

        /// <summary>
        /// Adds items in their original order. The duplicate handling is that of NamedObjectList.
        /// </summary>
        public TableInfoList(IEnumerable<TableInfo> infos)
        {
            AddRange(infos);
        }
    }

    /// <summary>
    /// List of Table entities.
    /// </summary>
    public class TableList : NamedObjectList<Table>
    {
        /// <summary>Default constructor</summary>
        public TableList()
        {
        }
    }
}
