/*
 * Maps rows of the EdiFileAction table, keyed by file ID and action type, and adds a filter over
 * that table whose nullable FileAction lets a query leave the action unset.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Edi
{
    [Serializable]
    [PersistableTable("EdiFileAction")]
    public class EdiFileAction : EdiDataBase
    {
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
        public long EdiFileId { get; set; }

        [PersistableColumn(32, ColumnFlags = PersistableColumnFlags.PrimaryKey)]
        public EdiFileActionType FileAction { get; set; }

    }
    [Serializable]
    [PersistableTable(TableName = "EdiFileAction")]
    public class EdiFileActionFilter : PersistableFilterBase
    {
        public long EdiFileId { get; set; }
        public EdiFileActionType? FileAction { get; set; }

    }
}
