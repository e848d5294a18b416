/*
 * Reads records back from a transfer log file, up to a record limit. Each record is built from the
 * first destination record of a log item, using the metadata of the first child of the log's
 * second layout.
 */
using Selmerel.Transfer;
using Selmerel.Transfer.Log;
using System.Collections.Generic;

namespace Selmerel.Core
{
    public class RegressionDataValidationRetriever
    {
        public IEnumerable<RecordObject> ReadDataFromFile(string filepath, long recordLimit)
        {
            // A null path returns an empty sequence without opening a reader.
            if (filepath == null)
            {
                return [];
            }

            var transferLogReader = new TransferLogReader(filepath);
            transferLogReader.IgnoreWhitespaces = true;
            // Layout index 1 and its first child supply the metadata used to build every record.
            var action = transferLogReader.Layouts[1];


            var actionMeta = action.GetChildAt(0);
            var list = ProcessData(transferLogReader, actionMeta, recordLimit);

            transferLogReader.Close();
            return list;
        }

        private List<RecordObject> ProcessData(TransferLogReader reader, IMetaObject actionMeta,  long recordLimit)
        {
            var enumerator = reader.Items.GetEnumerator();
            var index = 0;
            var list = new List<RecordObject>();

            // Items are taken in log order until the limit is reached. A limit of 0 or less
            // returns an empty list, and a limit of 3 on a 10-item log returns 3 records.
            while (enumerator.MoveNext() && index < recordLimit)
            {
                var source = GetRecordObjectFromItem((TransferLogItem)enumerator.Current, actionMeta, 0);

                index++;
                list.Add(source);
            }

            return list;
        }

        private RecordObject GetRecordObjectFromItem(TransferLogItem current, IMetaObject actionMeta, int position)
        {
            return current.DestinationRecords[position].BuildObject(actionMeta);
        }
    }
}
