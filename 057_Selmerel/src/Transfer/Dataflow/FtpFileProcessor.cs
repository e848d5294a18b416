using Selmerel.Core;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Layout and records of FTP/SFTP listing entries: one record per remote file or folder, with
    /// its name, path, size, time, owner and flags.
    /// </summary>
    internal static class FtpFileProcessor
    {
        private static readonly RecordLayout RecordMeta = BuildLayout();

        /// <summary>A new copy of the entry layout, so each step can own and rename it.</summary>
        public static BaseLayout Layout => BuildLayout();

        /// <summary>Builds the record of one entry; the values follow the layout's field order.</summary>
        public static RecordObject CreateRecord(FtpFileStruct item)
        {
            return new RecordObject(RecordMeta, new object[]
            {
                item.Name,
                item.Path,
                item.IsDirectory ? 0L : item.Size,
                item.CreateTime,
                item.IsDirectory,
                item.Owner,
                item.Group,
                item.Flags,
            });
        }

        private static RecordLayout BuildLayout()
        {
            var layout = new RecordLayout();
            layout.AddField("Name", DataType.String);
            layout.AddField("Path", DataType.String);
            layout.AddField("Size", DataType.Integer);
            layout.AddField("CreateTime", DataType.Date);
            layout.AddField("IsDirectory", DataType.Boolean);
            layout.AddField("Owner", DataType.String);
            layout.AddField("Group", DataType.String);
            layout.AddField("Flags", DataType.String);
            return layout;
        }
    }
}
