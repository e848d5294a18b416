using System;
using System.Diagnostics;

namespace Selmerel.Core {
    /// <summary>
    /// A nested member of a table mapping, with its own columns and child members, so members can
    /// nest to any depth.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{Name}")]
    public class TableComplexMember : NamedBase {
        /// <summary>
        /// Gets or sets the type name of the object mapped to the complex member
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// Gets or sets whether the complex member is a collection
        /// </summary>
        /// <value>IsCollection is true if complex member is a collection, false if not.</value>
        public bool IsCollection { get; set; }

        /// <summary>
        /// Gets or sets the list of columns associated with a complex member
        /// </summary>
        public ColumnList Columns { get; } = new();

        /// <summary>
        /// Gets or sets the list of complex members contained by a complex member
        /// </summary>
        public TableComplexMemberList ComplexMembers { get; set; } = new();

    }

    /// <summary>
    /// Named lookup comes from NamedObjectList; this list adds nothing else.
    /// </summary>
    [Serializable]
    public class TableComplexMemberList : NamedObjectList<TableComplexMember>
    {

    }
}
