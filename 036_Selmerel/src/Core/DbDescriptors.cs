using System;
using Selmerel.Core;

namespace Selmerel.Core
{
    /// <summary>
    /// This class holds the Table Descriptor information.
    /// </summary>
    [Serializable]
    public class TableDescriptor : DbObjectDescriptorBase
    {
        /// <summary>
        /// Table descriptors will contain the list of columns in that table.
        /// </summary>
        public readonly NamedObjectList<ColumnDescriptor> Columns =
            new NamedObjectList<ColumnDescriptor>();
    }

    /// <summary>
    /// Class which defines the Columns in a Table.
    /// </summary>
    [Serializable]
    public class ColumnDescriptor : DbObjectDescriptorBase
    {
    }
}
