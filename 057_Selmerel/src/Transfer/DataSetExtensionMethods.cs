/*
 * Turns rows and data objects into DataSets through TreeDataSetBuilder, gathering the object paths
 * used before any record is added. It also counts messages of one severity across a row tree.
 */
using System.Data;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public static class DataSetExtensionMethods
    {
        public static DataSet ToDataSet(this AObject obj, PreviewColumnOptions option = PreviewColumnOptions.None)
        {
            // With no rows it returns a DataSet with no tables; the check also keeps First() from
            // throwing.
            if (obj.rows.Count == 0)
                return new DataSet();

            var meta = obj.rows.First().aType.ToMeta();
            var objectRecords = obj.rows.Select(item => item.ToDataObject(meta)).ToArray();

            var pathUsed = ObjectPath.GetPathsUsed(objectRecords);
            var builder = new TreeDataSetBuilder(pathUsed, option);
            obj.rows.Select(item => item.ToDataObject(meta)).ForEach(builder.Add);

            return builder.DataSet;
        }

        public static int MessageCount(this AObject obj,
            LogMessageType messageType = default)
        {
            var msgCount = 0;

            if (obj == null)
            {
                return msgCount;
            }

            // Count recurses into members, so messages on nested rows are included at every depth.
            obj.rows.ForEach(Count);

            return msgCount;

            void Count(ADataRow row)
            {
                if (row.HasMessages)
                {
                    // A message counts when its severity string equals the description of
                    // messageType; when no type is given, the enum's default value is used.
                    msgCount += row.messages.Count(x =>
                        x.severity == EnumProcessor.GetDescription(messageType));
                }
                if (row.HasMembers)
                {
                    row.members.ForEach(Count);
                }
            }
        }

        /// <summary>
        /// Converts a list of data objects to a DataSet.
        /// A single table in this DataSet could contain many levels of nesting: i.e. objects nested within an object
        /// </summary>
        public static DataSet BuildDataTable(this List<IDataObject> records)
        {
            // Paths are gathered across all records first, so the builder knows every path before
            // it adds any row.
            var pathUsed = ObjectPath.GetPathsUsed(records);
            var builder = new TreeDataSetBuilder(pathUsed);
            records.ForEach(builder.Add);
            return builder.DataSet;
        }
    }
}
