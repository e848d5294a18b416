/*
 * Contract for change data capture on one table. Its properties hold the table, columns, time
 * window from LowerTime to UpperTime, database info, trigger generator and provider. Its methods
 * generate the CDC, update-time, status and lock SQL, check the run state and enable, disable,
 * reset or undo CDC on the table.
 */
using System;

namespace Selmerel.Core
{
    public interface ICdcProvider
    {
        string[] Columns { get; set; }

        TableInfo Table { get; set; }

        DateTime LowerTime { get; set; }

        DateTime UpperTime { get; set; }

        string SourceTableAlias { get; set; }

        string Database { get; set; }

        DatabaseInfo DbInfo { get; set; }

        Table CdcTable { get; set; }

        CdcTriggerGenerator TriggerGenerator { get; set; }

        IDbProvider DbProvider { get; set; }

        SqlQuery GenerateCdcQuery();

        SqlBase GenerateUpdateTimeQuery();

        SqlBase GenerateTableCdcStatusQuery();

        /// <summary>
        /// Returns SQL for the given lock flag as a SqlBase.
        /// </summary>
        SqlBase SetTableLock(bool tableLock);

        DateTime GetMaxCdcValue();

        DateTime GetLastRunCdcValue();

        bool IsFirstRun();

        bool CdcTableEntryExist();

        bool IsTableAlreadyRunning();

        /// <summary>
        /// These two return arrays of SQL strings, while EnableTableCdc and DisableTableCdc below
        /// return nothing.
        /// </summary>
        string[] EnableTableCdcQuery();

        string[] DisableTableCdcQuery();

        void EnableTableCdc();

        void DisableTableCdc();

        void ResetCdcOnTable();

        void UndoLastCdcRun();

        bool IsCdcEnabled();
    }
}
