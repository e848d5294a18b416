/*
 * Defines the shared contract for date dimension table builders: the database target and output
 * file they hold, plus the create, drop, layout, key-marking and fill operations each subclass
 * supplies. The outputFile-only constructor leaves DbInfo and TableInfo unset.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer
{
    public abstract class DateDimensionDateTableBuilder
    {
        protected readonly DatabaseInfo DbInfo;
        protected readonly TableInfo TableInfo;
        protected readonly string OutputFile;

        public DateDimensionDateTableBuilder(DatabaseInfo dbInfo, TableInfo tableInfo, string outputFile)
        {
            DbInfo = dbInfo;
            TableInfo = tableInfo;
            OutputFile = outputFile;
        }

        public DateDimensionDateTableBuilder(string outputFile)
        {
            OutputFile = outputFile;
        }

        public abstract SqlCreateTable BuildCreateTable();
        public abstract SqlBase BuildDropTable();
        public abstract DbLayout BuildDbLayout();
        public abstract void SetDateDimensionFieldType(DbLayout layout);

        public virtual void Build(DataModelItemDataDateDimension dim){}

        /// <summary>
        /// Because it is static, this is never overridden; a subclass's version runs only when that
        /// class is named in the call, as the load dataflow builder does.
        /// </summary>
        public static void WriteToFile(string path, int fiscalYearStartMonth, DateTime fromDate, DateTime toDate) { }
        public abstract IEnumerable<SqlBase> GetTableFillStatements(DataModelItemDataDateDimension dim, bool includeDrop = true);
    }
}
