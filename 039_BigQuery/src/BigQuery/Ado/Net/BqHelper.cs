/*
 * Holds the BigQuery field type names that other code turns into strings with ToString, for
 * example to detect RECORD fields and to label rows of the data-type table.
 */
using Selmerel.Core;
using Google.Cloud.BigQuery.V2;

namespace BigQuery.Ado.Net
{
   public class BqHelper
   {
       public enum fieldType
       {
           INTEGER,
           NUMERIC,
           BIGNUMERIC,
           FLOAT,
           STRING,
           STRUCT,
           TIME,
           TIMESTAMP,
           BOOLEAN,
           BYTES,
           DATE,
           DATETIME,
           GEOGRAPHY,
           INTERVAL,
           ARRAY,
           RECORD,
           JSON
       }
   }
}
