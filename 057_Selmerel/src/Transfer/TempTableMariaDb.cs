/*
 * Temporary table for MariaDB that loads its rows through TableWriterMariaDb.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
 {
     internal class TempTableMariaDb(TableWriterContext context) : TempTableWithTableWriter(context)
     {
         protected override ITableWriterWithBulkDataContainer CreateWriter(TableWriterContext context)
         {
             return new TableWriterMariaDb(context);
         }
     }
 }
